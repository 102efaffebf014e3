/*
 * Lets a carrying character preview and then place what it holds at groundHitObj. Holding the
 * right mouse button in the pick or pickPlate state hides the carried item, log or plates and
 * instantiates a preview from Resources under groundHitObj. The state then moves to putDrop.
 * Releasing the button cancels. Clicking left while right is held commits: the real object is
 * reparented onto groundHitObj through NetworkCare, and the state goes to idle. cr.state and
 * inAction together decide which of the three branches may run.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Unity.VisualScripting;

public class PutItRightClick : Photon.Pun.MonoBehaviourPunCallbacks
{
    public Transform HitCam;
public GameObject groundHitObj;
    Character cr;
    NetworkCare care;
public int constValue;
    public bool inAction;
    public PlayerAnim playerAnim;
    public PickUpMechanic pickUp;
    void Awake()
    {
        cr = GetComponent<Character>();
        care= FindAnyObjectByType<NetworkCare>();
    }

    /// <summary>
    /// Runs in LateUpdate, after every Update this frame, so it sees the states other scripts set
    /// this frame.
    /// </summary>
    private void LateUpdate()
    {
        HandleGroundRaycast();

    }

    void HandleGroundRaycast()
    {
        // Any return to idle, from here or elsewhere, re-arms the right-click preview.
        if(cr.state== State.idle)
        {
            inAction = false;
        }
        if (Input.GetMouseButton(1) && (cr.state == State.pick || cr.state == State.pickPlate) && !inAction)
        {
            // The carried object is hidden rather than moved, so cancelling only has to show it
            // again. Its name, with "(Clone)" stripped and "-" appended, must match a prefab under
            // Resources; e.g. a held Item(Clone) loads Item-.
            if (pickUp.hand.childCount == 1)
            {
                DegistirIsim(pickUp.hand.GetChild(0).gameObject);
                var newObj = Instantiate(Resources.Load(pickUp.hand.GetChild(0).name + "-"), groundHitObj.transform).GetComponent<Transform>();
                newObj.localPosition = Vector3.zero;
                pickUp.hand.GetChild(0).gameObject.SetActive(false);
                cr.state = State.putDrop;
                inAction = true;
            }
            if (pickUp.logPos.childCount == 1)
            {
                DegistirIsim(pickUp.logPos.GetChild(0).gameObject);
                var newObj = Instantiate(Resources.Load(pickUp.logPos.GetChild(0).name + "-"), groundHitObj.transform).GetComponent<Transform>();
                newObj.localPosition = Vector3.zero;
                pickUp.logPos.GetChild(0).gameObject.SetActive(false);
                cr.state = State.putDrop;
                inAction = true;
            }
            // Plates are previewed as one stack only when slot 0 holds a plate and groundHitObj
            // has no preview yet. CalculatePalette gets each filled slot's 1-based number; e.g.
            // plates in slots 0 to 2 give calls with 1, 2 and 3, and those three plates are
            // hidden.
            if (pickUp.plateSlots[0].transform.childCount == 1 && groundHitObj.transform.childCount == 0)
            {
                var newObj = Instantiate(Resources.Load("StackParent-"), groundHitObj.transform).GetComponent<Transform>();
                if (pickUp.plateSlots[0].transform.childCount == 1)
                {
                                        newObj.GetComponent<plateParentOffline>().CalculatePalette(1);

                    pickUp.plateSlots[0].transform.GetChild(0).gameObject.SetActive(false);
                }
                if (pickUp.plateSlots[1].transform.childCount == 1)
                {
                    newObj.GetComponent<plateParentOffline>().CalculatePalette(2);
                    pickUp.plateSlots[1].transform.GetChild(0).gameObject.SetActive(false);
                }
                if (pickUp.plateSlots[2].transform.childCount == 1)
                {
                    newObj.GetComponent<plateParentOffline>().CalculatePalette(3);
                    pickUp.plateSlots[2].transform.GetChild(0).gameObject.SetActive(false);
                }
                if (pickUp.plateSlots[3].transform.childCount == 1)
                {
                    newObj.GetComponent<plateParentOffline>().CalculatePalette(4);
                    pickUp.plateSlots[3].transform.GetChild(0).gameObject.SetActive(false);
                }
                if (pickUp.plateSlots[4].transform.childCount == 1)
                {
                    newObj.GetComponent<plateParentOffline>().CalculatePalette(5);
                    pickUp.plateSlots[4].transform.GetChild(0).gameObject.SetActive(false);
                }
                if (pickUp.plateSlots[5].transform.childCount == 1)
                {
                    newObj.GetComponent<plateParentOffline>().CalculatePalette(6);
                    pickUp.plateSlots[5].transform.GetChild(0).gameObject.SetActive(false);
                }
                        cr.state = State.putDrop;
                inAction=true;
            }
        }
        // Releasing right click while previewing cancels: the preview is destroyed, the hidden
        // object is shown again, and the state goes back to pick, or pickPlate for a stack.
        if (Input.GetMouseButtonUp(1) && cr.state == State.putDrop && inAction)
        {
            if (pickUp.hand.childCount == 1)
            {
                Destroy(groundHitObj.transform.GetChild(0).gameObject);
                pickUp.hand.GetChild(0).gameObject.SetActive(true);
                inAction = false;
                cr.state = State.pick;
            }
            if (pickUp.logPos.childCount == 1)
            {
                Destroy(groundHitObj.transform.GetChild(0).gameObject);
                pickUp.logPos.GetChild(0).gameObject.SetActive(true);
                inAction = false;
                cr.state = State.pick;
            }
            // Requiring one child on groundHitObj makes sure a preview exists before the plates
            // are shown again and it is destroyed.
            if (pickUp.plateSlots[0].transform.childCount == 1&&groundHitObj.transform.childCount==1)
            {

                if (pickUp.plateSlots[0].transform.childCount == 1)
                {
                    pickUp.plateSlots[0].transform.GetChild(0).gameObject.SetActive(true);
                }
                if (pickUp.plateSlots[1].transform.childCount == 1)
                {
                    pickUp.plateSlots[1].transform.GetChild(0).gameObject.SetActive(true);
                }
                if (pickUp.plateSlots[2].transform.childCount == 1)
                {
                    pickUp.plateSlots[2].transform.GetChild(0).gameObject.SetActive(true);
                }
                if (pickUp.plateSlots[3].transform.childCount == 1)
                {
                    pickUp.plateSlots[3].transform.GetChild(0).gameObject.SetActive(true);
                }
                if (pickUp.plateSlots[4].transform.childCount == 1)
                {
                    pickUp.plateSlots[4].transform.GetChild(0).gameObject.SetActive(true);
                }
                if (pickUp.plateSlots[5].transform.childCount == 1)
                {
                    pickUp.plateSlots[5].transform.GetChild(0).gameObject.SetActive(true);
                }
                Destroy(groundHitObj.transform.GetChild(0).gameObject);


                cr.state = State.pickPlate;
                inAction = false;
            }
        }
        // Holding right and clicking left commits the drop. The log takes the preview's rotation,
        // read before the preview is destroyed, so the order of these lines matters; the hand item
        // takes groundHitObj's own rotation. Each placed object is tagged through care: pickuble
        // for a hand item, Log for a log.
        if (Input.GetMouseButton(1) && cr.state == State.putDrop && inAction && Input.GetMouseButton(0))
        {
            if (pickUp.hand.childCount == 1)
            {
                cr.state = State.idle;
                Destroy(groundHitObj.transform.GetChild(0).gameObject);
                pickUp.hand.GetChild(0).gameObject.SetActive(true);
                care.ChangeTag(pickUp.hand.GetChild(0).gameObject,"pickuble");
                pickUp.hand.GetChild(0).transform.localPosition=Vector3.zero;
                care.ChangePosAndParent(pickUp.hand.GetChild(0).gameObject, groundHitObj, groundHitObj.transform.rotation);
            }
            if (pickUp.logPos.childCount == 1)
            {
                cr.state = State.idle;
                pickUp.logPos.GetChild(0).gameObject.SetActive(true);
                care.ChangeTag(pickUp.logPos.GetChild(0).gameObject,"Log");
                pickUp.logPos.GetChild(0).transform.localPosition=Vector3.zero;
                care.ChangePosAndParent(pickUp.logPos.GetChild(0).gameObject, groundHitObj,groundHitObj.transform.GetChild(0).rotation);
                Destroy(groundHitObj.transform.GetChild(0).gameObject);
            }
            // Plates are moved over several physics steps by PlateToGround, which also sets idle
            // once the stack is placed.
            if (pickUp.plateSlots[0].transform.childCount == 1)
            {
                StartCoroutine(PlateToGround());
            }
            // The animator is reset to empty-handed idle at once, before PlateToGround finishes.
            inAction = false;
            playerAnim.CloseAnim();
            playerAnim.log = false;
            playerAnim.plate = false;
            playerAnim.animator.SetBool("idle", true);
        }
    }

    /// <summary>
    /// Strips "(Clone)" from the name in place so the Resources lookup uses the prefab name; names
    /// without "Clone" are left unchanged and only logged.
    /// </summary>
    void DegistirIsim(GameObject nesne)
    {
        if (!nesne.name.Contains("Clone"))
        {
            Debug.Log("Nesne isminde 'Clone' bulunmuyor.");
            return;
        }

        // "Clone" ifadesini ismi değiştirin
        nesne.name = nesne.name.Replace("(Clone)", "");
        Debug.Log("Nesne İsmi: " + nesne.name+"-");
    }

    /// <summary>
    /// Moves each filled plate slot into the stack holder, the seventh child of the slots' parent,
    /// one plate per physics step. That holder is then enabled and reparented onto groundHitObj
    /// with the preview's rotation. After one more physics step, a fresh StackParent is created
    /// under the slots' parent and stackFull is cleared. The preview is destroyed last, because its
    /// rotation was needed above.
    /// </summary>
    IEnumerator PlateToGround()
    {
        for (int i = 0; i < pickUp.plateSlots.Length; i++)
        {
            if (pickUp.plateSlots[i].transform.childCount == 1)
            {
                pickUp.plateSlots[i].transform.GetChild(0).gameObject.SetActive(true); care.PickObj(pickUp.plateSlots[0].transform.parent.GetChild(6).gameObject,pickUp.plateSlots[i].transform.GetChild(0).gameObject,true);
                yield return new WaitForFixedUpdate();
            }
        }
        care.ObjEnabler(pickUp.plateSlots[0].transform.parent.GetChild(6).gameObject,"StackParent");
        care.ChangePosAndParent(pickUp.plateSlots[0].transform.parent.GetChild(6).gameObject,groundHitObj,groundHitObj.transform.GetChild(0).rotation);
        cr.state = State.idle;
        yield return new WaitForFixedUpdate();

        care.CreateObjWithParent(pickUp.plateSlots[0].transform.parent.gameObject,pickUp.plateSlots[0].transform.parent.gameObject,"StackParent",pickUp.hand.rotation);

        pickUp.stackFull=false;
        Destroy(groundHitObj.transform.GetChild(0).gameObject);

    }
}
