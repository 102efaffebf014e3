/*
 * Handles carrying for the owning player: pickuble objects go to hand, logs to logPos and plates
 * into plateSlots, with NetworkCare doing each move. Each frame E first drops whatever is carried,
 * then a 10-unit ray against layerMask offers a new pickup. Pickuble objects and logs can be
 * picked only when idle, and plates while idle or already holding plates. A plate drop gathers
 * every slotted plate under one object, drops and flings it, then repeats the StackParent creation
 * that Start performs.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUpMechanic : MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    NetworkCare care;
    public LayerMask layerMask;
    Character cr;
    public Transform hand;
    public Transform logPos;
    GameObject flingObj;
    public GameObject flingCam;
    Activator act;
    public GameObject[] plateSlots;
    /// <summary>
    /// stackObj is true while the ray is on a plate this frame, and stackFull blocks further plate
    /// pickups.
    /// </summary>
    public bool stackObj, stackFull;
    bool plateDrop;
    public PlayerAnim playerAnim;




    private void Awake()
    {
        cr = GetComponent<Character>();
        care = FindAnyObjectByType<NetworkCare>();
        act = GetComponent<Activator>();
    }
    private void Start()
    {
        care.CreateObjWithParent(plateSlots[0].transform.parent.gameObject, plateSlots[0].transform.parent.gameObject, "StackParent", hand.rotation);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && (cr.state == State.pick || cr.state == State.pickPlate) && photonView.IsMine)
        {
            DropObject();
            // When the player is not aiming at a plate the frame ends here, so the same E press
            // cannot pick something up again. When aiming at a plate, the press carries on to
            // PlatePick and adds to the stack.
            if (!stackObj)
            {
                playerAnim.log = false;
                playerAnim.plate = false;
                return;
            }

        }
        // Only idle or pickPlate pass this check, so carrying a log or a hand-held object
        // (State.pick) blocks any new pickup.
        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit hit, 10, layerMask) && (cr.state == State.idle || cr.state == State.pickPlate) && photonView.IsMine)
        {
            if (hit.collider.CompareTag("pickuble") && cr.state != State.pickPlate) HandlePickup(hit);

            if (hit.collider.CompareTag("Log") && cr.state != State.pickPlate) LogPickUp(hit);
            if (hit.collider.CompareTag("Plate") && !stackFull)
            {
                stackObj = true;
                PlatePick(hit);
            }

        }
        else
        {
            stackObj = false;
        }
    }
    void HandlePickup(RaycastHit hit)
    {
        Outline o = hit.collider.GetComponent<Outline>();
        o.enabled = true;
        o.closeTime = 0.1f;

        if (Input.GetKeyDown(KeyCode.E))
        {
            care.PickObj(hand.gameObject, hit.collider.gameObject, false);
            o.enabled = false;
            cr.state = State.pick;
            playerAnim.plate = true;
        }



    }

    void LogPickUp(RaycastHit hit)
    {
        Outline o = hit.collider.GetComponent<Outline>();
        o.enabled = true;
        o.closeTime = 0.1f;
        if (Input.GetKeyDown(KeyCode.E))
        {
            // The log is untagged when picked up, so it no longer matches the Log tag. DropObject
            // gives the tag back.
            care.ChangeTag(hit.collider.gameObject, "Untagged");
            care.PickObj(logPos.gameObject, hit.collider.gameObject, false);
            o.enabled = false;
            cr.state = State.pick;
            playerAnim.log = true;
        }
    }
    void PlatePick(RaycastHit hit)
    {
        Outline o = hit.collider.GetComponent<Outline>();
        o.enabled = true;
        o.closeTime = 0.1f;
        if (Input.GetKeyDown(KeyCode.E))
        {
            // The plate fills the first empty slot, and if no slot is empty nothing is picked.
            for (int i = 0; i < plateSlots.Length; i++)
            {
                if (plateSlots[i].transform.childCount == 0)
                {
                    care.PickObj(plateSlots[i], hit.collider.gameObject, false);
                    o.enabled = false;
                    cr.state = State.pickPlate;
                    playerAnim.plate = true;
                    break;
                }
            }
        }
        // Each pass overwrites stackFull, so after the loop it matches only the last slot. For
        // example, child counts 1, 1, 0 give false, and 0, 0, 1 give true.
        for (int i = 0; i < plateSlots.Length; i++)
        {
            if (plateSlots[i].transform.childCount == 1) //Dolu Mu?
            {
                stackFull = true;
            }
            else
            {
                stackFull = false;
            }
        }


    }
    private void DropObject()
    {
        if (hand.childCount > 0)
        {
            cr.state = State.idle;
            care.DropObj(hand.GetChild(0).gameObject, "pickuble");
        }
        // The log stays in hand while Activator reports an interactable under the ray, such as the
        // cutter, where the same E press is used there.
        if (logPos.childCount > 0 && !act.hitSomeOne)
        {
            flingObj = logPos.GetChild(0).gameObject;
            cr.state = State.idle;
            care.DropObj(logPos.GetChild(0).gameObject, "Log");
            care.Fling(flingObj, flingCam);
        }
        // plateDrop keeps a second E from starting another drop while this one runs.
        if (cr.state == State.pickPlate && !stackObj && !plateDrop)
        {
            plateDrop = true;
            StartCoroutine(Corr());
            IEnumerator Corr()
            {
                // Moves each slotted plate under the object at child index 6 of the slots' parent,
                // one fixed step apart.
                for (int i = 0; i < plateSlots.Length; i++)
                {
                    if (plateSlots[i].transform.childCount == 1)
                    {
                        care.PickObj(plateSlots[0].transform.parent.GetChild(6).gameObject, plateSlots[i].transform.GetChild(0).gameObject, true);
                        yield return new WaitForFixedUpdate();

                    }
                }
                flingObj = plateSlots[0].transform.parent.GetChild(6).gameObject;
                care.ObjEnabler(plateSlots[0].transform.parent.GetChild(6).gameObject, "StackParent");
                care.DropObj(plateSlots[0].transform.parent.GetChild(6).gameObject, "Untagged");
                care.Fling(flingObj, flingCam);
                flingObj = null;
                // The state ends as pickPlate if any slot still holds a plate, otherwise idle. One
                // fixed step passes for each slot checked.
                for (int i = 0; i < plateSlots.Length; i++)
                {
                    if (plateSlots[i].transform.childCount == 1)
                    {
                        yield return new WaitForFixedUpdate();
                        cr.state = State.pickPlate;
                        break;
                    }
                    else
                    {
                        yield return new WaitForFixedUpdate();

                        cr.state = State.idle;
                    }
                }
                yield return new WaitForFixedUpdate();

                // Repeats Start's CreateObjWithParent call, then clears plateDrop so E can start
                // another drop.
                care.CreateObjWithParent(plateSlots[0].transform.parent.gameObject, plateSlots[0].transform.parent.gameObject, "StackParent", hand.rotation);
                stackFull = false;
                plateDrop = false;
            }
        }
    }
}
