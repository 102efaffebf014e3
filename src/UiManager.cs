/*
 * Opens radial menus from the Tab key and turns menu choices into character modes. A press of Tab
 * returns to idle, frees the cursor, hides every tool and clears any build preview. Holding it
 * past timing opens the main menu once per hold. Releasing it closes both menus, locks the cursor
 * and restores the camera speed. Menu buttons set cr.state and show the matching tool through
 * NetworkCare.
 */
using Photon.Pun;
using UnityEngine;
using Xamin;

public class UiManager : MonoBehaviourPunCallbacks
{
    Character cr;
    public CircleSelector buildCircle;
    public CircleSelector mainCircle;
    public CMF.ThirdPersonCameraController sens;
    BuildMod build;
    /// <summary>
    /// Seconds Tab must be held before the main menu opens; it counts down while held and is reset
    /// to 0.3 on release.
    /// </summary>
    public float timing;
    /// <summary>
    /// Set when the menu opens during a hold, so the menu is not opened again until Tab is
    /// released.
    /// </summary>
    bool locked;

    NetworkCare care;

    private void Awake()
    {
        timing = 0.3f;
        cr = GetComponent<Character>();
        buildCircle = GameObject.Find("BuildSelector").GetComponent<CircleSelector>();
        mainCircle = GameObject.Find("MainSelector").GetComponent<CircleSelector>();
        build=GetComponent<BuildMod>();
        care=FindAnyObjectByType<NetworkCare>();

        // Build buttons 0 to 4 pass their own index to GetObj; main buttons 1 and 2 choose the axe
        // and destroy modes.
        buildCircle.Buttons[0].GetComponent<Button>().action.AddListener(() => GetObj(0));
        buildCircle.Buttons[1].GetComponent<Button>().action.AddListener(() => GetObj(1));
        buildCircle.Buttons[2].GetComponent<Button>().action.AddListener(() => GetObj(2));
        buildCircle.Buttons[3].GetComponent<Button>().action.AddListener(() => GetObj(3));
        buildCircle.Buttons[4].GetComponent<Button>().action.AddListener(() => GetObj(4));
        mainCircle.Buttons[1].GetComponent<Button>().action.AddListener(() => ChangeMod("Axe"));
        mainCircle.Buttons[2].GetComponent<Button>().action.AddListener(() => ChangeMod("Destroy"));
    }

    void Start()
    {
        
    }

    public void GetObj(int i)
    {
        build.InstantiateObject(i);
        build.constValue = i;
        cr.state = State.build;
        care.OpenCloseGameObject(cr.hammer, true);
    }
    public void ChangeMod(string type)
    {
        if (type == "Axe")
        {
            cr.state = State.axe;
            care.OpenCloseGameObject(cr.axe, true);
        }
        else if (type == "Destroy")
        {
            cr.state = State.destroy;
            care.OpenCloseGameObject(cr.destroyHammer, true);
        }
    }

    void Update()
    {
        // None of the Tab handling runs while carrying, so the menus cannot open in pick or
        // pickPlate.
        if ((cr.state != State.pick) && (cr.state != State.pickPlate))
        {
            if ((cr.state == State.idle || cr.state == State.build || cr.state == State.axe) && Input.GetKey(KeyCode.Tab))
            {
                timing -= Time.deltaTime;
                if (timing < 0 && !locked)
                {
                    locked = true;
                    mainCircle.Open();
                    cr.state = State.idle;
                    sens.cameraSpeed = 2;
                    Cursor.lockState = CursorLockMode.None;
                    if (build.groundHitObj.transform.childCount == 1)
                    {
                        Destroy(build.groundHitObj.transform.GetChild(0).gameObject);
                    }
                }
            }
            // On the press frame timing is still near 0.3, so this branch runs once at the start
            // of every press, before a hold can open the menu.
            if (Input.GetKeyDown(KeyCode.Tab) && timing > 0)
            {
                cr.state = State.idle;
                sens.cameraSpeed = 2;
                Cursor.lockState = CursorLockMode.None;
                care.OpenCloseGameObject(cr.axe, false);
                care.OpenCloseGameObject(cr.hammer, false);
                care.OpenCloseGameObject(cr.destroyHammer, false);

                if (build.groundHitObj.transform.childCount == 1)
                {
                    Destroy(build.groundHitObj.transform.GetChild(0).gameObject);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Tab))
            {
                locked = false;
                mainCircle.Close();
                buildCircle.Close();
                sens.cameraSpeed = 250;
                Cursor.lockState = CursorLockMode.Locked;
                timing = 0.3f;
            }
        }
    }
}
