/*
 * Lets the local player open a market by looking at it and pressing E. Each frame, the owning
 * client casts a 10-unit ray from HitCam. A hit on a Market-tagged collider while the Character is
 * idle turns on its outline. Pressing E then gives that Market the player's camera parts, points
 * its canvas at the player camera and hides the player object.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class MarketInput : MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    NetworkCare care;

    public LayerMask layerMask;
    private Character cr;

    public NCharacterSetup characterSetup;
    public Transform parent;

    private void Awake ()
    {
        cr = GetComponent<Character>();
        care = FindAnyObjectByType<NetworkCare>();
    }

    void Update()
    {
        // Only the owner reads input, so remote copies of this player never raycast or open
        // markets.
        if (!photonView.IsMine) return;
        CheckMarketInteraction();
    }

    void CheckMarketInteraction()
    {
        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit hit, 10f, layerMask))
        {
            if (hit.collider.CompareTag("Market") && cr.state == State.idle)
            {
                HandleMarket(hit);
            }
        }
    }

    void HandleMarket(RaycastHit hit)
    {
        var outline = hit.collider.GetComponent<Outline>();
        outline.enabled = true;
        // Both values are set again on every frame that the ray stays on the market.
        outline.closeTime = 0.1f;

        if (Input.GetKeyDown(KeyCode.E))
        {
            var market = hit.collider.GetComponent<Market>();
            // The Market component must sit on the hit collider's object, and that object's first
            // child holds the canvas that GetComps enables.
            market.GetComps(characterSetup.playerCam, characterSetup.camParent, characterSetup.camRoot, characterSetup.fpc, parent.gameObject);

            Canvas marketCanvas = hit.collider.transform.GetChild(0).GetComponent<Canvas>();
            marketCanvas.worldCamera = characterSetup.playerCam.GetComponent<Camera>();
            marketCanvas.GetComponent<GraphicRaycaster>().enabled = true;

            characterSetup.OpenMarket(hit.collider.transform);

            // Market.CloseMarket reactivates this same object through the playerGo reference it
            // received above.
            parent.gameObject.SetActive(false);
        }
    }
}
