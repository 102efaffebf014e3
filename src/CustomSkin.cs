/*
 * Dresses a player character from the values in PlayerData, and only on the client that owns its
 * photon view. Awake finds the PlayerData and NetworkCare objects, which Start then needs. Start
 * first calls ChangeMesh to show the chosen hair and shirt meshes. It then passes each body, hair,
 * shirt, pants and shoe color to NetworkCare together with a material slot index. isMale picks
 * both the mesh arrays and the shirt slot order.
 */
using Photon.Pun;
using UnityEngine;

public class CustomSkin : MonoBehaviourPunCallbacks
{
    private PlayerData playerData;
    private NetworkCare care;
    public SkinnedMeshRenderer[] skinHair;
    public SkinnedMeshRenderer[] skinShirt;
    public SkinnedMeshRenderer pantsAndShoe;
    public GameObject[] maleHairs;
    public GameObject[] maleShirts;
    public GameObject[] womenHairs;
    public GameObject[] womenShirts;
    public bool isMale;

    void Awake()
    {
       playerData=FindAnyObjectByType<PlayerData>();
        care=FindAnyObjectByType<NetworkCare>();
        

    }
    private void Start()
    {
        if (photonView.IsMine)
        ChangeMesh();

        if (photonView.IsMine)
        {
            care.ChangeMyColor(skinHair[0].gameObject, playerData.bodyColor,0);
            care.ChangeMyColor(skinHair[0].gameObject, playerData.hairColor, 1);
            care.ChangeMyColor(skinHair[1].gameObject, playerData.bodyColor, 0);
            care.ChangeMyColor(skinHair[1].gameObject, playerData.hairColor, 1);
            // The third hair renderer takes the two colors in swapped slots: hair in 0, body in 1.
            care.ChangeMyColor(skinHair[2].gameObject, playerData.bodyColor, 1);
            care.ChangeMyColor(skinHair[2].gameObject, playerData.hairColor, 0);
            // 셔츠 아웃라인은 인덱스 번호 0번 기본 살색 인덱스 1번 옷 색상
            if (isMale)
            {
               care.ChangeMyColor(skinShirt[0].gameObject, playerData.bodyColor, 0);
               care.ChangeMyColor(skinShirt[0].gameObject, playerData.shirtColor, 1);
               care.ChangeMyColor(skinShirt[1].gameObject, playerData.bodyColor, 0);
               care.ChangeMyColor(skinShirt[1].gameObject, playerData.shirtColor, 1);
            }
            else
            {
                // Women's shirts reverse the male order, putting the shirt color in slot 0 and the
                // body color in slot 1.
                care.ChangeMyColor(skinShirt[0].gameObject, playerData.shirtColor, 0);
                care.ChangeMyColor(skinShirt[0].gameObject, playerData.bodyColor, 1);
                care.ChangeMyColor(skinShirt[1].gameObject, playerData.shirtColor, 0);
                care.ChangeMyColor(skinShirt[1].gameObject, playerData.bodyColor, 1);

            }
            // Slot 0 of the shared pants-and-shoe renderer gets the pants color, and slot 1 gets
            // the shoe color.
            care.ChangeMyColor(pantsAndShoe.gameObject, playerData.pantsColor, 0);
            care.ChangeMyColor(pantsAndShoe.gameObject, playerData.shoesColor, 1);
        }
                
    }
    public void PutNewMatForSkin()
    {
      
      

    }

    public void ChangeMesh()
    {
        if (isMale)
        {
            // Every option is passed false first and the picked one true last, so a choice left
            // from an earlier call is switched off. hairValue and shirtsValue must be valid
            // indexes into the chosen arrays, or the lookup throws.
            for (int i = 0; i < maleHairs.Length; i++)
            {
                care.OpenCloseGameObject(maleHairs[i],false);
            }
            care.OpenCloseGameObject(maleHairs[playerData.hairValue],true);
            for (int i = 0; i < maleShirts.Length; i++)
            {
                care.OpenCloseGameObject(maleShirts[i],false);
            }
            care.OpenCloseGameObject(maleShirts[playerData.shirtsValue],true);
        }else 
        {
            for (int i = 0; i < womenHairs.Length; i++)
            {
                care.OpenCloseGameObject(womenHairs[i],false);
            }
            care.OpenCloseGameObject(womenHairs[playerData.hairValue],true);
            for (int i = 0; i < womenShirts.Length; i++)
            {
                care.OpenCloseGameObject(womenShirts[i], false);
            }
            care.OpenCloseGameObject(womenShirts[playerData.shirtsValue],true);
        }

    }

}
