/*
 * Manages a networked stack parent. After a 0.4-second settle, the owner sends one buffered
 * ItemIntegration RPC per child, which turns that child's BoxCollider into an enabled trigger
 * tagged Plate. Once the children are gone, isfull drops and the owner has NetworkCare hide and
 * destroy this object.
 */
using UnityEngine;
using Photon.Pun;

public class StackParentControll : MonoBehaviourPunCallbacks
{
    private float time = 0.4f;

    bool trigger;

    NetworkCare care;

    private void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();
    }

    private void FixedUpdate()
    {
        if (time >0)
        {
            time -= Time.deltaTime;
        }

        if (transform.childCount > 0 && !trigger && time<0)
        {
            // trigger limits this to a single pass, and AllBuffered means clients that join later
            // also apply the collider and tag changes.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (photonView.IsMine) photonView.RPC("ItemIntegration", RpcTarget.AllBuffered, transform.GetChild(i).gameObject.GetPhotonView().ViewID);
            }
            trigger = true;
        }

        // isfull is cleared only when no children remain. After that, the owner repeats these two
        // calls on every fixed step until the object is gone.
        if (!isfull && photonView.IsMine)
        {
            care.DestroyObjWithDelay(gameObject);
            care.OpenCloseGameObject(this.gameObject, false);
        }

        if( transform.childCount  == 0 && isfull)
        {
            isfull = false;
        }
    }

    bool isfull = true;

    [PunRPC]
    public void ItemIntegration (int go)
    {
        // The view ID sent by the owner must still resolve on the receiving client.
        PhotonView photonView = PhotonView.Find(go);
        var bc = photonView.GetComponent<BoxCollider>();
        bc.isTrigger = true;
        bc.enabled = true;
        photonView.gameObject.tag = "Plate";
    }
}
