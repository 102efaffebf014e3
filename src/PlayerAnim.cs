/*
 * Drives a character's Animator from keyboard input and carry flags. Each frame InputControll
 * turns movement, sprint, crouch and camera keys into isWalk, isSprint, crounch and isGround. The
 * idle, walk, sprint and hit handlers then each check whether their movement state applies. If it
 * does, a handler clears every animator bool with CloseAnim and sets the pair for the current pose
 * and carried item. They run in that fixed order, so while hit is set, HitControll's bools are the
 * ones left standing. log, plate and hit are only read in this class.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerAnim : MonoBehaviour
{
    /// <summary>
    /// When log and plate are both true, log wins, because plate is only checked in the else branch
    /// of each handler.
    /// </summary>
    public bool log;
    public bool plate;
    public bool hit;

    /// <summary>
    /// Overwritten in Awake with the Animator on this GameObject, so any Inspector value is
    /// replaced.
    /// </summary>
    public Animator animator;
    public FirstPersonController cController;
    /// <summary>
    /// After InputControll, isWalk and isSprint are never both true; both false means the idle
    /// pose.
    /// </summary>
    public bool isWalk;
    public bool isSprint;
    public bool isGround;
    public bool crounch;
    public Transform cameraTarget;
    public Transform cameraParent;
    /// <summary>
    /// True while cameraTarget sits at the pulled-back offset (0.56, 0.5, -1.25), false while at
    /// (0, 0, 0.55).
    /// </summary>
    public bool cameraChange;
    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Starts in the plain idle pose before the first Update chooses a state.
        animator.SetBool("idle", true);
    }
    private void OnEnable()
    {
        // Clearing the movement flags means a re-enabled character starts idle instead of keeping
        // the last walk or sprint.
        isSprint = false;
        isWalk = false;
    }
    void Update()
    {
        // Input is read first so the handlers see this frame's flags; each handler that applies
        // calls CloseAnim, so the last one to apply decides which bools stay set.
        InputControll();
        IdleControll();
        WalkControll();
        SprintControll();
        HitControll();

        // Pins this transform to its parent's origin every frame, so any offset applied to it,
        // including by animation, does not accumulate.
        transform.localPosition=Vector3.zero;
        transform.localRotation=Quaternion.identity;
    }

    public void InputControll()
    {
        isGround = cController.isGrounded;
        // Pressing space ends a crouch and moves the camera to standing height; since crounch is
        // cleared first, camMove here is always the standing value.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (crounch)
            {
                crounch = false;
            }
            // Camera height by posture: 0.57 crouched, 1.3 standing.
            float camMove = crounch ? 0.57f : 1.3f;
            cameraParent.DOLocalMoveY(camMove, 0.2f);
        }
        // Any of W, A, S or D counts as moving; shift turns it into a sprint only when standing,
        // and walkSpeed on the controller is set to match, 5 for a sprint and 3 for a walk.
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
        {
            if (Input.GetKey(KeyCode.LeftShift) && !crounch)
            {
                isSprint = true;
                isWalk = false;
                cController.walkSpeed = 5f;
            }
            else
            {
                isWalk = true;
                isSprint = false;
                cController.walkSpeed = 3f;
            }
        }
        else
        {
            isWalk = false;
            isSprint = false;
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            isSprint = false;
            cController.walkSpeed = 5f;
        }
        // Crouch toggles on C but not while sprinting, and sprint needs !crounch above, so the two
        // never combine and SprintControll needs no crouched poses.
        if (Input.GetKeyDown(KeyCode.C) && !isSprint)
        {
            crounch = !crounch;
            float camMove = crounch ? 0.57f : 1.3f;
            cameraParent.DOLocalMoveY(camMove, 0.2f);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            // V toggles cameraTarget between the near and the pulled-back offset with a 0.2 s
            // tween.
            if (cameraChange)
            {
                cameraChange = false;
                cameraTarget.DOLocalMove(new Vector3(0, 0, 0.55f), 0.2f);
            }
            else
            {
                cameraChange = true;
                cameraTarget.DOLocalMove(new Vector3(0.56f, 0.5f, -1.25f), 0.2f);
            }
        }
    }

    /// <summary>
    /// Clears every bool the handlers set, so each handler can turn on just its own pair without
    /// leftovers from the previous pose. A new parameter set by any handler has to be added here
    /// too, or it would stay true after the pose changes.
    /// </summary>
    public void CloseAnim()
    {
        animator.SetBool("walk", false);
        animator.SetBool("walkPlate", false);
        animator.SetBool("walkLog", false);
        animator.SetBool("run", false);
        animator.SetBool("runToPlate", false);
        animator.SetBool("runToLog", false);
        animator.SetBool("idle", false);
        animator.SetBool("idleToPlate", false);
        animator.SetBool("idleToLog", false);
        animator.SetBool("idleToHit", false);
        animator.SetBool("runToHit", false);
        animator.SetBool("walkToHit", false);
        animator.SetBool("jump", false);
        animator.SetBool("jumpToLog", false);
        animator.SetBool("jumpToPlate", false);
        animator.SetBool("jumpToHit", false);

        animator.SetBool("idleSit",false);
        animator.SetBool("idleSitToLog",false);
        animator.SetBool("idleSitToPlate",false);
        animator.SetBool("idleSitToHit",false);
        animator.SetBool("walkSit",false);
        animator.SetBool("walkSitToLog",false);
        animator.SetBool("walkSitToPlate",false);
        animator.SetBool("walkSitToHit",false);
    }
    public void IdleControll()
    {
        // Idle pose, used when no movement key is held. Being airborne beats crouching: when not
        // grounded, the jump bools are used whatever crounch is.
        if (!isWalk && !isSprint)
        {
            if (log)
            {
                if (isGround)
                {
                    // E.g. crouched and holding a log sets idleSit and idleSitToLog, with every
                    // other bool false.
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("idleSit", true);
                        animator.SetBool("idleSitToLog", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("idle", true);
                        animator.SetBool("idleToLog", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToLog", true);
                }
            }
            else if (plate)
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("idleSit", true);
                        animator.SetBool("idleSitToPlate", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("idle", true);
                        animator.SetBool("idleToPlate", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToPlate", true);
                }
            }
            else
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("idleSit", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("idle", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                }
            }
        }
    }
    public void WalkControll()
    {
        // Walking pose, with the same carry priority and airborne rule as IdleControll but walk
        // bools instead of idle ones. A standing walk with a log or plate uses walkLog or
        // walkPlate rather than a ...To... name.
        if (isWalk && !isSprint)
        {
            if (log)
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("walkSit", true);
                        animator.SetBool("walkSitToLog", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("walk", true);
                        animator.SetBool("walkLog", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToLog", true);
                }
            }
            else if (plate)
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("walkSit", true);
                        animator.SetBool("walkSitToPlate", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("walk", true);
                        animator.SetBool("walkPlate", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToPlate", true);
                }
            }
            else
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("walkSit", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("walk", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                }
            }
        }
    }
    public void SprintControll()
    {
        // Sprint pose, which is only grounded or airborne, since a sprint cannot be active while
        // crouched.
        if (!isWalk && isSprint)
        {
            if (log)
            {
                if (isGround)
                {
                    CloseAnim();
                    animator.SetBool("run", true);
                    animator.SetBool("runToLog", true);
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToLog", true);
                }
            }
            else if (plate)
            {
                if (isGround)
                {
                    CloseAnim();
                    animator.SetBool("run", true);
                    animator.SetBool("runToPlate", true);
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToPlate", true);
                }
            }
            else
            {
                if (isGround)
                {
                    CloseAnim();
                    animator.SetBool("run", true);
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                }
            }
        }
    }
    public void HitControll()
    {
        // Runs after the other handlers, so while hit is true its bools replace the pose they set
        // this frame; the carry flags are not consulted here, so a hit sets no log or plate bool.
        if (hit)
        {
            if (!isWalk && !isSprint)
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("idleSit", true);
                        animator.SetBool("idleSitToHit", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("idle", true);
                        animator.SetBool("idleToHit", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToHit", true);
                }
            }
            else if (isWalk && !isSprint)
            {
                if (isGround)
                {
                    if (crounch)
                    {
                        CloseAnim();
                        animator.SetBool("walkSit", true);
                        animator.SetBool("walkSitToHit", true);
                    }
                    else
                    {
                        CloseAnim();
                        animator.SetBool("walk", true);
                        animator.SetBool("walkToHit", true);
                    }
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToHit", true);
                }
            }
            else if (!isWalk && isSprint)
            {
                if (isGround)
                {
                    CloseAnim();
                    animator.SetBool("run", true);
                    animator.SetBool("runToHit", true);
                }
                else
                {
                    CloseAnim();
                    animator.SetBool("jump", true);
                    animator.SetBool("jumpToHit", true);
                }
            }
        }
    }
}
