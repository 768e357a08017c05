/*
 * First-person rigidbody controller with ground movement, sliding, wall running and several kinds
 * of jump. Each physics step runs UpdateState, which probes the ground and walls and sets
 * Grounded, WallRunning, wallNormal, currentWall, EnviromentVelocity, drag and the jump counters.
 * The force steps that follow all read that state. Input callbacks change targetHeight,
 * GrabSliding and jump impulses between steps. Mouse look runs per frame in Update. Surface
 * behavior comes from a WallData on the hit object, or from defaultWallBehaviour when there is
 * none.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Tuning values set in the inspector. Each jump power is a local vector: x along the wall normal,
/// y up, and z along the wall.
/// </summary>
[Serializable]
public struct MovmentConfig {
    [Header("Mouse Settings")]
    public float LookSensitivity;

    [Header("Player Speed")]
    public float SprintSpeed;
    public float WalkSpeed;
    public float Acceleration;
    public float AirborneAcceleration;

    [Header("Player Drag")]
    public float GroundedDrag;
    public float AirDrag;
    public float SlidingDrag;

    [Header("Jump")]
    public float JumpPower;
    public Vector3 WallJumpPower;
    public Vector3 AirJumpPower;
    public float JumpCooldown;
    /// <summary>
    /// JumpPitty is how long a wall jump stays possible after the player leaves a wall.
    /// </summary>
    public float JumpPitty;
    /// <summary>
    /// AirJumps is the number of jumps restored on the ground or on a surface that resets jumps.
    /// </summary>
    public int AirJumps;

    [Header("Wall Running")]
    public float WallGrip;
    public float FlatThreshold;

    [Header("Player Heights")]
    public float SlidingHeight;
    public float StandingHeight;
    public float AirborneHeight;
    
    [Header("Animation Configs")]
    public float ViewRollSpeed;
    public float CrouchSpeed;
}

public class MovmentController : MonoBehaviour
{
    /// <summary>
    /// This behavior is used for any hit surface that has no Wall component.
    /// </summary>
    public WallData defaultWallBehaviour;

    [Space(10)]
    [Header("Inputs")]
    [SerializeField] private InputActionReference Movement;
    [SerializeField] private InputActionReference Look;
    [SerializeField] private InputActionReference Jump;
    [SerializeField] private InputActionReference GrabSlide;

    [Space(10)]
    [Header("Player Movment Configuration")]
    public MovmentConfig MovmentConfig;

    [Space(10)]
    [Header("Debug Info")]
    [SerializeField] private bool drawDebugInfo = false;
    public bool Grounded = true;
    public bool WallRunning = false;
    public bool GrabSliding = false;
    /// <summary>
    /// This holds the velocity of the moving rigidbody being touched. ProcessDrag relaxes the
    /// player toward it, and it is cleared while airborne.
    /// </summary>
    public Vector3 EnviromentVelocity = Vector3.zero;


    private Rigidbody playerRB;
    private CapsuleCollider playerCollider;
    private GameObject playerCamera;
    private Vector2 input = Vector2.zero;
    
    /// <summary>
    /// currentRoll eases toward targetRoll in ProcessCameraRotation, which tilts the camera during
    /// wall runs.
    /// </summary>
    private float currentRoll = 0f;
    private float targetRoll = 0f;

    /// <summary>
    /// currentHeight eases toward targetHeight at CrouchSpeed, and the result drives the collider
    /// height and the camera height.
    /// </summary>
    private float currentHeight = 0f;
    private float targetHeight = 0f;

    /// <summary>
    /// wallNormal is written by both checkGround and checkWall, so it holds whichever surface was
    /// probed last in a step.
    /// </summary>
    private Vector3 wallNormal;
    private WallData currentWall;

    /// <summary>
    /// jumpTimer decreases every physics step, and a jump needs it below zero.
    /// </summary>
    private float jumpTimer = 0f;
    private int jumpCounter = 0;
    /// <summary>
    /// pittyTimer is refilled while wall running and counts down while airborne.
    /// </summary>
    private float pittyTimer = 0f;
    
    private float drag;

    /// <summary>
    /// Holding the grab/slide button lowers the target height and sets GrabSliding, and releasing
    /// it restores standing height.
    /// </summary>
    private void GrabSlideHandler(InputAction.CallbackContext context) {
        if (context.started) {
            targetHeight = MovmentConfig.SlidingHeight;
            GrabSliding = true;
        }
        if (context.canceled) {
            targetHeight = MovmentConfig.StandingHeight;
            GrabSliding = false;
        }
    }

    private void JumpHandler(InputAction.CallbackContext context) {        
        // A jump needs both a remaining jump and an expired cooldown. A ground jump also uses one
        // jump, but the ground refills the count.
        if (jumpCounter>0 && jumpTimer < 0f) {
            jumpCounter -= 1;
            jumpTimer = MovmentConfig.JumpCooldown;
            
            //Check for walls
            if ((WallRunning && currentWall.CanRun) || (pittyTimer>0f && !Grounded)) {
                // Crossing up with the normal gives a horizontal direction along the wall. It is
                // flipped to point the way the player faces, or zeroed when there is no forward or
                // back input.
                Vector3 alongWall = Vector3.Cross(transform.up, wallNormal);
                alongWall = input.y==0 ? Vector3.zero : Mathf.Sign(Vector3.Dot(transform.forward, alongWall))*alongWall;


                // A wall moving toward the player passes its speed along the normal to the player.
                playerRB.AddForce(wallNormal * Mathf.Max(0f, Vector3.Dot(wallNormal, EnviromentVelocity)), ForceMode.Impulse);
                Vector3 jumpImpulse = wallNormal * MovmentConfig.WallJumpPower.x + transform.up * MovmentConfig.WallJumpPower.y + alongWall * MovmentConfig.WallJumpPower.z;

                // Subtracting the negative vertical speed as an impulse offsets a fall, so a jump
                // made while falling still lifts the player. The cancel is exact only for a mass
                // of 1.
                playerRB.AddForce(jumpImpulse - Mathf.Min(playerRB.velocity.y, 0f) * Vector3.up, ForceMode.Impulse);
                return;
                
            } else if (!Grounded) {
                //Air jump
                Vector3 direction = transform.rotation * Vector3.Scale(Vector3.up + new Vector3(input.x, 0f, input.y).normalized, MovmentConfig.AirJumpPower);
                playerRB.AddForce(direction - Mathf.Min(playerRB.velocity.y, 0f) * Vector3.up, ForceMode.Impulse);
                return;
            }

            //Normal jump
            Vector3 normal = transform.up;
            playerRB.AddForce(normal.normalized * MovmentConfig.JumpPower - Mathf.Min(playerRB.velocity.y, 0f) * Vector3.up, ForceMode.Impulse);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start subscribes the input handlers, and OnDestroy removes the same three subscriptions.
        playerRB = GetComponent<Rigidbody>();
        playerCollider = playerRB.GetComponent<CapsuleCollider>();
        playerCamera = Camera.main.gameObject;

        targetHeight = MovmentConfig.StandingHeight;

        Movement.action.Enable();
        Look.action.Enable();
        Jump.action.Enable();
        GrabSlide.action.Enable();

        Jump.action.started += JumpHandler;
        GrabSlide.action.started += GrabSlideHandler;
        GrabSlide.action.canceled += GrabSlideHandler;

        // The cursor is locked for mouse look, and GameTimer unlocks it on the next level load.
        Cursor.lockState = CursorLockMode.Locked;
    }

    void OnDestroy()
    {
        Jump.action.started -= JumpHandler;
        GrabSlide.action.started -= GrabSlideHandler;
        GrabSlide.action.canceled -= GrabSlideHandler;
    }

    bool checkWall(Vector3 castDirection) {
        RaycastHit hit;

        // A short 0.1 cast with a radius just under the player's detects only walls already
        // touching the capsule.
        if (Physics.SphereCast(transform.position, 0.49f, castDirection, out hit, 0.1f)) {
            //Ignore walls that are horizontal
            if (Vector3.Dot(hit.normal, Vector3.up) < -0.01f) {
                return false;
            }

            wallNormal = hit.normal;

            //Get wall properties
            Wall wallData = hit.transform.GetComponent<Wall>();
            if (wallData) {
                currentWall = wallData.data;
            } else {
                currentWall = defaultWallBehaviour;
            }

            Rigidbody wallRigidbody = hit.transform.GetComponent<Rigidbody>();
            if (wallRigidbody) {
                EnviromentVelocity = wallRigidbody.velocity;
            } else {
                EnviromentVelocity = Vector3.zero;
            }

            // Touching a surface that resets jumps refills the air jumps, even on a single
            // contact.
            if (currentWall.ResetsJump) {
                jumpCounter = MovmentConfig.AirJumps;
            }

            return true;
            
        }
        return false;
    }

    /// <summary>
    /// The checks run right, then left, then back, and the first hit wins. No walls count while
    /// grounded, so the ground data from checkGround is kept.
    /// </summary>
    bool checkWalls() {
        if (Grounded) {
            return false;
        }
        if (checkWall(transform.right)) {
            return true;
        }
        if (checkWall(-transform.right)) {
            return true;
        }
        if (checkWall(-transform.forward)) {
            return true;
        }
        return false;
    }
    bool checkGround() {

        RaycastHit hit;
        
        // The cast reaches 0.75 below the center. Any hit updates the surface data, even when the
        // surface is too steep to stand on.
        if (Physics.SphereCast(transform.position, 0.5f, -transform.up, out hit, 0.75f)) {
            Wall wallData = hit.transform.GetComponent<Wall>();
            
            wallNormal = hit.normal;
            
            
            if (wallData) {
                currentWall = wallData.data;
            } else {
                currentWall = defaultWallBehaviour;
            }

            Rigidbody wallRigidbody = hit.transform.GetComponent<Rigidbody>();
            if (wallRigidbody) {
                EnviromentVelocity = wallRigidbody.velocity;
            } else {
                EnviromentVelocity = Vector3.zero;
            }

            if (currentWall.ResetsJump) {
                jumpCounter = MovmentConfig.AirJumps;
            }

            // Example: with SlidingAngle 45, a 30° slope counts as ground and a 50° slope does
            // not.
            if (currentWall.CanStand && Vector3.Angle(hit.normal, Vector3.up) < currentWall.SlidingAngle) {
                return true;
            }
        }
        return false;
    }

    void UpdateState() {
        // The ground is probed first. checkWalls then skips when Grounded, so the ground's
        // wallNormal and currentWall stay in place.
        Grounded = checkGround();
        WallRunning = checkWalls() && currentWall.CanRun;

        jumpTimer -= Time.deltaTime;

        // The step is capped so the height never overshoots. For example, with current 2, target
        // 1, CrouchSpeed 4 and dt 0.02, the height becomes 1.92.
        currentHeight += Mathf.Min(MovmentConfig.CrouchSpeed*Time.deltaTime, Mathf.Abs(targetHeight-currentHeight))*Mathf.Sign(targetHeight-currentHeight);
        if (Grounded) {
            jumpCounter = MovmentConfig.AirJumps;
            drag = GrabSliding ? MovmentConfig.SlidingDrag: MovmentConfig.GroundedDrag;
            playerCollider.height = currentHeight;
            // The camera sits at half the collider height minus 0.5, so it lowers while sliding.
            playerCamera.transform.localPosition = new Vector3(playerCamera.transform.localPosition.x, currentHeight/2-0.5f, playerCamera.transform.localPosition.z);
        } else if (WallRunning) {
            if (currentWall.ResetsJump) {
                jumpCounter = MovmentConfig.AirJumps;
            }
            pittyTimer = MovmentConfig.JumpPitty;
            // Holding grab on a wall applies heavy drag, which slows the run.
            drag = GrabSliding ? 10f : MovmentConfig.AirDrag;
        } else {
            // Airborne drag pulls toward zero rather than toward the last surface's velocity.
            EnviromentVelocity = Vector3.zero;
            drag = MovmentConfig.AirDrag;
            pittyTimer -= Time.deltaTime;

            playerCollider.height = MovmentConfig.AirborneHeight;
        }

    }

    void ProcessWallRunning() {
        if (WallRunning) {
            //Update camera roll
            targetRoll = -10f * Vector3.Dot(Camera.main.transform.right, wallNormal);

            // Adjust for wall tilt
            playerRB.AddForce(-Physics.gravity * MovmentConfig.WallGrip * Vector3.Dot(wallNormal, Vector3.ProjectOnPlane(wallNormal, Vector3.up)), ForceMode.Acceleration);
            if (currentWall.Sticky) {
                // A sticky wall pulls the player into it at 15 units/s².
                playerRB.AddForce(-wallNormal*15, ForceMode.Acceleration);
            }
        } else {
            targetRoll = 0f;
        }
    }

    void ProcessGroundForces() {
        // Adjust for incline
        if (Grounded && !GrabSliding) {

            // On a slope of angle θ, this pushes g·tanθ horizontally uphill. Added to gravity, the
            // total points straight into the surface, so standing still does not slide.
            playerRB.AddForce(-Vector3.ProjectOnPlane(wallNormal*Physics.gravity.magnitude/wallNormal.y, Vector3.up), ForceMode.Acceleration);
        }
    }

    void ProcessCameraRotation() {
        Vector2 mouseMovment = MovmentConfig.LookSensitivity * Look.action.ReadValue<Vector2>();
        // Only yaw goes on the body. Pitch and roll go on the camera, so the rigidbody stays
        // upright.
        playerRB.transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y + mouseMovment.x, 0f);
        // Roll moves toward its target by at most ViewRollSpeed·dt per frame without overshooting.
        currentRoll -= Mathf.Min(Time.deltaTime*MovmentConfig.ViewRollSpeed, Mathf.Abs(currentRoll-targetRoll))*Mathf.Sign(currentRoll-targetRoll);
        // Shifting by 180 before clamping keeps pitch in [-90, 90]. For example, euler 330
        // (looking up 30°) becomes 510 % 360 = 150, and 150 - 180 = -30.
        playerCamera.transform.localRotation = Quaternion.Euler(Mathf.Clamp((playerCamera.transform.localRotation.eulerAngles.x + mouseMovment.y + 180f) % 360, 90f, 270f) - 180f, 0, currentRoll);
    }

    void ProcessMovmentInput() {
        input = Movement.action.ReadValue<Vector2>();
        
        // This is the local target velocity minus the current local velocity. Sprint speed applies
        // only to forward input.
        Vector3 forceVector = new Vector3(input.x * MovmentConfig.WalkSpeed, 0f, input.y>0 ? input.y * MovmentConfig.SprintSpeed : input.y * MovmentConfig.WalkSpeed) - Quaternion.Inverse(playerRB.rotation) * playerRB.velocity;

        // Input never brakes the player along a pressed axis. For example, with a forward target
        // of 10 and a speed of 15, the difference is -5, which clamps to 0. An axis without input
        // is left unclamped, so it slows toward zero.
        if (input.y > 0) forceVector.z = Mathf.Max(0, forceVector.z);
        if (input.y < 0) forceVector.z = Mathf.Min(0, forceVector.z);
        if (input.x > 0) forceVector.x = Mathf.Max(0, forceVector.x);
        if (input.x < 0) forceVector.x = Mathf.Min(0, forceVector.x);

        Quaternion groundRot = Quaternion.identity;
        if (Grounded) {
            // On the ground the push is tilted onto the slope plane.
            groundRot = Quaternion.FromToRotation(playerRB.transform.up, wallNormal);
        }
            
        // No input force applies while sliding on the ground, so momentum and sliding drag decide
        // the motion.
        forceVector *= GrabSliding && Grounded ? 0 : 1;
        // The vertical part is removed before scaling. Ground and wall use Acceleration, and air
        // uses AirborneAcceleration.
        playerRB.AddRelativeForce(groundRot * (Vector3.Scale(forceVector, Vector3.one - Vector3.up) * ((Grounded || WallRunning) ? MovmentConfig.Acceleration : MovmentConfig.AirborneAcceleration)), ForceMode.Acceleration);
    }

    void ProcessDrag() {
        // Only the velocity relative to the surface decays. For example, with dt 0.02 and drag 5,
        // it keeps 0.9 of its value each step.
        playerRB.velocity = EnviromentVelocity + (playerRB.velocity-EnviromentVelocity)*(1f-Time.deltaTime*drag);
    }

    private void FixedUpdate() {
        // State is updated first because every later step reads it, and drag runs last on the
        // combined velocity.
        UpdateState();   

        ProcessWallRunning();
        ProcessGroundForces();


        ProcessMovmentInput();
        ProcessDrag();
    }

    // Update is called once per frame
    void Update()
    {
        // Look runs every frame rather than every physics step.
        ProcessCameraRotation();
    }
}
