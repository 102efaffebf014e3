using UnityEngine;

public class plateParentOffline : MonoBehaviour
{
    public GameObject[] plates;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// Activates plates[0..value-1] only and never deactivates; a value above plates.Length throws.
    /// </summary>
    public void CalculatePalette(int value)
    {
        for (int i = 0; i < value; i++)
        {
            plates[i].SetActive(true);
        }
    }
}
