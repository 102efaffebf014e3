/*
 * Tracks whether this area is occupied: by trigger contacts while inPos is false, and by child
 * count while inPos is true.
 */
using UnityEngine;

public class EmptyAreaCheck : MonoBehaviour
{
    public bool inSide;
    public bool inPos;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // With inPos set, more than one child leaves inSide unchanged.
        if (inPos && transform.childCount == 1)  // 들어왔고 자식이 1이면
        {
            inSide = true;
        }
        else if(inPos && transform.childCount == 0)
        {
            inSide = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (inPos == false)
        inSide = true;
    }
    private void OnTriggerExit(Collider other)
    {
        if (inPos == false)
        inSide = false;
    }

}
