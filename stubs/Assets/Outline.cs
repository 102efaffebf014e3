// Stand-in for the asset store's highlight script (Outline). Not the real asset: the drawing is the
// renderer's and is not rebuilt; while enabled it counts closeTime down and disables itself when it
// runs out, so a highlight stays only while the code refreshes it.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public float closeTime;

    void Update()
    {
        closeTime -= Time.deltaTime;
        if (closeTime <= 0) enabled = false;
    }
}
