/*
 * Runs a shop kiosk that takes over the player's camera while its world-space canvas is shown, and
 * spends a balance stored in PlayerPrefs. MarketInput passes in the player's camera parts through
 * GetComps. CloseMarket hands them back and clears the references. Buy deducts the price, saves
 * the new balance and asks NetworkCare to spawn the item at one of the posses points.
 */
using DG.Tweening;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Market : MonoBehaviourPunCallbacks
{
    public Transform playerCam;
    public Transform camParent;
    public GameObject camRoot;
    public FirstPersonController characterController;
    NetworkCare care;
    public GameObject[] posses;
    public int count;

    public TMP_InputField inputField;
    public int money;
    public TextMeshProUGUI moneyText;
    public GameObject playerGo;

    private void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();

        // Without a saved key, the inspector value of money is kept, and it is not written back
        // until the first purchase.
        if (PlayerPrefs.HasKey("money"))
        {
            money = PlayerPrefs.GetInt("money");
        }
        moneyText.text = money.ToString();
    }

    private void Update()
    {

    }

    /// <summary>
    /// Stores the parts that CloseMarket needs in order to restore the player; until this runs,
    /// camRoot is null and CloseMarket does nothing.
    /// </summary>
    public void GetComps(Transform playerCam, Transform camParent, GameObject camRoot, FirstPersonController characterController, GameObject playerGo)
    {
        this.playerCam = playerCam;
        this.camRoot = camRoot;
        this.camParent = camParent;
        this.characterController = characterController;
        this.playerGo = playerGo;
        transform.GetChild(0).GetComponent<Canvas>().gameObject.SetActive(true);
    }

    public void CloseMarket()
    {
        // camRoot acts as the open flag, so a second close, or a close before GetComps, does
        // nothing.
        if (camRoot != null)
        {
            playerGo.SetActive(true);
            camRoot.SetActive(true);
            characterController.enabled = true;
            // Reparenting first and then tweening local position and rotation to zero slides the
            // camera back onto its own mount over 0.4 seconds.
            playerCam.SetParent(camParent);
            playerCam.DOLocalMove(Vector3.zero, 0.4f);
            playerCam.DOLocalRotateQuaternion(Quaternion.identity, 0.4f);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            // Clearing the canvas camera and disabling its raycaster stop the canvas from taking
            // clicks once the player has left.
            transform.GetChild(0).GetComponent<Canvas>().worldCamera = null;
            transform.GetChild(0).GetComponent<Canvas>().GetComponent<GraphicRaycaster>().enabled = false;
            playerCam = null;
            camRoot = null;
            camParent = null;
            characterController = null;
            transform.GetChild(0).GetComponent<Canvas>().gameObject.SetActive(false);

            playerGo = null;
        }
    }

    public void Buy(string objName )
    {
        // Each purchase costs 25, so the balance must cover it.
        if (money >= 25)
        {
            money -= 25;
            moneyText.text = money.ToString();
            
            // The integer Random.Range excludes its upper bound, so each index from 0 to Length-1
            // can be picked as the spawn point.
            care.CreateObj(posses[Random.Range(0, posses.Length)], objName, Quaternion.identity);

            // The new balance is saved after the spawn call, so it persists into later sessions.
            PlayerPrefs.SetInt("money", money);
        }
        else
        {
            //Not money
        }
    }
}
