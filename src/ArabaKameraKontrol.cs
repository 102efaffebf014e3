using UnityEngine;

/// <summary>
/// Car camera: while enabled, sits behind and above the car in the car's own frame and looks at it.
/// </summary>
public class ArabaKameraKontrol : MonoBehaviour
{
    public Transform car;

    private void LateUpdate()
    {
        transform.position = car.position + car.rotation * new Vector3(0, 2.5f, -5.5f);
        transform.LookAt(car);
    }
}
