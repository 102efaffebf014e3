/*
 * While the character is in build state, collects layerMask colliders within 3 units each frame
 * and stores the nearest as buildMod.snapObj. Whenever a snap object is set, it moves
 * buildMod.groundHitObj onto it (in build state) and calls HandleGroundRaycast. The snap object is
 * cleared when nothing overlapped or when the state is not build.
 */
using UnityEngine;

public class SnapManager : MonoBehaviour
{
    public Collider[] colliders;
    public LayerMask layerMask;
    public BuildMod buildMod;
    public Character character;
    

    private void Awake()
    {
       
        
    }

    void Update()
    {
        if (character.state == State.build)
        {
            colliders = Physics.OverlapSphere(transform.position, 3f, layerMask);
            
            // Starting at infinity lets the first collider always win; on equal distances the
            // earlier one is kept.
            float closestDistance = Mathf.Infinity;
            foreach (Collider obj in colliders)
            {
                Vector3 objPosition = obj.transform.position;
                float distance = Vector3.Distance(transform.position, objPosition);

                if (distance < closestDistance)
                {
                    closestDistance = distance;

                    buildMod.snapObj = obj.gameObject;
                }
            }
            
            if (buildMod.snapObj==null)
            {
                Debug.Log("Yakında obje bulunamadı.");
            }
        }

        if (buildMod.snapObj!=null)
        {
            if (character.state==State.build)
            {
                buildMod.groundHitObj.transform.position = buildMod.snapObj.transform.position;
            }
            buildMod.HandleGroundRaycast(buildMod.hit);
            
           
            
        }
        else
        {
        }

        // Reads the array from the last build-state query, so outside build state the state check
        // alone clears the snap.
        if (colliders.Length==0 || character.state!=State.build)
        {
            
            buildMod.snapObj = null;
        }
    }
}
