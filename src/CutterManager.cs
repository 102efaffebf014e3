/*
 * Turns a log placed in a cutter slot into plates across the network. The owner's Update sees one
 * child in the slot, clears the cutter's tag and sends a buffered RPC. Every client then slides a
 * blade mesh along a two-second tween, and the master removes the log. Once the tween ends, the
 * owner spawns three plates one second apart and the cutter is tagged again. inAction is also
 * streamed from the owner through serialization.
 */
using DG.Tweening;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutterManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public bool inAction;
    NetworkCare care;

    public GameObject slot;
    public GameObject insPos;
    public MeshRenderer tempBlue;
    public GameObject realGo;

    void Start()
    {
        care=FindAnyObjectByType<NetworkCare>();
    }
    public float closeTime=0.1f;
    public void Update()
    {
        if(photonView.IsMine)
        {
             // The Untagged tag and inAction block a second cut while this one runs; CutMyLog is
             // called before inAction is set, so the RPC carries the value from before the cut.
             if (slot.transform.childCount == 1 && !inAction)
            {
                care.ChangeTag(gameObject,"Untagged");
                CutMyLog();
                inAction = true;
            }
        }
      
        if(closeTime>0)
        {
            closeTime-=Time.deltaTime;
        }
        if(closeTime<0)
        {
            tempBlue.enabled=false;
        }
    }


    public void CutMyLog()
    {
        photonView.RPC("SyncCut",RpcTarget.AllBuffered,inAction);
    }
    [PunRPC]
    void SyncCut(bool currentInAction)
    {
        this.inAction=currentInAction;
        if(PhotonNetwork.IsMasterClient)
        {

        // Only the master calls care.DestroyObj, so the log is removed once rather than by every
        // client.
        care.DestroyObj(slot.transform.GetChild(0).gameObject);
        }
        realGo.GetComponent<MeshRenderer>().enabled=true;
        realGo.transform.DOLocalMove(new Vector3(0,0.7f,-0.568f),2f).OnComplete(()=>
        {
            if(photonView.IsMine)
            {
                StartCoroutine(DelayAndCreateObject());
            }
            realGo.GetComponent<MeshRenderer>().enabled=false;
            realGo.transform.localPosition=new Vector3(0,0.69992876f,1);
            care.ChangeTag(gameObject,"Cutter");
        });
    }

    private IEnumerator DelayAndCreateObject()
    {
        care.CreateObj(insPos,"Plate",insPos.transform.rotation);

        // One plate before the loop and two inside it make three, the last about two seconds after
        // the first.
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(1);
            care.CreateObj(insPos,"Plate",insPos.transform.rotation);
        }
        inAction = false;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(inAction);
        }
        else
        {
            inAction = (bool)stream.ReceiveNext();
        }
    }
}
