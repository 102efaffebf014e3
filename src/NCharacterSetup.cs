/*
 * Enables the first-person controller, the _AllManager object and the camera follower only on the
 * instance whose photonView is local. OpenMarket moves the player camera under a given transform
 * with 0.4 s DOTween moves and unlocks and shows the cursor that Character locks.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

public class NCharacterSetup : MonoBehaviourPun
{
    public FirstPersonController fpc;
    public GameObject _AllManager;
    public Transform playerCam, camParent;
    public GameObject camRoot;
    public followwer followwer;
    void Start()
    {
        fpc = GetComponent<FirstPersonController>();

        if (photonView.IsMine)
        {
            fpc.enabled = true;
            _AllManager.SetActive(true);
            followwer.enabled = true;
        }
    }
    void Update()
    {
    }
    public void OpenMarket(Transform t)
    {
        camRoot.SetActive(false);

        fpc.enabled = false;
        playerCam.SetParent(t);
        playerCam.DOLocalMove(new Vector3(1.783f,0,0), 0.4f);
        playerCam.DOLocalRotateQuaternion(new Quaternion(-1.04308114e-07f, -0.70710688f, -1.11758695e-07f, 0.707106769f), 0.4f);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

    }
}
