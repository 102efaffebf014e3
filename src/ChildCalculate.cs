/*
 * Each physics step, sizes this object's box collider to the number of children it holds, raising
 * its height and center as the count goes from one to six.
 */
using UnityEngine;

public class ChildCalculate : MonoBehaviour
{
    BoxCollider col;

    void Awake()
    {
        col = GetComponent<BoxCollider>();
    }
    private void FixedUpdate()
    {
        // Width 2.07 and depth 0.5 never change; three children give height 0.13 centered at 0.04.
        // Zero or more than six children match no branch, so the collider keeps its last size.
        if (transform.childCount == 1)
        {
            col.center = new Vector3(0, 0f, 0f);
            col.size = new Vector3(2.07f, 0.05f, 0.5f);
        }
        else if (transform.childCount == 2)
        {
            col.center = new Vector3(0, 0.02f, 0f);
            col.size = new Vector3(2.07f, 0.09f, 0.5f);
        }
        else if (transform.childCount == 3)
        {
            col.center = new Vector3(0, 0.04f, 0);
            col.size = new Vector3(2.07f, 0.13f, 0.5f);
        }
        else if (transform.childCount == 4)
        {
            col.center = new Vector3(0, 0.07f, 0f);
            col.size = new Vector3(2.07f, 0.24f, 0.5f);
        }
        else if (transform.childCount == 5)
        {
            col.center = new Vector3(0, 0.095f, 0);
            col.size = new Vector3(2.07f, 0.26f, 0.5f);
        }
        else if (transform.childCount == 6)
        {
            col.center = new Vector3(0f, 0.12f, 0f);
            col.size = new Vector3(2.07f, 0.28f, 0.5f);
        }


    }

}
