/*
 * Lets the locally owned player interact with whatever it aims at. Each frame a 6-unit ray from
 * HitCam along its forward axis is tested against layerMask, and the hit collider's tag picks a
 * handler for doors, trees, destructible objects, the log cutter or car doors. Each handler checks
 * the Character state, highlights the target through its Outline, and acts on E or the left mouse
 * button, mostly through the NetworkCare found in Awake. hitSomeOne records whether the ray is on
 * one of these targets, and PickUpMechanic reads it before dropping a carried log.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Activator : MonoBehaviourPun
{
    public Transform HitCam;
    Character cr;
    NetworkCare care;
    public LayerMask layerMask;
    /// <summary>
    /// True from the start of a tree swing until its coroutine finishes half a second later.
    /// CutTree ignores the tree while it is set, so holding the button does not start overlapping
    /// swings.
    /// </summary>
    public bool inAction;
    /// <summary>
    /// Keeps its last value when the ray hits a collider with none of the five tags. It is cleared
    /// only when nothing within range is hit.
    /// </summary>
    public bool hitSomeOne;
    PickUpMechanic pM;
    public RaycastHit hit;
    public PlayerAnim playerAnim;

    public GameObject PlayerParent, playerMesh;
    public ArabaKameraKontrol carCam;

    public Transform playerRootCam;
    public InOutCar inOutCar;
    private void Awake()
    {
        cr = GetComponent<Character>();
        pM = GetComponent<PickUpMechanic>();
        care = FindAnyObjectByType<NetworkCare>();
    }
    private void Update()
    {
        if (photonView.IsMine)
        {
            HandleInput();
        }
    }
    void HandleInput()
    {
        if (Physics.Raycast(HitCam.position, HitCam.forward, out hit, 6, layerMask) && photonView.IsMine)
        {
            // A collider carries a single tag, so at most one of these checks can match in a
            // frame.
            if (hit.collider.CompareTag("Door"))//open and colsed door
            {
                OpenDoor(hit);
                hitSomeOne = true;
            }
            if (hit.collider.CompareTag("Tree"))
            {
                CutTree(hit);
                hitSomeOne = true;
            }
            if (hit.collider.CompareTag("CanDestroy"))
            {
                DestroyObj(hit);
                hitSomeOne = true;
            }
            if (hit.collider.CompareTag("Cutter"))
            {
                PutLogCutter(hit);
                hitSomeOne = true;
            }
            if (hit.collider.CompareTag("CarDoor"))
            {
                CarInOut(hit);
                hitSomeOne = true;
            }
        }
        else
        {
            hitSomeOne = false;
        }
    }
    void OpenDoor(RaycastHit hit)
    {
        if (cr.state == State.idle)
        {
            // Outline and closeTime are set again on every frame the ray stays on the target, and
            // every handler here does the same.
            hit.collider.GetComponent<Outline>().enabled = true;
            hit.collider.GetComponent<Outline>().closeTime = 0.1f;
            if (Input.GetKeyDown(KeyCode.E))
            {
                hit.collider.GetComponent<DoorManager>().OpenCloseDoor();
            }
        }
    }
    void CutTree(RaycastHit hit)
    {
        if (cr.state == State.axe && !inAction)
        {
            cr.axe.SetActive(true);
            hit.collider.GetComponent<Outline>().enabled = true;
            hit.collider.GetComponent<Outline>().closeTime = 0.1f;

            // This reacts to a held button, not a single press. Because inAction is set, the next
            // swing starts only after the previous one resolves.
            if (Input.GetMouseButton(0))
            {
                hit.collider.GetComponent<TreeManager>().ChangeMyTag();
                playerAnim.hit = true;
                inAction = true;
                StartCoroutine(CorrReset());
                // RaycastHit is a struct, so this local function captures the method's own copy.
                // The tree hit at click time is the one that gets CreateObj and CutTree 0.5 s
                // later, even if the hit field has moved on.
                IEnumerator CorrReset()
                {
                    yield return new WaitForSeconds(0.5f);
                    hit.collider.GetComponent<TreeManager>().CreateObj();
                    hit.collider.GetComponent<TreeManager>().CutTree();
                    inAction = false;
                    playerAnim.hit = false;
                }
            }
        }
    }
    void DestroyObj(RaycastHit hit)
    {
        // The target is also driven through TreeManager, but only CutTree is called, without
        // CreateObj.
        if (cr.state == State.destroy)
        {
            hit.collider.GetComponent<Outline>().enabled = true;
            hit.collider.GetComponent<Outline>().closeTime = 0.1f;

            if (Input.GetMouseButton(0))
            {
                hit.collider.GetComponent<TreeManager>().ChangeMyTag();
                playerAnim.hit = true;
                inAction = true;
                StartCoroutine(CorrReset());
                IEnumerator CorrReset()
                {
                    yield return new WaitForSeconds(0.5f);
                    hit.collider.GetComponent<TreeManager>().CutTree();
                    inAction = false;
                    playerAnim.hit = false;
                }
            }
        }
    }
    void PutLogCutter(RaycastHit hit)
    {
        // Requires exactly one log under logPos, and below that the cutter's own inAction must be
        // false.
        if (cr.state == State.pick && pM.logPos.childCount == 1)
        {
            if (!hit.collider.GetComponent<CutterManager>().inAction)
            {
                hit.collider.GetComponent<Outline>().enabled = true;
                hit.collider.GetComponent<Outline>().closeTime = 0.1f;
                hit.collider.GetComponent<CutterManager>().tempBlue.enabled = true;
                hit.collider.GetComponent<CutterManager>().closeTime = 0.1f;

                if (Input.GetKeyDown(KeyCode.E))
                {
                    // Setting the state to idle means PickUpMechanic's E handling no longer drops
                    // the log. NetworkCare moves the log into the cutter's slot instead.
                    cr.state = State.idle;
                    care.PickObj(hit.collider.GetComponent<CutterManager>().slot, pM.logPos.GetChild(0).gameObject, false);
                }
            }
        }
    }
    /// <summary>
    /// This only runs while the ray is on a CarDoor within 6 units, so leaving a car also needs the
    /// player to aim at a car door.
    /// </summary>
    void CarInOut(RaycastHit hit)
    {
        if (cr.state == State.idle)
        {
            // A free seat (inPos not inSide) makes this player the driver, which enables the
            // controller, takes ownership and calls ClosePhotonRig on the car. An occupied seat
            // makes them a passenger, and none of those three steps happen.
            if (!hit.collider.GetComponent<InOutCar>().inPos.GetComponent<EmptyAreaCheck>().inSide)
            {
                hit.collider.GetComponent<Outline>().enabled = true;
                hit.collider.GetComponent<Outline>().closeTime = 0.1f;
                if (Input.GetKeyDown(KeyCode.E))
                {
                    carCam.car = hit.collider.GetComponent<InOutCar>().controller.transform;
                    cr.state = State.inCar;
                    care.PickObj(hit.collider.GetComponent<InOutCar>().inPos.gameObject, PlayerParent, false);
                    care.OpenCloseGameObject(playerMesh, false);
                    carCam.enabled = true;
                    inOutCar = hit.collider.GetComponent<InOutCar>();
                    inOutCar.controller.enabled = true;
                    inOutCar.controller.GetComponent<OwnershipTransfer>().TakeOwner();
                    care.ClosePhotonRig(inOutCar.controller.gameObject, false);
                }
            }
            else
            {
                hit.collider.GetComponent<Outline>().enabled = true;
                hit.collider.GetComponent<Outline>().closeTime = 0.1f;
                if (Input.GetKeyDown(KeyCode.E))
                {
                    carCam.car = hit.collider.GetComponent<InOutCar>().controller.transform;
                    cr.state = State.inCar;
                    care.PickObj(hit.collider.GetComponent<InOutCar>().inPos.gameObject, PlayerParent, false);
                    care.OpenCloseGameObject(playerMesh, false);
                    carCam.enabled = true;
                    inOutCar = hit.collider.GetComponent<InOutCar>();
                }
            }
        }
        else if (cr.state == State.inCar)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                // inOutCar is assigned on both entry paths; only a driver has the controller enabled.
                bool driver = inOutCar.controller.enabled;
                inOutCar.controller.enabled = false;
                carCam.enabled = false;
                // The player goes to the first exit point whose EmptyAreaCheck reports free. If
                // every exit point is occupied, ChangePosAndParent is never called, but the mesh
                // is still shown and the state still returns to idle.
                for (int i = 0; i < inOutCar.outPosses.Length; i++)
                {
                    if (!inOutCar.outPosses[i].GetComponent<EmptyAreaCheck>().inSide)
                    {
                        care.ChangePosAndParent(PlayerParent, inOutCar.outPosses[i].gameObject, Quaternion.identity);
                        break;
                    }
                }
                care.OpenCloseGameObject(playerMesh, true);
                // On exit the camera root goes back to 1.3 units above the player root.
                playerRootCam.localPosition = new Vector3(0, 1.3f, 0);
                cr.state = State.idle;
                // A passenger leaving must not freeze the car under its driver.
                if (driver)
                {
                    care.ClosePhotonRig(inOutCar.controller.gameObject, true);
                }
                // This call runs for drivers and passengers alike.
                care.ClosePhotonRig(PlayerParent, false);
            }
        }

    }
}
