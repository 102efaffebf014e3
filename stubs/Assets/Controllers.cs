// Stand-ins for the asset store's controllers: the camera controller (CMF.ThirdPersonCameraController),
// the arcade car (AVC.ArcadeVehicleController) and the first-person walker (FirstPersonController).
// Not the real assets: each moves its transform or body from the input, as its callers expect.
using UnityEngine;

namespace CMF
{
    /// <summary>Turns its transform by "Mouse X" and "Mouse Y" times cameraSpeed times deltaTime degrees.</summary>
    public class ThirdPersonCameraController : MonoBehaviour
    {
        public float cameraSpeed = 250f;

        void Update()
        {
            float turn = Input.GetAxis("Mouse X") * cameraSpeed * Time.deltaTime;
            transform.localRotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.localRotation;
            transform.Rotate(Vector3.right, -Input.GetAxis("Mouse Y") * cameraSpeed * Time.deltaTime);
        }
    }
}

namespace AVC
{
    /// <summary>While enabled, drives its transform forward by "Vertical" and turns it by "Horizontal".</summary>
    public class ArcadeVehicleController : MonoBehaviour
    {
        const float Speed = 8f, TurnSpeed = 60f;

        void Update()
        {
            transform.position += transform.forward * (Input.GetAxis("Vertical") * Speed * Time.deltaTime);
            transform.Rotate(Vector3.up, Input.GetAxis("Horizontal") * TurnSpeed * Time.deltaTime);
        }
    }
}

/// <summary>While enabled, walks its Rigidbody along the camera's flat forward and right by WASD at
/// walkSpeed; Space jumps when grounded. A kinematic body stays put.</summary>
public class FirstPersonController : MonoBehaviour
{
    const float JumpSpeed = 5f;
    public float walkSpeed = 3f;
    public bool isGrounded;
    public Transform playerCamera;
    Rigidbody body;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        isGrounded = Physics.Raycast(transform.position + Vector3.up * 0.05f, Vector3.down, 0.1f, ~0);
        if (body.isKinematic) return;
        Vector3 forward = playerCamera.forward, right = playerCamera.right;
        forward.y = 0;
        right.y = 0;
        Vector3 move = (forward.normalized * Input.GetAxis("Vertical") + right.normalized * Input.GetAxis("Horizontal")) * walkSpeed;
        float up = isGrounded && Input.GetKeyDown(KeyCode.Space) ? JumpSpeed : body.velocity.y;
        body.velocity = new Vector3(move.x, up, move.z);
    }
}
