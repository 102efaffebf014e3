// Stand-in for the asset store's colour picker (FlexibleColorPicker). Not the real asset: it keeps a
// colour, and setting it raises onColorChange.
using UnityEngine;
using UnityEngine.Events;

public class FlexibleColorPicker : MonoBehaviour
{
    public UnityEvent<Color> onColorChange = new UnityEvent<Color>();
    Color current = new Color(1, 1, 1);

    public Color color
    {
        get => current;
        set
        {
            current = value;
            onColorChange.Invoke(value);
        }
    }
}
