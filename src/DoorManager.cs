/*
 * Animates a door between its closed and open rotations and keeps that state in step across a
 * Photon room. OpenCloseDoor sends an RPC to every client, and each client runs the tween locally.
 * The streamed isOpen and isLeftDoor values also replay the tween on receiving clients whenever no
 * tween is running, so a client that missed an RPC still moves toward the received state.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

public class DoorManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public bool isOpen = false;
    public bool inAction = false;
    public bool isLeftDoor = false;
    public bool carDoor = false;

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// Sends the opposite of this client's current isOpen, so two calls made before the first RPC
    /// arrives both ask for the same state instead of toggling twice.
    /// </summary>
    public void OpenCloseDoor()
    {
        photonView.RPC("SyncOpenDoor", RpcTarget.All, !isOpen);
    }

    [PunRPC]
    private void SyncOpenDoor(bool targetState)
    {
        // Acts only on a real change, so a request that matches the current state is ignored and
        // does not restart the tween.
        if (targetState && !isOpen)
        {
            OpenDoor();
        }
        else if (!targetState && isOpen)
        {
            CloseDoor();
        }
    }

    private void OpenDoor()
    {
        // inAction stays true until the one-second tween completes, and OnPhotonSerializeView
        // reads it to avoid starting a second tween mid-motion.
        inAction = true;
        isOpen = true;
        if (isLeftDoor)
        {
            // Left car doors swing about local X, and other left doors turn to -90 on Y; right
            // doors always open to +90 on Y, whatever carDoor says.
            if (carDoor)
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(270, 0, 0), 1).OnComplete(() =>
                {
                    inAction = false;
                });
            }
            else
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(0, -90, 0), 1).OnComplete(() =>
                {
                    inAction = false;
                });
            }
        }
        else
        {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 90, 0), 1).OnComplete(() =>
            {
                inAction = false;
            });
        }
    }

    private void CloseDoor()
    {

        inAction = true;
        isOpen = false;
        // The closed target depends only on carDoor, not on the side, so every non-car door
        // returns to zero rotation.
        if (carDoor)
        {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(357.87747f, 0, 0), 1).OnComplete(() =>
            {
                inAction = false;
            });
        }
        else
        {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 1).OnComplete(() =>
            {
                inAction = false;
            });
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The read order below must match this write order: isOpen first, then isLeftDoor.
        if (stream.IsWriting)
        {
            stream.SendNext(isOpen);
            stream.SendNext(isLeftDoor);
        }
        else
        {
            isOpen = (bool)stream.ReceiveNext();
            isLeftDoor = (bool)stream.ReceiveNext();
            // While idle, every received update calls OpenDoor or CloseDoor, which re-tweens
            // toward the received state's rotation even if the door already sits there.
            if (!inAction)
            {
                if (isOpen)
                {
                    OpenDoor();
                }
                else
                {
                    CloseDoor();
                }
            }
        }
    }
}
