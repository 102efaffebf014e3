using UnityEngine;

public class FCP_ExampleScript : MonoBehaviour
{
    public bool getStartingColorFromMaterial;
    public FlexibleColorPicker fcp;
    public Material material;
    // Use this for initialization
    void Start()
    {
        // Set before the listener is added, so this sync never writes back to the material.
        if (getStartingColorFromMaterial) fcp.color = material.color;
        // add a listener that is called when the color is changed.
        fcp.onColorChange.AddListener(OnChangeColor);
    }

    void OnChangeColor(Color co)
    {
        material.color = co;
    }

}
