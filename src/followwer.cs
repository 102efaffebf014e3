/*
 * Copies Foll's world position and rotation onto this object every frame, and car instances first
 * detach from their parent.
 */
using UnityEngine;

public class followwer : MonoBehaviour
{


    public Transform Foll;

    public bool isCar;

    private void Start()
    {
        if (isCar)
        {
            transform.parent = null;
        }
    }
    private void Update()
    {
        transform.position = Foll.position;
        transform.rotation = Foll.rotation;

    }
}
