/*
 * Moves a NavMeshAgent to random nearby points and drives the Walk and Idle animator flags,
 * pausing while inHand is set. A timer counts up each frame, and once it reaches wanderTimer the
 * code picks a new destination within wanderRadius and a new random wait.
 */
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;


public class NpcMovements : MonoBehaviour
{
    public float wanderRadius;
    public float wanderTimer;

    private Transform target;
    private NavMeshAgent agent;

    public float timer;

    Animator anim;
    public bool inHand;


    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // timer starts at the inspector's wanderTimer before that value is replaced by an integer
        // from 1 to 5, so an inspector value of 5 or more makes the NPC choose a destination on
        // its first frame.
        timer = wanderTimer;
        wanderTimer = Random.Range(1, 6);
        wanderRadius = 4f;

        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!inHand)
        {
            timer += Time.deltaTime;
            anim.SetBool("Idle", false);
            if (timer >= wanderTimer)
            {
                // The integer Random.Range excludes its top value, so waits are whole seconds from
                // 1 to 11.
                wanderTimer = Random.Range(1, 12);
                Vector3 newPos = RandomNavSphere(transform.position, wanderRadius, -1);
                agent.SetDestination(newPos);
                timer = 0;
            }

            // A remaining distance under half a unit counts as arrived and turns the walk
            // animation off.
            if (agent.remainingDistance < 0.5f)
            {
                anim.SetBool("Walk", false);
            }
            else
            {
                anim.SetBool("Walk", true);
            }
        }
        else
        {
            anim.SetBool("Idle", true);
        }
    }

    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        // Picks a point inside a sphere of radius dist around origin, then snaps it to the nearest
        // NavMesh position found within dist.
        Vector3 randDirection = Random.insideUnitSphere * dist;

        randDirection += origin;

        NavMesh.SamplePosition(randDirection, out NavMeshHit navHit, dist, layermask);

        return navHit.position;
    }
}
