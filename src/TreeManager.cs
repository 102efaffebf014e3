/*
 * Marks a tree as cut and keeps that flag in sync across the room. CutTree asks the master client
 * to retag and hide the tree and to set isDestroy. The flag then streams out through
 * OnPhotonSerializeView, and a receiver that sees true calls CutTree itself. CreateObj spawns a
 * LogParent at insPos.
 */
using Photon.Pun;
using UnityEngine;

public class TreeManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public NetworkCare care;
    public GameObject insPos;

    public bool isDestroy;
    public int saveOrNot;


    void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();
    }

    public override void OnJoinedRoom()
    {

    }

    public void CreateObj()
    {
        care.CreateObj(insPos, "LogParent", insPos.transform.rotation);
    }

    public void CutTree()
    {
        // SyncCutTree does not read this bool, so every call cuts the tree whatever the current
        // state is.
        photonView.RPC("SyncCutTree", RpcTarget.MasterClient, isDestroy);
    }

    [PunRPC]
    void SyncCutTree(bool targetState)
    {
        ChangeMyTag();
        care.OpenCloseGameObject(this.gameObject, false);
        isDestroy = true;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(isDestroy);
        }
        else
        {
            isDestroy = (bool)stream.ReceiveNext();

            // While the streamed flag stays true, every update received sends another cut request
            // to the master client.
            if (isDestroy)
            {
                CutTree();
                print("this is call");
            }
        }
    }

    public void ChangeMyTag()
    {
        care.ChangeTag(this.gameObject, "Untagged");
    }
}
