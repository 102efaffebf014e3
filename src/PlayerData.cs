/*
 * A character customiser: five shared materials for body, hair, shirt, pants and shoes are
 * coloured from a single colour picker, and typeValue (0 to 4) selects which part the picker
 * currently drives. FixedUpdate copies the picker colour into the selected part's material and its
 * mirror colour field on every physics step, and refreshes the UI labels. changeType moves the
 * selection, reseeds the picker and tweens the camera; GetGander steps the gender or the hair or
 * shirt option. Colours, gender and the two option indices are saved as JSON under
 * Application.dataPath and loaded in Awake before the materials are coloured. The hair and shirt
 * indices are shared by the male and female arrays.
 */
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Snapshot that JsonUtility writes and reads; its field names are the JSON keys, so renaming a
/// field stops existing save files from filling it.
/// </summary>
[System.Serializable]
public class CustomData
{
    public Color bodyColor;
    public Color hairColor;
    public Color shirtColor;
    public Color pantsColor;
    public Color shoesColor;

    public int gender;
    /// <summary>
    /// Neither SaveJsonData nor LoadJsonData touches this field, so it is written as 0 and ignored
    /// on load.
    /// </summary>
    public int typeValue;
    /// <summary>
    /// GetGander keeps hairValue in 0 to 2 and shirtsValue in 0 to 1.
    /// </summary>
    public int hairValue = 0;
    public int shirtsValue = 0;
}

public class PlayerData : MonoBehaviour
{
    public Material body;
    public Material hair;
    public Material shirt;
    public Material pants;
    public Material shoes;

    /// <summary>
    /// Found in Awake and read by every method that colours a part, so the scene must contain a
    /// FlexibleColorPicker.
    /// </summary>
    FlexibleColorPicker flexibleColorPicker;
    /// <summary>
    /// Selected part: 0 body, 1 hair, 2 shirt, 3 pants, 4 shoes; changeType wraps it within 0 to 4.
    /// </summary>
    public int typeValue = 0;
    public Transform cam;
    public Transform player;

    /// <summary>
    /// 0 shows womenMesh and 1 shows maleMesh, as FixedUpdate and GetGander apply it.
    /// </summary>
    public int gender = 0;

    public GameObject maleMesh;
    public GameObject womenMesh;
    public GameObject changeMeshBtn;
    /// <summary>
    /// Mirrors of the material colours; SaveJsonData writes these fields, not the materials, so
    /// they must be updated whenever a material changes.
    /// </summary>
    public Color bodyColor, hairColor, shirtColor, pantsColor, shoesColor;
    public float rotationSpeed = 5f;
    /// <summary>
    /// Holds the direction last passed to GetGander, which the hair and shirt cases read.
    /// </summary>
    public bool isRightButton;

    public GameObject[] maleHairs;
    public GameObject[] maleShirts;

    public GameObject[] womenHairs;
    public GameObject[] womenShirts;
    /// <summary>
    /// Indexes both maleHairs and womenHairs, so each array needs at least three entries, because
    /// the wraparound can reach 2; the shirt arrays need at least two.
    /// </summary>
    public int hairValue;
    public int shirtsValue = 0;
    public TextMeshProUGUI partName, typeName,colorName;
    /// <summary>
    /// Loading comes first so that the materials receive saved colours; with no save file, the
    /// fields keep their Inspector values.
    /// </summary>
    void Awake()
    {
        flexibleColorPicker = FindAnyObjectByType<FlexibleColorPicker>();

        LoadJsonData();
        body.color = bodyColor;
        hair.color = hairColor;
        shirt.color = shirtColor;
        pants.color = pantsColor;
        shoes.color = shoesColor;
        // Seeded after loading: FixedUpdate copies the picker into the body, so an earlier seed would
        // replace the saved skin colour with the material's old one.
        flexibleColorPicker.color = body.color;
    }

    // Start is called before the first frame update
    void Start()
    {
        // After each loop only the entry at the saved index is active: it is switched back on in
        // every pass, including the pass that turns it off. Both genders' arrays are set, so
        // whichever mesh is shown later already matches.
        for (int i = 0; i < maleHairs.Length; i++)
        {
            maleHairs[i].SetActive(false);
            maleHairs[hairValue].SetActive(true);
        }
        
        for (int i = 0; i < maleShirts.Length; i++)
        {
            maleShirts[i].SetActive(false);
            maleShirts[shirtsValue].SetActive(true);
        }

        for (int i = 0; i < womenHairs.Length; i++)
        {
            womenHairs[i].SetActive(false);
            womenHairs[hairValue].SetActive(true);
        }
        
        for (int i = 0; i < womenShirts.Length; i++)
        {
            womenShirts[i].SetActive(false);
            womenShirts[shirtsValue].SetActive(true);
        }
    }

    /// <summary>
    /// Runs once per physics step, not once per frame. For the selected part it overwrites the
    /// material and mirror field with the picker colour, so any colour set elsewhere on that
    /// material is replaced at the next step.
    /// </summary>
    public void FixedUpdate()
    {
        switch (typeValue)
        {
            case 0:
                body.color = flexibleColorPicker.color;
                    bodyColor = body.color;
                    // Shown only for parts that GetGander can step (0 to 2); hidden for pants and
                    // shoes.
                    changeMeshBtn.SetActive(true);
                    partName.text = "Gender";
                    colorName.text = "Skin Color";
                    if (gender == 0)
                    {
                        maleMesh.SetActive(false);
                        womenMesh.SetActive(true);
                        typeName.text = "Female";
                    }
                    else
                    {
                        womenMesh.SetActive(false);
                        maleMesh.SetActive(true);
                        typeName.text = "Male";
                    }
                
                break;
            case 1:
                hair.color = flexibleColorPicker.color;
                hairColor = hair.color;
                changeMeshBtn.SetActive(true);
          
                partName.text = "Hair";
                colorName.text = "Hair Color";
                // The label is the index plus one, for example hairValue 2 shows "3"; any other
                // value leaves the previous text.
                switch (hairValue)
                {
                    case 0:
                        typeName.text = "1";
                        break;
                    case 1:
                        typeName.text = "2";
                        break;
                    case 2:
                        typeName.text = "3";
                        break;
                }
                break;
            case 2:
                shirt.color = flexibleColorPicker.color;
                shirtColor = shirt.color;
                changeMeshBtn.SetActive(true);
                colorName.text = "Shirt Color";
                
                partName.text = "Shirt";
              
                switch (shirtsValue)
                {
                    case 0:
                        typeName.text = "1";
                        break;
                    case 1:
                        typeName.text = "2";
                        break;
                }
                break;
            case 3:
                pants.color = flexibleColorPicker.color;
                pantsColor = pants.color;
                changeMeshBtn.SetActive(false);
                   
                colorName.text = "Pants Color";
       
                partName.text = "Pants";
                break;
            case 4:
                shoes.color = flexibleColorPicker.color;
                changeMeshBtn.SetActive(false);
                // The mirror is read back from the material after the assignment, as in the other
                // cases, so it matches what is rendered.
                shoesColor = shoes.color;
                colorName.text = "Shoe Color";
                partName.text = "Shoe";
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Holding the right button spins the player about world up; for example, Mouse X 2,
        // rotationSpeed 5 and deltaTime 0.02 give 0.2 degrees this frame.
        if (Input.GetMouseButton(1) )
        {
          
            float mouseX = Input.GetAxis("Mouse X");
            player.Rotate(Vector3.up, mouseX * rotationSpeed * Time.deltaTime);
            // Within this class, this is the only call to SaveJsonData, so changes are written to
            // disk once per frame while the player is being rotated.
            SaveJsonData();
        }   
    }

    /// <summary>
    /// Steps the selection with wraparound (up from 4 gives 0, down from 0 gives 4), then reseeds
    /// the picker with the new part's current colour. Without the reseed, the next FixedUpdate
    /// would paint the previous part's colour onto the new part. For example, going up from shoes
    /// selects the body and loads body.color into the picker.
    /// </summary>
    public void changeType(bool up)
    {
        if (up)
        {
            if (typeValue < 4)
            {
                typeValue++;
            }
            else
            {
                typeValue = 0;
            }
        }
        else
        {
            if (typeValue > 0)
            {
                typeValue--;
            }
            else
            {
                typeValue = 4;
            }
        }

        switch (typeValue)
        {
            case 0:
                flexibleColorPicker.color = body.color;
                // DOTween moves the camera over 0.3 seconds to fixed world positions that frame
                // each part, so they depend on where the character stands in the scene.
                cam.DOMove(new Vector3(50.81f, 0.22f, -16.01f), 0.3f);
                break;
            case 1:
                flexibleColorPicker.color = hair.color;
                cam.DOMove(new Vector3(50.71f, 1.08f, -16.36f), 0.3f);
                break;
            case 2:
                flexibleColorPicker.color = shirt.color;
                cam.DOMove(new Vector3(50.71f, 0.68f, -16.36f), 0.3f);
                break;
            case 3:
                flexibleColorPicker.color = pants.color;
                cam.DOMove(new Vector3(50.71f, 0.02f, -16.36f), 0.3f);
                break;
            case 4:
                flexibleColorPicker.color = shoes.color;
                cam.DOMove(new Vector3(50.71f, -0.71f, -16.36f), 0.3f);
                break;
        }
    }
    
    /// <summary>
    /// Steps the option for the selected part; isRight picks the direction for hair and shirts and
    /// is ignored for gender. Parts 3 and 4 have nothing to step.
    /// </summary>
    public void GetGander(bool isRight)
    {
        // Stored before the switch because the hair and shirt cases branch on the field rather
        // than the parameter.
        isRightButton = isRight;
        switch (typeValue)
        {
            case 0:
                // Toggles between 0 and 1; any other stored value becomes 1.
                if (gender == 1)
                {
                    gender = 0;
                }
                else
                {
                    gender = 1;
                }
               
                // The mesh now shown takes the shared hair and shirt indices, which may have moved
                // while the other one was shown.
                if (gender == 0)
                {
                    maleMesh.SetActive(false);
                    womenMesh.SetActive(true);
                    for (int i = 0; i < womenHairs.Length; i++)
                    {
                        // Comparing with the shared index leaves exactly the matching entry on and
                        // all the others off.
                        womenHairs[i].SetActive(i == hairValue);
                    }
                    for (int i = 0; i < womenShirts.Length; i++)
                    {
                        womenShirts[i].SetActive(i == shirtsValue);
                    }
                }
                else 
                {
                    womenMesh.SetActive(false);
                    maleMesh.SetActive(true);
                    for (int i = 0; i < maleHairs.Length; i++)
                    {
                        maleHairs[i].SetActive(i == hairValue);
                    }
                    for (int i = 0; i < maleShirts.Length; i++)
                    {
                        maleShirts[i].SetActive(i == shirtsValue);
                    }
                }
                break;

            case 1:
                // Hair cycles 0 to 2 with wraparound. Only the current gender's array is
                // refreshed; the other is refreshed when the gender toggles.
                if (isRightButton)
                {
                    // The four branches differ only in the array and the direction; for example,
                    // hairValue 2 stepped right gives 0, and 0 stepped left gives 2.
                    if (gender == 1)
                    {
                        if (hairValue < 2)
                        {
                            hairValue++;

                            for (int i = 0; i < maleHairs.Length; i++)
                            {
                                maleHairs[i].SetActive(false);
                                maleHairs[hairValue].SetActive(true);
                            }
                        }
                        else
                        {
                            hairValue = 0;
                            for (int i = 0; i < maleHairs.Length; i++)
                            {
                                maleHairs[i].SetActive(false);
                                maleHairs[hairValue].SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (hairValue < 2)
                        {
                            hairValue++;

                            for (int i = 0; i < womenHairs.Length; i++)
                            {
                                womenHairs[i].SetActive(false);
                                womenHairs[hairValue].SetActive(true);
                            }
                        }
                        else
                        {
                            hairValue = 0;
                            for (int i = 0; i < womenHairs.Length; i++)
                            {
                                womenHairs[i].SetActive(false);
                                womenHairs[hairValue].SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    if (gender == 1)
                    {
                        if (hairValue > 0)
                        {
                            hairValue--;
                            for (int i = 0; i < maleHairs.Length; i++)
                            {
                                maleHairs[i].SetActive(false);
                                maleHairs[hairValue].SetActive(true);
                            }
                        }
                        else
                        {
                            hairValue = 2;
                            for (int i = 0; i < maleHairs.Length; i++)
                            {
                                maleHairs[i].SetActive(false);
                                maleHairs[hairValue].SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (hairValue > 0)
                        {
                            hairValue--;
                            for (int i = 0; i < womenHairs.Length; i++)
                            {
                                womenHairs[i].SetActive(false);
                                womenHairs[hairValue].SetActive(true);
                            }
                        }
                        else
                        {
                            hairValue = 2;
                            for (int i = 0; i < womenHairs.Length; i++)
                            {
                                womenHairs[i].SetActive(false);
                                womenHairs[hairValue].SetActive(true);
                            }
                        }
                    }
               
                    
                }
                
   
                break;
            case 2:

                  // Shirts cycle over 0 and 1, so with two options both directions swap between
                  // them: 0 goes to 1 either way.
                  if (isRightButton)
                {
                    if (gender == 1)
                    {
                        if (shirtsValue < 1)
                        {
                            shirtsValue++;

                            for (int i = 0; i < maleShirts.Length; i++)
                            {
                                maleShirts[i].SetActive(false);
                                maleShirts[shirtsValue].SetActive(true);
                            }
                        }
                        else
                        {
                            shirtsValue = 0;
                            for (int i = 0; i < maleShirts.Length; i++)
                            {
                                maleShirts[i].SetActive(false);
                                maleShirts[shirtsValue].SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (shirtsValue < 1)
                        {
                            shirtsValue++;

                            for (int i = 0; i < womenShirts.Length; i++)
                            {
                                womenShirts[i].SetActive(false);
                                womenShirts[shirtsValue].SetActive(true);
                            }
                        }
                        else
                        {
                            shirtsValue = 0;
                            for (int i = 0; i < womenShirts.Length; i++)
                            {
                                womenShirts[i].SetActive(false);
                                womenShirts[shirtsValue].SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    if (gender == 1)
                    {
                        if (shirtsValue > 0)
                        {
                            shirtsValue--;
                            for (int i = 0; i < maleShirts.Length; i++)
                            {
                                maleShirts[i].SetActive(false);
                                maleShirts[shirtsValue].SetActive(true);
                            }
                        }
                        else
                        {
                            shirtsValue = 1;
                            for (int i = 0; i < maleShirts.Length; i++)
                            {
                                maleShirts[i].SetActive(false);
                                maleShirts[shirtsValue].SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (shirtsValue > 0)
                        {
                            shirtsValue--;
                            for (int i = 0; i < womenShirts.Length; i++)
                            {
                                womenShirts[i].SetActive(false);
                                womenShirts[shirtsValue].SetActive(true);
                            }
                        }
                        else
                        {
                            shirtsValue = 1;
                            for (int i = 0; i < womenShirts.Length; i++)
                            {
                                womenShirts[i].SetActive(false);
                                womenShirts[shirtsValue].SetActive(true);
                            }
                        }
                    }
               
                    
                }
                break;
        }
    }

    /// <summary>
    /// Builds the snapshot from the mirror fields and writes pretty-printed JSON (the true
    /// argument), replacing any earlier file.
    /// </summary>
    public void SaveJsonData()
    {
        CustomData customData = new CustomData();

        customData.bodyColor = bodyColor;
        customData.hairColor = hairColor;
        customData. shirtColor = shirtColor;
        customData. pantsColor = pantsColor;
        customData.shoesColor = shoesColor;
        customData.gender= gender;
        customData.hairValue= hairValue;
        customData.shirtsValue= shirtsValue;
        
        var json = JsonUtility.ToJson(customData,true);
        
        // Must use the same path that LoadJsonData reads.
        File.WriteAllText(Application.dataPath + "/jsonF", json);
        
    }

    /// <summary>
    /// Does nothing when the file is missing. Keys absent from the JSON keep CustomData's defaults,
    /// which for a Color is all zeros, including alpha. Malformed content is not caught here.
    /// </summary>
    public void LoadJsonData()
    {
        var path = Application.dataPath + "/jsonF";

        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);

            CustomData customdata = JsonUtility.FromJson<CustomData>(json);

            bodyColor = customdata.bodyColor;
            hairColor = customdata.hairColor;
            shirtColor = customdata.shirtColor;
            pantsColor = customdata.pantsColor;
            shoesColor = customdata.shoesColor;
            gender = customdata.gender;
            hairValue = customdata.hairValue;
            shirtsValue = customdata.shirtsValue;
        }
    }
}
