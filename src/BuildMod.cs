/*
 * Places building pieces on a half-unit grid for the owning player. Each frame a 15-unit ray
 * against groundMask moves the preview holder groundHitObj to the snapped hit point while snapObj
 * is null, and the scroll wheel turns putVector in 10-degree steps around Y. InstantiateObject
 * puts one local preview piece under groundHitObj. A left click in the build state asks
 * NetworkCare to create the prefab named by constObjNetwork[constValue] at the holder, using
 * putVector as its rotation.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildMod : MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    public List<GameObject> constObjPublic = new List<GameObject>();
    public GameObject groundHitObj;
    public List<GameObject> constObjNetwork = new List<GameObject>();
    Character cr;
    public Quaternion putVector;
    NetworkCare care;
    /// <summary>
    /// Index into constObjNetwork that picks the prefab name sent on click.
    /// </summary>
    public int constValue;
    public LayerMask groundMask;
    bool inAction;
    public PlayerAnim playerAnim;
    public RaycastHit hit;
    /// <summary>
    /// While this is set, the ray no longer moves the preview, because HandleInput skips
    /// HandleGroundRaycast entirely.
    /// </summary>
    public GameObject snapObj;
    private void Awake()
    {
        cr = GetComponent<Character>();
        care = FindAnyObjectByType<NetworkCare>();
    }
    void Update()
    {
        if (photonView.IsMine) HandleInput();
    }
    void HandleInput()
    {
        if (Physics.Raycast(HitCam.position, HitCam.forward, out hit, 15, groundMask))
        {
            if (snapObj == null)
            {
                HandleGroundRaycast(hit);
            }
        }
        else groundHitObj.transform.rotation = putVector.normalized;
    }
    public void HandleGroundRaycast(RaycastHit hit)
    {
        float gridSize = 0.5f; // Grid boyutu
        // Each axis snaps to the centre of its 0.5 cell. For example, x = 1.3 gives Floor(2.6) =
        // 2, then 2 * 0.5 + 0.25 = 1.25, and x = -0.1 gives Floor(-0.2) = -1, so -0.25.
        Vector3 position = hit.point;

        // Pozisyonu grid sistemine göre hizala
        position = new Vector3(
            Mathf.Floor(position.x / gridSize) * gridSize + gridSize / 2,
            Mathf.Floor(position.y / gridSize) * gridSize + gridSize / 2,
            Mathf.Floor(position.z / gridSize) * gridSize + gridSize / 2
        );
        if (snapObj == null)
        {
            groundHitObj.transform.position = position;
        }

        // Rotasyon
        groundHitObj.transform.rotation = putVector.normalized;

        // Mouse ScrollWheel ile obje rotasyonu
        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        if (scrollInput != 0)
            RotateObject(scrollInput);

        // Raycast ile yerleştirme
        if (Input.GetMouseButtonDown(0) && groundHitObj.transform.childCount == 1 && cr.state == State.build && !inAction)
        {
            // StartCoroutine runs Corr only up to its first yield, so the flags set just after it
            // stay in place. Corr clears them 0.4 s later, and only then can another click place a
            // piece.
            StartCoroutine(Corr());
            IEnumerator Corr()
            {
                yield return new WaitForSeconds(0.4f);
                inAction = false;
                playerAnim.hit = false;
            }
            inAction = true;
            playerAnim.hit = true;
            ReplaceObject(constObjNetwork[constValue].name);
        }
        if (Input.GetKeyDown(KeyCode.Escape) && cr.state == State.build)
        {
            Destroy(groundHitObj.transform.GetChild(0).gameObject);
            cr.state = State.idle;
        }
    }

    // Obje rotasyonu
    private void RotateObject(float scrollInput)
    {
        Vector3 currentRotationEuler = putVector.eulerAngles;
        float rotationAmount = scrollInput > 0 ? -10f : 10f; // Yukarı scrollda y azalır, aşağı scrollda y artar
        currentRotationEuler.y += rotationAmount; // Yalnızca y ekseninde rotasyon
        putVector = Quaternion.Euler(currentRotationEuler);
    }


    void ReplaceObject(string prefabName)
    {
        care.CreateObj(groundHitObj, prefabName, putVector);
    }

    public void InstantiateObject(int i)
    {
        // This keeps at most one preview child: any existing child is destroyed, then a prefab
        // with the same name as constObjPublic[i] is loaded from Resources.
        if (groundHitObj.transform.childCount == 0)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>(constObjPublic[i].name), groundHitObj.transform.position, putVector);
            obj.transform.SetParent(groundHitObj.transform);
        }
        else
        {
            Destroy(groundHitObj.transform.GetChild(0).gameObject);
            GameObject obj = Instantiate(Resources.Load<GameObject>(constObjPublic[i].name), groundHitObj.transform.position, putVector);
            obj.transform.SetParent(groundHitObj.transform);
        }

    }
}
