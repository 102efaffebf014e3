using Photon.Pun;
using System.Collections;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.AI;


public class NetworkCare : MonoBehaviourPunCallbacks
{
    
    
    public void PushObject(Vector3 force, GameObject g)
    {
        
        photonView.RPC("SyncObjectPush", RpcTarget.All, force, g.GetPhotonView().ViewID);
        
        
    }

    [PunRPC]
    public void SyncObjectPush(Vector3 force , int photonViewID)
    {
        var thing = PhotonView.Find(photonViewID).gameObject;
        var rb = thing.GetComponent<Rigidbody>();
        rb?.AddForce(force, ForceMode.Impulse);
    }

    public void PickObj(GameObject hand , GameObject objToPick , bool savePos)
    {
        var num = hand.GetPhotonView().ViewID;
        var num2 = objToPick.GetPhotonView().ViewID;
        photonView.RPC("SyncPickObj", RpcTarget.All, num, num2 , savePos);
    }

    [PunRPC]

    public void SyncPickObj(int handViewID, int objViewID , bool savePos)
    {
        var hand = PhotonView.Find(handViewID);
        var obj = PhotonView.Find(objViewID);
        var handO = hand.gameObject;
        var objToPick= obj.gameObject;
        var objTr = objToPick.transform;
        var objRb = objToPick.GetComponent<Rigidbody>();
        var hTr = handO.transform;
        var coll = objToPick.GetComponent<Collider>();
        var trView = objToPick.GetComponent<PhotonTransformView>();
        trView.enabled = false;
        objTr.SetParent(hTr);
        if(savePos == false)
        {
            objTr.localPosition= Vector3.zero;
            objTr.localEulerAngles= Vector3.zero;
        }
        objRb.isKinematic= true;
        coll.enabled = false;
        objToPick.tag = "Untagged";
        if (objToPick.name == "Chick(Clone)" || objToPick.name == "Chick")
        {
            
            var movement = objToPick.GetComponent<NpcMovements>();
            var nav = objToPick.GetComponent<NavMeshAgent>();
            nav.enabled= false;
            movement.inHand = true;
        }
    }

    public void DropObj(GameObject objToDrop , string tag)
    {

       
        photonView.RPC("DropSync", RpcTarget.All, objToDrop.GetPhotonView().ViewID, tag);
    }

    [PunRPC]

    public void DropSync(int objViewID , string tag)
    {
        StartCoroutine(DropCor(objViewID, tag));
    }

    IEnumerator DropCor(int objViewID, string tag)
    {
        
            var obj = PhotonView.Find(objViewID);
            var objOb = obj.gameObject;
            var objTr = objOb.transform;
            var objRb = objOb.GetComponent<Rigidbody>();
            var trView = objOb.GetComponent<PhotonTransformView>();
            var coll = objOb.GetComponent<Collider>();
            coll.enabled= true;
            objRb.isKinematic = false;
            objOb.tag = tag;
            objTr.SetParent(null);


        if (objOb.name == "Chick(Clone)" || objOb.name == "Chick")
        {

            var movement = objOb.GetComponent<NpcMovements>();
            var nav = objOb.GetComponent<NavMeshAgent>();
            nav.enabled = true;
            movement.inHand = false;
            yield return new WaitForSeconds(0.3f);
            trView.enabled = true;
            movement = null;
            nav = null;
        }
        else
        {

            trView.enabled = true;
        }

        }
   

    public void CreateObj(GameObject Pos, string sad ,Quaternion eul)
    {
        photonView.RPC("CreateSync", RpcTarget.MasterClient , Pos.GetPhotonView().ViewID, sad ,eul);
    }

    [PunRPC]

    public void CreateSync(int hand, string sad , Quaternion eul)
    {
        var pos = PhotonView.Find(hand);
        if (pos == null || sad == null)
        {
            Debug.LogError("CreateSync: One or more parameters are null.");
           
            return;
        }
        PhotonNetwork.InstantiateRoomObject(sad, pos.transform.position, eul);
    }

    
    public void DestroyObj(GameObject gameObject)
    {
        photonView.RPC("SyncDestroy", RpcTarget.MasterClient, gameObject.GetPhotonView().ViewID);
    }

    [PunRPC]

    public void SyncDestroy(int g)
    {
       PhotonNetwork.Destroy(PhotonView.Find(g).gameObject);
    }

    public void ChangeTag(GameObject go , string tag)
    {
        photonView.RPC("ChangeSyncTag", RpcTarget.All, go.GetPhotonView().ViewID, tag);
    }

    [PunRPC]

    public void ChangeSyncTag(int go , string tag)
    {
        PhotonView.Find(go).gameObject.tag= tag;
    }

    public void PlatformUp(GameObject character , GameObject platform)
    {
        photonView.RPC("SyncPlatformUp", RpcTarget.All, character.GetPhotonView().ViewID, platform.GetPhotonView().ViewID);
    }

    [PunRPC]

    public void SyncPlatformUp(int character, int platform)
    {
        var chara = PhotonView.Find(character).gameObject;
        var plat = PhotonView.Find(platform).gameObject;
        chara.transform.SetParent(plat.transform);

    }

    public void PlatformDown(GameObject character)
    {
        photonView.RPC("SyncPlatformDown", RpcTarget.All, character.GetPhotonView().ViewID);
    }

    [PunRPC]

    public void SyncPlatformDown(int character)
    {
        var chara = PhotonView.Find(character).gameObject;
        chara.transform.SetParent(null);

    }

    public void OpenCloseGameoject(GameObject g , bool s)
    {
       photonView.RPC("SetActiveFalseTrue" , RpcTarget.All , g.GetPhotonView().ViewID ,  s);
    }

    [PunRPC]

    public void SetActiveFalseTrue(int i , bool s)
    {
        PhotonView.Find(i).gameObject.SetActive(s);
    }

    public void AnimPlay(GameObject Anim , string name)
    {
        photonView.RPC("SyncAnimPlay", RpcTarget.All, Anim.GetPhotonView().ViewID, name);
    }

    [PunRPC]

    public void SyncAnimPlay(int i , string name)
    {
        PhotonView.Find(i).gameObject.GetComponent<Animator>().Play(name);
    }

    public void Fling(GameObject gameObj , GameObject cam)
    {
        photonView.RPC("SyncFling", RpcTarget.All,gameObj.GetPhotonView().ViewID , cam.GetPhotonView().ViewID);

        

    }

    [PunRPC]

    void SyncFling(int gameObj , int cam)
    {
        var throwable = PhotonView.Find(gameObj);
        var camE = PhotonView.Find(cam);
        var camTr = camE.transform;
        var rb = throwable.GetComponent<Rigidbody>();
        if (rb != null)
        {


            Vector3 throwDirection = camTr.transform.forward;

            rb.AddForce(throwDirection * 8f, ForceMode.Impulse);
        }
        else
        {
            Debug.LogWarning("Rigidbody component not found on the object. Make sure the object has a Rigidbody.");
        }
    }

    public void CreateObjWithParent(GameObject Pos , GameObject parent , string sad ,Quaternion eul)
    {
        photonView.RPC("CreateSyncWithParent", RpcTarget.MasterClient, Pos.GetPhotonView().ViewID , parent.GetPhotonView().ViewID , sad , eul);
    }

    [PunRPC]

    void CreateSyncWithParent(int pos, int parent , string sad ,Quaternion eul)
    {
        var parentO = PhotonView.Find(pos);
        var pos1 = PhotonView.Find(parent);
        if (parentO == null || sad == null)
        {
            Debug.LogError("CreateSyncWithParent: One or more parameters are null.");
            return;
        }

        var obj= PhotonNetwork.InstantiateRoomObject(sad, parentO.transform.position , eul);
        PickObj(pos1.gameObject, obj.gameObject ,false);
        



    }

    public void ObjEnabler(GameObject g , string name)
    {
        photonView.RPC("ObjEnablerSync", RpcTarget.All, g.GetPhotonView().ViewID , name);
    }

    [PunRPC]
    void ObjEnablerSync(int go , string name)
    {
        var g = PhotonView.Find(go);
        if(name == "StackParent")
        {
            g.GetComponent<StackParentControll>().enabled = true;
        }
    }

    public void DestroyObjWithDelay(GameObject gameObject)
    {
        photonView.RPC("SyncDestroyWithDelay", RpcTarget.MasterClient, gameObject.GetPhotonView().ViewID);
    }

    [PunRPC]

    public void SyncDestroyWithDelay(int g)
    {
        StartCoroutine(DestroyWithDelayCor(g));
    }

    IEnumerator DestroyWithDelayCor(int g)
    {
        yield return new WaitForSeconds(2f);
        PhotonNetwork.Destroy(PhotonView.Find(g).gameObject);
    }


    public void ChangeMyColor(GameObject gameObject, Color color , int i)
    {
       
        photonView.RPC("SyncMyColor", RpcTarget.All, gameObject.GetPhotonView().ViewID, new Vector3(color.r, color.g, color.b), color.a , i);
      
    }

    [PunRPC]
    public void SyncMyColor(int pN, Vector3 colorVec, float alpha , int i)
    {
        PhotonView photonView = PhotonView.Find(pN);
        if (photonView != null)
        {
            SkinnedMeshRenderer renderer = photonView.GetComponent<SkinnedMeshRenderer>();
            Color color = new Color(colorVec.x, colorVec.y, colorVec.z, alpha);
            var indis = i;
            renderer.materials[indis].color = color;
           
        }
    }

    public void ChangePosAndParent(GameObject currentObj , GameObject newPos , Quaternion rot)
    {
        photonView.RPC("SyncChangePos", RpcTarget.All, currentObj.GetPhotonView().ViewID , newPos.GetPhotonView().ViewID , rot);
    }

    [PunRPC]

    public void SyncChangePos(int currentObj , int newPos  , Quaternion rot)
    {
        StartCoroutine(SyncChangePosToNewPos(currentObj , newPos , rot));
    }

    IEnumerator SyncChangePosToNewPos(int currentObj ,  int newPos , Quaternion rot)
    {
        var currwep = PhotonView.Find(currentObj);
        var newpose = PhotonView.Find(newPos);
        var trView = currwep.GetComponent<PhotonTransformView>();
        yield return new WaitForFixedUpdate();
        // Adjust position and rotation on all clients
        currwep.transform.parent = newpose.transform;
        currwep.transform.localPosition = Vector3.zero;
        currwep.transform.rotation = rot;
        currwep.transform.parent = null;
        yield return new WaitForFixedUpdate();

        if (currwep.GetComponent<Collider>() != null)
        {
            currwep.GetComponent<Collider>().enabled = true;
        }

        yield return new WaitForFixedUpdate();
        if (currwep.name == "Chick(Clone)" || currwep.name == "Chick")
        {

            var movement = currwep.GetComponent<NpcMovements>();
            var nav = currwep.GetComponent<NavMeshAgent>();
            nav.enabled = true;
            movement.inHand = false;
            movement = null;
            nav = null;
        }

        yield return new WaitForSeconds(0.3f);

        trView.enabled = true;
    }

    public void ClosePhotonRig(GameObject obj , bool close)
    {
        photonView.RPC("ClosoRigVSync", RpcTarget.All, obj.GetPhotonView().ViewID, close);
    }

    [PunRPC]

    public void ClosoRigVSync(int obj , bool close)
    {
        var objv = PhotonView.Find(obj);
        if (close)
        {
            objv.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            objv.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
