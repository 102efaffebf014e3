/*
 * Moves a Rigidbody-based first-person player. Update reads input, checks the ground with a
 * downward ray, caps horizontal speed and sets drag. FixedUpdate applies the movement force. Jumps
 * require grounded and a readyToJump flag that Invoke resets after the cooldown.
 */
using UnityEngine;

public class SPController : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed;
    public float groundDrag;


    public float jumpForce;
    public float jumpCooldown;
    public float airMultiplier;
    bool readyToJump;
    [HideInInspector] public float walkSpeed;
    [HideInInspector] public float sprintSpeed;

    [Header("Keybinds")]
    public KeyCode jumpKey = KeyCode.Space;

    [Header("Ground Check")]
    public float playerHeight;
    public LayerMask whatIsGround;
    public bool grounded;

    public Transform orientation;

    float horizontalInput;
    float verticalInput;

    Vector3 moveDirection;

    Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Freezing rotation keeps collisions from tipping the body over; its yaw is copied from
        // orientation every frame instead.
        rb.freezeRotation = true;
        readyToJump = true;
    }

    private void Update()
    {
        // Only orientation's Y angle is used, so the body turns left and right but never pitches
        // with the camera.
        transform.rotation = Quaternion.Euler(0f, orientation.eulerAngles.y, 0f);
        //ground check
        grounded = Physics.Raycast(transform.position, Vector3.down, playerHeight * 0.5f + 0.3f, whatIsGround);


        MyInput();
        // The clamp runs every frame, so the force from MovePlayer cannot hold flat velocity above
        // moveSpeed.
        SpeedControl();

        // handle drag
        if (grounded)
            rb.drag = groundDrag;
        else
            rb.drag = 0;
    }

    private void FixedUpdate()
    {
        MovePlayer();

    }

    private void MyInput()
    {
        horizontalInput = Input.GetAxisRaw("Horizontal");
        verticalInput = Input.GetAxisRaw("Vertical");

        // when to jump
        if (Input.GetKey(jumpKey) && readyToJump && grounded)
        {
            // readyToJump drops before Jump so another jump waits jumpCooldown seconds for
            // ResetJump. Because GetKey is used, holding the key jumps again as soon as both
            // conditions are met.
            readyToJump = false;

            Jump();

            Invoke(nameof(ResetJump), jumpCooldown);
        }

    }

    private void MovePlayer()
    {
        // calculate move direction

        moveDirection = orientation.forward * verticalInput + orientation.right * horizontalInput;

        // Zeroing Y keeps the push horizontal. Normalizing afterwards makes diagonal input as fast
        // as straight input, and zero input gives zero force.
        moveDirection = new Vector3(moveDirection.x, 0f, moveDirection.z);

        //on ground
        if (grounded)
            rb.AddForce(moveDirection.normalized * moveSpeed * 10f, ForceMode.Force);
        else if (!grounded)
            rb.AddForce(moveDirection.normalized * moveSpeed * 10f * airMultiplier, ForceMode.Force);
    }


    private void SpeedControl()
    {
        Vector3 flatVel = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
        // For example, with moveSpeed 7 a flat velocity of (6, 0, 8) has magnitude 10 and becomes
        // (4.2, 0, 5.6), while the vertical speed is kept.
        if (flatVel.magnitude > moveSpeed)
        {
            Vector3 limitSpeed = flatVel.normalized * moveSpeed;
            rb.velocity = new Vector3(limitSpeed.x, rb.velocity.y, limitSpeed.z);
        }
    }

    private void Jump()
    {
        // Clearing vertical velocity first gives every jump the same impulse, even if the body was
        // still rising or falling.
        rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
        rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    private void ResetJump()
    {
        readyToJump = true;
    }
}
