/*
 * Holds the player's current State and tool objects, which the other player scripts read and set.
 * Awake locks and hides the cursor. Trigger contacts go to NetworkCare: pickuble objects are
 * pushed up, and Platform triggers call PlatformUp or PlatformDown with the player's parent
 * object.
 */
using Photon.Pun;
using UnityEngine;

public class Character : MonoBehaviourPunCallbacks
{
    public Transform cam, parent;
    public NetworkCare care;
    public NCharacterSetup characterSetup;
    public State state;
    public GameObject axe, hammer, destroyHammer;
    private void Awake()
    {
        care = FindAnyObjectByType<NetworkCare>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("pickuble"))
        {
            care.PushObject(Vector3.up, other.gameObject);
        }
        if (other.CompareTag("Platform"))
        {
            care.PlatformUp(parent.gameObject, other.gameObject);
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Platform")) care.PlatformDown(parent.gameObject);
    }
}
