/*
 * Fells a tree when something enters its trigger: it freezes the tree's physics, and then the
 * owner alone swaps each placeholder in logs for a networked Log, one physics step apart. After
 * the last log, the owner destroys parent through NetworkCare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class TreeDownManager : MonoBehaviourPunCallbacks
{
    public Transform[] logs;
    NetworkCare care;
    public GameObject parent;

    private void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();
    }

    private void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Disabling this sphere first stops further contacts from starting the coroutine again.
        GetComponent<SphereCollider>().enabled = false;

        transform.parent.GetComponent<CapsuleCollider>().enabled = false;
        transform.parent.GetComponent<Rigidbody>().isKinematic = true;

        StartCoroutine(SpawnLogs());
    }

    IEnumerator SpawnLogs()
    {
        if(photonView.IsMine) 
        {
            for (int i = 0; i < logs.Length; i++)
            {
                // Waits one physics step before each spawn, so the logs appear on consecutive
                // steps.
                yield return new WaitForFixedUpdate();
                care.CreateObj(logs[i].gameObject, "Log", logs[i].rotation);
                logs[i].gameObject.SetActive(false);
            }
            care.DestroyObj(parent);
            
        }

    }

}
