/*
 * Drives the player body each physics step. It regenerates and spends mana, applies movement
 * force, and turns the body toward the mouse point on the floor. It also sets the animation blend
 * values. In the normal view the player moves freely on the x/z plane. When FlipManager.flipped is
 * set, movement is limited to x, while jump and levitation push along +z. Jumps use a 7-step input
 * buffer and 10 steps of coyote time, and each jump applies force over 10 steps. Spawn events move
 * the player to the entry portal and can grant a timed shield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    PlayerInput playerInput;
    InputAction moveDirection, mousePosition, levitate, jump;
    System.Action<InputAction.CallbackContext> onJump, onLevitate, onLevitateEnd;
    Rigidbody rb;
    Gravity gravity;
    [HideInInspector] public Animator animator;
    [HideInInspector] public float mana;

    bool applyLevitation;
    /// <summary>
    /// Step counters: applyJump counts the remaining steps of jump force, jumpBuffer counts how
    /// long a press stays valid, and coyote counts how long after leaving the ground a jump is
    /// still allowed.
    /// </summary>
    int applyJump, jumpBuffer, coyote;
    /// <summary>
    /// Set only when levitation turned damage off, so releasing levitation restores damage only in
    /// that case.
    /// </summary>
    bool returnDamage;
    [SerializeField] LayerMask floorMask;
    DataManager dataManager;

    void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        moveDirection = playerInput.actions["Movement"];
        mousePosition = playerInput.actions["MousePosition"];
        levitate = playerInput.actions["Levitate"];
        jump = playerInput.actions["Jump"];
    }

    private void OnEnable(){
        ObjectSpawner.OnSpawned += MovePlayerWrapper;
        levitate.Enable();
        jump.Enable();
        // Each time the player is enabled, the view is reset to the normal perspective.
        FlipManager.Flip(Perspective.Normal);
    }

    private void OnDisable(){    
        ObjectSpawner.OnSpawned-= MovePlayerWrapper;
        levitate.Disable();
        jump.Disable();
    }

    void Start()
    {        
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        gravity = GetComponent<Gravity>();
        dataManager = DataManager.Instance;
        mana = dataManager.PlayerData.mana;

        // A press does not jump directly; it opens a 7-step window that FixedUpdate consumes.
        jump.performed += onJump = _ => {
            jumpBuffer = 7;
        };

        levitate.performed += onLevitate = _ => { 
            applyLevitation = true;
            // With invincibility, holding levitate turns damage off, but only if it was on, so an
            // active shield is not overridden on release.
            if (AbilityManager.HasAbility(AbilityType.invincibility) && GetComponent<PlayerHit>().getDamage){
                GetComponent<PlayerHit>().getDamage = false;
                returnDamage = true;
            }
        };
        levitate.canceled += onLevitateEnd = _ => {
            applyLevitation = false;
            if (returnDamage){
                GetComponent<PlayerHit>().getDamage = true;
                returnDamage = false;
            }
        };
    }

    void OnDestroy(){
        // The actions can outlive this player, so its handlers go with it.
        jump.performed -= onJump;
        levitate.performed -= onLevitate;
        levitate.canceled -= onLevitateEnd;
    }

    private void FixedUpdate(){
        float maxMana = dataManager.PlayerData.mana;

        // Mana stays full on peaceful and on boss levels.
        if (dataManager.PlayerOptions.difficulty == Difficulty.peaceful || LevelManager.IsBossLevel){
            mana = maxMana;
        }
        
        bool grounded = IsGrounded();
        bool validMovement = moveDirection.ReadValue<Vector2>().magnitude > 0;

        // Grounded regen is 0.5 per step; airborne regen is 0.1 only in the normal view; there is
        // none when flipped and airborne. Regen may step slightly past the maximum.
        if (grounded && mana < maxMana){ 
            mana += 0.5f;
        } else if (!FlipManager.flipped && mana < maxMana){
            mana += 0.1f;
        }

        // Gravity is switched off only while grounded with movement input held.
        gravity.applyGravity = !(grounded && validMovement);

        // Standing on the ground with no jump in progress refills coyote time to 10 steps.
        if (grounded && applyJump == 0){
            coyote = 10;
        }

        Vector3 lookDir =  GetLookDirection(transform.position); 
        if (lookDir != Vector3.zero){
            // In the flipped view the body faces only along x and uses +z as up, so it turns left
            // or right within the side-on plane.
            Vector3 newForward = !FlipManager.flipped ? new Vector3(lookDir.x, 0, lookDir.z) : new Vector3(lookDir.x, 0, 0);
            Vector3 upDirection = !FlipManager.flipped ? Vector3.up : Vector3.forward;
            Quaternion lookRotation = Quaternion.LookRotation(newForward, upDirection);
            // Turns 30 percent of the remaining angle per step, which smooths the rotation.
            rb.rotation = Quaternion.Slerp(rb.rotation, lookRotation, 0.3f);
        }

        float power = 1.2f;
        ForceMode forceMode = ForceMode.Force;

        float x = moveDirection.ReadValue<Vector2>().x;
        float z = moveDirection.ReadValue<Vector2>().y;
        
        if (dataManager.PlayerData == null) return;
        float movement = dataManager.PlayerData.movement;
        if (!FlipManager.flipped){
            // The input is normalized, so diagonal and partial stick input push with the same
            // force as full input along an axis.
            rb.AddForce(movement * power * new Vector3(x, 0, z).normalized, forceMode);
        } else {
            rb.AddForce(movement * power * (Vector3.right * x).normalized, forceMode);

            if (jumpBuffer > 0){
                // A press still counts for up to 7 steps before landing, or up to 10 steps after
                // leaving the ground.
                if (IsGrounded() || coyote > 0){
                    applyJump = 10;
                    jumpBuffer = 0;
                    coyote = 0;                    
                }
            }

            if (applyJump > 0){
                // The jump stat times 5 is applied as force for 10 consecutive steps.
                rb.AddForce(dataManager.PlayerData.jump * 5 * Vector3.forward, forceMode);
                applyJump--;
            }

            // Levitation costs 1 mana per step and stops once mana reaches 0.
            if (applyLevitation && mana > 0){
                mana--;
                rb.AddForce(dataManager.PlayerData.levitation * 3 * Vector3.forward, forceMode);
            }
        }
        
        // Counts down every step, so an unused press expires after 7 steps and coyote time after 10.
        jumpBuffer--;
        // Both counters keep falling below zero; they are only compared with greater than 0.
        coyote--;

        // Airborne in the flipped view, the blend values are forced to 0.
        if (!FlipManager.flipped || IsGrounded()){
            Vector2 dir = GetAnimationDirection();
            animator.SetFloat("SpeedX", dir.x);
            animator.SetFloat("SpeedY", dir.y);
        } else {
            animator.SetFloat("SpeedX", 0);
            animator.SetFloat("SpeedY", 0);
        }
    }

    /// <summary>
    /// Direction from start to where the mouse ray meets the floor mask. Returns Vector3.zero when
    /// the ray hits nothing.
    /// </summary>
    public Vector3 GetLookDirection(Vector3 start){
        Camera cam = FindObjectOfType<Camera>();
        Vector2 pos = mousePosition.ReadValue<Vector2>();
        // Projects the mouse onto the camera's near plane; the ray below runs from the camera
        // through that point and only hits floorMask layers.
        Vector3 mousePos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, cam.nearClipPlane));

        RaycastHit hit;
        if (Physics.Raycast(new Ray(cam.transform.position, Utils.Direction(cam.transform.position, mousePos)), out hit, float.PositiveInfinity, floorMask)){
            return Utils.Direction(start, hit.point);
        }

        return Vector3.zero;        
    }

    bool IsGrounded(){
        // Casts 0.6 units along -z from a point 0.2 units toward +z, reaching 0.4 units below the
        // position along z. Only hits tagged MeshDisplay or Object count as ground.
        if (Physics.Raycast(new Ray(transform.position + 0.2f * Vector3.forward, Vector3.back), out RaycastHit hit, 0.6f)){
            if (!hit.collider.CompareTag("MeshDisplay") && !hit.collider.CompareTag("Object")) return false;
            return true;
        }
        return false;
    }

    Vector2 GetAnimationDirection(){
        // Below 0.5 speed the result is zero, which gives the idle blend.
        if (rb.velocity.magnitude < 0.5f) return Vector3.zero;

        float currentYAngle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;

        // Rotates velocity into the body's yaw frame. For example, when facing +x, moving along +x
        // gives (0, 1), which means forward.
        Vector3 localVelocity = Quaternion.Euler(0, -currentYAngle, 0) * rb.velocity;

        return new Vector2(localVelocity.x, localVelocity.z).normalized;
    }

    void MovePlayerWrapper(){
        // Reads the portal position when the spawn event fires.
        StartCoroutine(MovePlayer(ObjectSpawner.entryPortalPosition));
    }

    IEnumerator MovePlayer(Vector3 position){
        // The position is set after the current frame finishes rendering.
        yield return new WaitForEndOfFrame();
        rb.position = position;
        
        int shield = AbilityManager.AbilityCount(AbilityType.shield);
        if (shield > 0){
            // Damage is off for 5 seconds per shield ability; two shields give 10 seconds.
            StartCoroutine(GetComponent<PlayerHit>().Shield(shield * 5));
        }
    }
}
