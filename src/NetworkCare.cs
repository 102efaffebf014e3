/*
 * Synchronises object interactions across a Photon room. Each public method turns its GameObject
 * arguments into PhotonView IDs and sends an RPC, and the matching [PunRPC] method resolves those
 * IDs with PhotonView.Find on every client that receives it. Most RPCs target RpcTarget.All, so
 * the sender applies the change too; creation and destruction go only to the master client, which
 * spawns room objects or destroys them. Pick-up and drop share state: a pick disables the object's
 * PhotonTransformView, collider and physics and parents it to a hand, and a drop or reposition
 * turns them back on. Objects named "Chick" or "Chick(Clone)" also toggle their NavMeshAgent and
 * NpcMovements.inHand.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;


public class NetworkCare : MonoBehaviourPunCallbacks
{
    
    
    public void PushObject(Vector3 force, GameObject g)
    {
        
        // The object travels as its view ID because RPC parameters must be serializable, so every
        // object passed here needs a PhotonView.
        photonView.RPC("SyncObjectPush", RpcTarget.All, force, g.GetPhotonView().ViewID);
        
        
    }

    [PunRPC]
    public void SyncObjectPush(Vector3 force , int photonViewID)
    {
        var thing = PhotonView.Find(photonViewID).gameObject;
        var rb = thing.GetComponent<Rigidbody>();
        // The null-conditional skips the push on objects that have no Rigidbody.
        rb?.AddForce(force, ForceMode.Impulse);
    }

    public void PickObj(GameObject hand , GameObject objToPick , bool savePos)
    {
        var handViewID = hand.GetPhotonView().ViewID;
        var objViewID = objToPick.GetPhotonView().ViewID;
        photonView.RPC("SyncPickObj", RpcTarget.All, handViewID, objViewID , savePos);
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
        // With PhotonTransformView off, network sync stops overwriting the position while the
        // object follows the hand; DropCor and SyncChangePosToNewPos switch it back on.
        trView.enabled = false;
        objTr.SetParent(hTr);
        // When savePos is true the object keeps its current world offset from the hand; otherwise
        // it snaps to the hand's origin with zero local rotation.
        if(savePos == false)
        {
            objTr.localPosition= Vector3.zero;
            objTr.localEulerAngles= Vector3.zero;
        }
        // A kinematic body and a disabled collider stop physics from moving the held object or
        // colliding it with its holder.
        objRb.isKinematic= true;
        coll.enabled = false;
        // The previous tag is not stored, so DropObj's tag argument is what restores it on
        // release.
        objToPick.tag = "Untagged";
        // For chicks the NavMeshAgent is disabled so it no longer drives the transform while the
        // chick is parented to the hand.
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
        // The RPC starts a coroutine because a chick's drop waits before transform sync resumes.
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
            // SetParent(null) keeps the world position, so the object is released where the hand
            // held it.
            objTr.SetParent(null);


        if (objOb.name == "Chick(Clone)" || objOb.name == "Chick")
        {

            var movement = objOb.GetComponent<NpcMovements>();
            var nav = objOb.GetComponent<NavMeshAgent>();
            nav.enabled = true;
            movement.inHand = false;
            // A chick restarts navigation first and resumes transform sync 0.3 seconds later;
            // every other object resumes sync at once.
            yield return new WaitForSeconds(0.3f);
            trView.enabled = true;
        }
        else
        {

            trView.enabled = true;
        }

        }
   

    public void CreateObj(GameObject Pos, string prefabName ,Quaternion rotation)
    {
        // Only the master client runs CreateSync, so one copy is spawned; InstantiateRoomObject
        // makes it belong to the room rather than to the requesting player.
        photonView.RPC("CreateSync", RpcTarget.MasterClient , Pos.GetPhotonView().ViewID, prefabName ,rotation);
    }

    [PunRPC]

    public void CreateSync(int pos, string prefabName , Quaternion rotation)
    {
        var posView = PhotonView.Find(pos);
        // Find returns null for an unknown view ID; in that case the error is logged and nothing
        // is spawned.
        if (posView == null || prefabName == null)
        {
            Debug.LogError("CreateSync: One or more parameters are null.");
           
            return;
        }
        // The object is placed at the marker's position but is not parented to it.
        PhotonNetwork.InstantiateRoomObject(prefabName, posView.transform.position, rotation);
    }

    
    public void DestroyObj(GameObject gameObject)
    {
        // Destruction is routed to the master client so that one client performs the networked
        // destroy for everyone.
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
        // Parenting makes the character move with the platform; SyncPlatformDown detaches it
        // again.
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

    public void OpenCloseGameObject(GameObject g , bool s)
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
        // The direction comes from the camera's forward vector as each client sees it when the RPC
        // arrives.
        var camTr = PhotonView.Find(cam).transform;
        var rb = throwable.GetComponent<Rigidbody>();
        if (rb != null)
        {


            Vector3 throwDirection = camTr.forward;

            // Forward is unit length, so the impulse is 8 along the view; on a 2 kg body that adds
            // 4 m/s.
            rb.AddForce(throwDirection * 8f, ForceMode.Impulse);
        }
        else
        {
            Debug.LogWarning("Rigidbody component not found on the object. Make sure the object has a Rigidbody.");
        }
    }

    public void CreateObjWithParent(GameObject Pos , GameObject parent , string prefabName ,Quaternion rotation)
    {
        photonView.RPC("CreateSyncWithParent", RpcTarget.MasterClient, Pos.GetPhotonView().ViewID , parent.GetPhotonView().ViewID , prefabName , rotation);
    }

    [PunRPC]

    void CreateSyncWithParent(int pos, int parent , string prefabName ,Quaternion rotation)
    {
        var posView = PhotonView.Find(pos);
        var parentView = PhotonView.Find(parent);
        if (posView == null || prefabName == null)
        {
            Debug.LogError("CreateSyncWithParent: One or more parameters are null.");
            return;
        }

        // This runs only on the master, which then calls PickObj so that every client parents the
        // new object to the given parent, snapped to its origin.
        var obj= PhotonNetwork.InstantiateRoomObject(prefabName, posView.transform.position , rotation);
        PickObj(parentView.gameObject, obj ,false);
        



    }

    public void ObjEnabler(GameObject g , string name)
    {
        photonView.RPC("ObjEnablerSync", RpcTarget.All, g.GetPhotonView().ViewID , name);
    }

    [PunRPC]
    void ObjEnablerSync(int go , string name)
    {
        var g = PhotonView.Find(go);
        // Only the name "StackParent" has an effect; any other name does nothing.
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
        // The master waits 2 seconds before the networked destroy.
        StartCoroutine(DestroyWithDelayCor(g));
    }

    IEnumerator DestroyWithDelayCor(int g)
    {
        yield return new WaitForSeconds(2f);
        PhotonNetwork.Destroy(PhotonView.Find(g).gameObject);
    }


    public void ChangeMyColor(GameObject gameObject, Color color , int i)
    {
       
        // The Color is split into an RGB Vector3 and a separate alpha float, types PUN can send; i
        // selects the material slot.
        photonView.RPC("SyncMyColor", RpcTarget.All, gameObject.GetPhotonView().ViewID, new Vector3(color.r, color.g, color.b), color.a , i);
      
    }

    [PunRPC]
    public void SyncMyColor(int viewID, Vector3 colorVec, float alpha , int i)
    {
        // This local shadows the component's own photonView property for the rest of the method.
        PhotonView photonView = PhotonView.Find(viewID);
        if (photonView != null)
        {
            SkinnedMeshRenderer renderer = photonView.GetComponent<SkinnedMeshRenderer>();
            Color color = new Color(colorVec.x, colorVec.y, colorVec.z, alpha);
            // Renderer.materials returns this renderer's own material instances, so only this
            // object changes; i must be a valid slot index.
            renderer.materials[i].color = color;
           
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
        var currentView = PhotonView.Find(currentObj);
        var newPosView = PhotonView.Find(newPos);
        var trView = currentView.GetComponent<PhotonTransformView>();
        // The steps are spaced one physics step apart: the object is placed first, its collider is
        // enabled a step later, and chick navigation restarts a step after that.
        yield return new WaitForFixedUpdate();
        // Adjust position and rotation on all clients
        currentView.transform.parent = newPosView.transform;
        currentView.transform.localPosition = Vector3.zero;
        currentView.transform.rotation = rot;
        currentView.transform.parent = null;
        yield return new WaitForFixedUpdate();

        if (currentView.GetComponent<Collider>() != null)
        {
            currentView.GetComponent<Collider>().enabled = true;
        }

        yield return new WaitForFixedUpdate();
        if (currentView.name == "Chick(Clone)" || currentView.name == "Chick")
        {

            var movement = currentView.GetComponent<NpcMovements>();
            var nav = currentView.GetComponent<NavMeshAgent>();
            nav.enabled = true;
            movement.inHand = false;
        }

        yield return new WaitForSeconds(0.3f);

        // trView was fetched before the waits; transform sync resumes 0.3 seconds after the last
        // physics step.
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
        // close true freezes the body as kinematic; false hands it back to physics.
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
