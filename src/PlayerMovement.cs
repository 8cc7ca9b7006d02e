/*
 * Drives one player character. Update reads the virtual input fields to start jumps and toggle
 * magnetism, then refreshes those fields from stream, mobile or Input System controls. FixedUpdate
 * consumes the results: the jump impulse, horizontal velocity, magnetized rigidbody settings,
 * ceiling nudging, and landing and bump effects. LateUpdate sets the animator state and fades the
 * movement sound. Ground and ceiling checks cast three short rays from the collider against
 * entries of the ground mask array. Die, Respawning, Respawn and DoneRespawning switch the
 * collider, the respawning flag and the body settings, and that flag gates the per-frame work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    [Header("Readouts")]
    public LayerMask groundTypeOn;
    /// <summary>
    /// Animations sets this only to not or magnet, and its integer value feeds the animator's state
    /// parameter.
    /// </summary>
    public MovementState state;
    public enum MovementState { not, magnet, falling }
    /// <summary>
    /// Needs at least four entries: ceiling checks use index 0, plain ground index 1, metal below
    /// index 2 and metal above index 3. Grounding checks try every entry in order.
    /// </summary>
    [Header("Ground Layers")]
    public LayerMask[] ground;

    [Header("Movement")]
    public bool transformChildWithoutMagnet;
    public bool canRideOnOtherPlayers;
    public float walkSpeed;
    public InputAction horizontalMovement;
    /// <summary>
    /// Smoothed horizontal input in the range -1 to 1, multiplied by walkSpeed to give horizontal
    /// velocity.
    /// </summary>
    public float virtualAxisX;
    /// <summary>
    /// Held value of the jump input. While the player is airborne and this is not 1, JumpPhysics
    /// adds downward force, so releasing jump early cuts the jump short.
    /// </summary>
    public float virtualButtonJump;
    public bool virtualButtonMagnet;
    /// <summary>
    /// While true, Magnetism ignores the magnet button but still drops magnetism when metal contact
    /// is lost.
    /// </summary>
    public bool unableToMagnetize;
    /// <summary>
    /// Set to 1 on the frame jump was pressed and 0 otherwise. Jump runs before UpdateVirtualAxis
    /// in Update, so it sees the value from the previous frame.
    /// </summary>
    public float virtualButtonJumpLastFrame;
    public bool virtualButtonMagnetLastFrame;
    public InputAction jumpAction;
    public InputAction magnetizeAction;
    public float walkSmooth;
    public float secondsToFullSpeed;
    public float gravity;
    public float jumpSpeed;
    /// <summary>
    /// Seconds after leaving the ground during which IsBasicallyGrounded still reports true.
    /// </summary>
    public float coyoteTime;
    /// <summary>
    /// Seconds a jump press stays buffered, so a press made just before landing still jumps.
    /// </summary>
    public float jumpLenience;
    /// <summary>
    /// UpdateVirtualAxis sets this to 2 while input opposes the current axis sign, which doubles
    /// acceleration when reversing.
    /// </summary>
    public float turnaroundMultiplier = 1;
    public float ceilingIncrement;
    /// <summary>
    /// Extended ground rays are groundCheckDistance * this / 4 long. With the default of 5 and a
    /// distance of 0.1, they are 0.125 long.
    /// </summary>
    public float lengthyGroundedMultiplier = 5;
    public float groundCheckDistance;
    public float ceilingCheckDistance;
    public float timeUnableToBeDeclaredNotJumping = 0.1f;

    [Header("Respawning")]
    public GameObject fragmentObject;
    /// <summary>
    /// Start replaces this with the "Fade" child of levelEndController.
    /// </summary>
    public GameObject fadeObject;

    [Header("Axes")]
    public string horizontalAxis;
    public string jumpAxis;
    public string magnetismAxis;

    [Header("Animation")]
    public GameObject magnetAnimationsObject;
    public GameObject levelEndController;

    [Header("Particles")]
    public List<GameObject> groundParticles;
    public float groundParticleDistance = 1;
    public List<GameObject> dirtParticles;
    public float ceilingParticleDistance = 1.25f;

    [Header("Audio")]
    public GameObject jumpSound;
    public GameObject moveSound;
    public float moveSoundFade;

    [Header("For Script Reference")]
    public Rigidbody2D body;
    private BoxCollider2D collide;
    private Animator anim;
    /// <summary>
    /// Start replaces this with the Animator on this object.
    /// </summary>
    public Animator respawnAnim;
    public Animator theAnimatorUsedForRespawningWithTheNewAnimation;
    UsefulMethods usefulMethods;
    MetalInteraction metalInteraction;
    LevelEnd levelEnd;

    /// <summary>
    /// Captured in Start and restored by MagnetismPhysics whenever the player is not magnetized.
    /// </summary>
    public float gravityScaleOnStart;
    private float angularDragOnStart;
    private float massOnStart;
    public Vector2 spawnPosition;
    private bool jumpInputStillValid;
    /// <summary>
    /// False from the moment of a jump until NotJumpingDelay sees the player leave the ground. It
    /// stops Land from clearing jumping while the feet are still on the ground.
    /// </summary>
    private bool canBeDeclaredNotJumping = true;
    private float lastTimeJumpPressed;
    /// <summary>
    /// Set in Update by Jump and consumed by the next FixedUpdate, so the impulse is applied in a
    /// physics step.
    /// </summary>
    private bool jumpPhysics;
    /// <summary>
    /// Blocks a second press-based jump while coyote time is still running.
    /// </summary>
    private bool jumping;

    [Header("Magnetism")]
    public bool magnetized;
    /// <summary>
    /// Scales virtualAxisX when magnetism is released; the default of 1 leaves the axis unchanged.
    /// </summary>
    public float wallNudge = 1;
    /// <summary>
    /// Previous-step results used to detect the first step of contact, so landing sounds and
    /// particles play once per landing.
    /// </summary>
    private bool wasGrounded = true;
    private bool wasLengthyGrounded = true;
    private LayerMask typeOfGroundOn;
    /// <summary>
    /// The parent at Start, restored whenever contact with a Dynamic Object ends.
    /// </summary>
    private Transform playerHolder;
    private bool wasCeilinged = false;
    private bool oneDieAllDie;
    private bool respawning;
    public bool enableRespawn = true;
    private float totalWalkAdd;
    private float percentToFullSpeed;
    /// <summary>
    /// Time of the last IsBasicallyGrounded call that found physical ground. It starts at 0, so
    /// coyote time is also active during the first coyoteTime seconds.
    /// </summary>
    private float lastTimeOnGround;

    /// <summary>
    /// Compared in HorizontalMovement to detect a player that has not moved since the previous
    /// physics step.
    /// </summary>
    private Vector3 positionLastFrame;

    //Input Systems
    private void OnEnable()
    {
        // The actions must be enabled for ReadValue and WasPressedThisFrame in UpdateVirtualAxis
        // to report input.
        horizontalMovement.Enable();
        jumpAction.Enable();
        magnetizeAction.Enable();
    }

    private void OnDisable()
    {
        horizontalMovement.Disable();
        jumpAction.Disable();
        magnetizeAction.Disable();
    }

    private void Start()
    {
        // Clears the shared pause-menu input-eating state so a new level starts with input
        // accepted.
        PauseMenuManager.eatInput = false;
        PauseMenuManager.inputsEaten = 0;
        GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
        body = GetComponent<Rigidbody2D>();
        anim = magnetAnimationsObject.GetComponent<Animator>();
        collide = GetComponent<BoxCollider2D>();
        metalInteraction = GetComponent<MetalInteraction>();
        levelEnd = levelEndController.GetComponent<LevelEnd>();
        respawnAnim = GetComponent<Animator>();
        usefulMethods = new UsefulMethods();
        // Baseline rigidbody values, restored after magnetism and after respawning.
        gravityScaleOnStart = body.gravityScale;
        angularDragOnStart = body.angularDamping;
        massOnStart = body.mass;
        spawnPosition = transform.position;
        magnetized = false;
        // The player must have a parent here, since the next line reads a component from it.
        playerHolder = transform.parent;
        if(playerHolder.TryGetComponent<OneDieAllDie>(out _))
        {
            oneDieAllDie = playerHolder.GetComponent<OneDieAllDie>().oneDieAllDie;
        }
        // levelEndController needs a child named "Fade", or Find returns null and this line
        // throws.
        fadeObject = levelEndController.transform.Find("Fade").gameObject;
        positionLastFrame = transform.position;
    }



    private void Update()
    {
        if (!levelEnd.ending && !respawning)
        {
            if (!magnetized)
            {
                // A magnetized player cannot jump. Magnetism still runs so the toggle can be
                // released.
                Jump();
            }

            Magnetism();
        }

        else if(levelEnd.ending)
        {
            body.gravityScale = 0;
            body.linearVelocity = Vector3.zero;
            // targetFloat is fixed once, 0.25 above where the player was when ending began.
            if (!setTargetFloat)
            {
                targetFloat = transform.position.y + 0.25f;
                setTargetFloat = true;
            }
            // Both axes ease toward the goal with a factor scaled by deltaTime. At a deltaTime of
            // 0.0060606 the factors are exactly 0.05 for x and 0.01 for y.
            transform.position = new Vector2(Mathf.Lerp(transform.position.x, goalActivating.transform.position.x, 0.05f * (Time.deltaTime / 0.0060606f)), Mathf.Lerp(transform.position.y, targetFloat, 0.01f * (Time.deltaTime / 0.0060606f)));
        }

        // Runs last, so the button fields read by Jump and Magnetism on the next frame hold this
        // frame's input.
        UpdateVirtualAxis();
    }
    /// <summary>
    /// Must be assigned before levelEnd.ending becomes true, because Update reads its position from
    /// then on.
    /// </summary>
    public Goal goalActivating;
    public bool setTargetFloat;
    public float targetFloat;
    //Physics Systems
    private void FixedUpdate()
    {
        if (!levelEnd.ending && !respawning)
        {
            if (!magnetized)
            {
                // JumpPhysics runs before HorizontalMovement, which rewrites only the x velocity,
                // so the jump's vertical change survives.
                JumpPhysics();
                HorizontalMovement();
            }

            MagnetismPhysics();
            CeilingTweaks();
            Land();
            Bump();
        }
    }

    //Misc Physics/Physics Adjacent Systems
    private void LateUpdate()
    {
        if (!FindFirstObjectByType<LevelEnd>().ending)
        {
            Animations();
        }
        // The move sound's volume is only adjusted while the audio setting is on.
        if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
        {
            if (Mathf.Abs(body.linearVelocity.x) >= 1 && IsBasicallyGrounded())
            {
                // Volume rises by 1 / moveSoundFade per second. With moveSoundFade at 0.5, it goes
                // from silent to full in 0.5 seconds while walking on the ground.
                moveSound.GetComponent<AudioSource>().volume += (1 / moveSoundFade) * Time.deltaTime;
            }
            else
            {
                moveSound.GetComponent<AudioSource>().volume -= (1 / moveSoundFade) * Time.deltaTime;
            }
            moveSound.GetComponent<AudioSource>().volume = Mathf.Clamp01(moveSound.GetComponent<AudioSource>().volume);
        }
    }
    /// <summary>
    /// Set by Jump and cleared by Die. Landing sounds and particles need it, except in the scene
    /// named "Demolition Simulator".
    /// </summary>
    bool hasJumped = false;
    void Land()
    {
        // Everything here, including updating the was-flags, happens only while moving downward.
        // Rising or resting steps leave the previous flags as they were.
        if(body.linearVelocity.y < 0)
        {
            // The longer ray starts the landing sound slightly before actual contact.
            if (IsLengthyGrounded() && !wasLengthyGrounded)
            {
                if (hasJumped || MusicManager.GetActiveSceneNotStatistics().name == "Demolition Simulator")
                {
                    // GroundDirectlyBelow reflects only the ground[1] mask, so any other surface
                    // plays the metal landing sound.
                    if (GroundDirectlyBelow())
                    {
                        SoundEffectManager.current.PlaySound(SoundEffectManager.SoundEffects.playerLand);
                    }
                    else
                    {
                        SoundEffectManager.current.PlaySound(SoundEffectManager.SoundEffects.playerLandMetal);
                    }
                }
            }

            if (IsPhysicallyGrounded() && !wasGrounded)
            {
                if (hasJumped || MusicManager.GetActiveSceneNotStatistics().name == "Demolition Simulator")
                { 
                    MakeParticles(Vector2.down * groundParticleDistance, Quaternion.Euler(0, 0, 0), groundParticles, GroundDirectlyBelow()); ;
                }
            }
            

            if (IsPhysicallyGrounded())
            {
                wasGrounded = true;

                // jumping clears only after NotJumpingDelay has seen the player airborne, so
                // landing is what re-enables a press-based jump.
                if (canBeDeclaredNotJumping)
                {
                    jumping = false;
                }
            }
            else
            {
                wasGrounded = false;
            }

            if (IsLengthyGrounded())
            {
                wasLengthyGrounded = true;
            }

            else
            {
                wasLengthyGrounded = false;
            }
        }   
    }

    void Bump()
    {
        // Edge-triggered: the sound and particles fire only on the first step the ceiling rays
        // hit.
        if(IsCeilinged() && !wasCeilinged)
        {
            if (GroundDirectlyAbove())
            {
                SoundEffectManager.current.PlaySound(SoundEffectManager.SoundEffects.playerBump);
            }
            else
            {
                SoundEffectManager.current.PlaySound(SoundEffectManager.SoundEffects.playerBumpMetal);
            }
            // Rotated 180 degrees so the particles spray downward from the ceiling.
            MakeParticles(Vector2.up * ceilingParticleDistance, Quaternion.Euler(0, 0, 180), dirtParticles, GroundDirectlyAbove());
        }

        if (IsCeilinged())
        {
            wasCeilinged = true;
        }
        else
        {
            wasCeilinged = false;
        }
    }

    //Movement Behaviors
    void Jump()
    {
        // After the pause menu, each player instance counts a jump press in a shared counter and
        // ignores it while the count is at most the player count. With two players, the first
        // press takes the count to 1 and 2 and both return. The next press reaches 3, clears
        // eatInput, and both players jump.
        if(virtualButtonJumpLastFrame == 1f && PauseMenuManager.eatInput)
        {
            PauseMenuManager.inputsEaten++;
            if(FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None).Length >= PauseMenuManager.inputsEaten)
            {
                return;
            }
            else
            {
                PauseMenuManager.eatInput = false;
            }
        }

        // Records a buffered press for the jumpLenience window.
        if(virtualButtonJumpLastFrame == 1f && !PauseMenuManager.eatInput)
        {
            jumpInputStillValid = true;
            lastTimeJumpPressed = Time.time;
        }

        // & binds tighter than &&, so IsBasicallyGrounded always runs here and refreshes
        // lastTimeOnGround. A jump happens on a fresh press within coyote time while not jumping,
        // or on a buffered press once on ground. Example: with jumpLenience 0.1, a press at 2.00
        // and a landing at 2.08 jumps.
        if ((virtualButtonJumpLastFrame == 1f & IsBasicallyGrounded() && !jumping) || (jumpInputStillValid && Time.time - lastTimeJumpPressed <= jumpLenience && IsPhysicallyGrounded())){
            jumpPhysics = true;
            jumping = true;
            jumpInputStillValid = false;
            hasJumped = true;
            StartCoroutine(NotJumpingDelay());
        }
    }

    void JumpPhysics()
    {
        if (jumpPhysics)
        {
            // Vertical speed is zeroed when falling or airborne (a coyote jump), so the impulse
            // gives full height instead of fighting the fall.
            if (body.linearVelocity.y < 0 || !IsPhysicallyGrounded())
            {
                body.linearVelocity = new Vector2(body.linearVelocity.x, 0);
            }
            body.AddForce(Vector2.up * jumpSpeed, ForceMode2D.Impulse);
            jumpPhysics = false;
        }

        // Applied every airborne physics step while jump is not held, adding jumpSpeed of downward
        // force.
        if (!IsPhysicallyGrounded() && virtualButtonJump != 1)
        {
            body.AddForce(Vector2.down * jumpSpeed);
        }
    }


    IEnumerator NotJumpingDelay()
    {
        
        canBeDeclaredNotJumping = false;
        // WaitUntil checks once per frame. Because of coyote time, this waits until coyoteTime has
        // passed since the last ground contact.
        yield return new WaitUntil(() => !IsBasicallyGrounded());
        canBeDeclaredNotJumping = true;
    }

    void HorizontalMovement()
    {
        float walkInput = Input.GetAxis(horizontalAxis);
        float walkInputNoSmooth = Input.GetAxisRaw(horizontalAxis);

        // Velocity is set directly rather than added: an axis of 0.5 with walkSpeed 8 gives 4
        // units per second.
        body.linearVelocity = new Vector2(virtualAxisX * walkSpeed, body.linearVelocity.y);

        // If the player has not moved since the last step and there is no keyboard or mobile
        // input, the axis snaps to zero instead of decaying.
        if (transform.position == positionLastFrame && horizontalMovement.ReadValue<float>() == 0 && MobileControlsController.rawMobileAxis == 0)
        {
            virtualAxisX = 0;
        }

        positionLastFrame = transform.position;
    } 

    void UpdateVirtualAxis()
    {
        // Stream controls take priority over both mobile and Input System input.
        if (StreamerBotEventManager.usingStreamControls)
        {
            float targetAxisX = StreamerBotEventManager.horizontal;
            float accelerationX = 3;
            float decelerationX = 3;

            float deltaTime = Time.deltaTime;

            // X axis
            if (targetAxisX != 0)
            {
                // With acceleration 3 and a deltaTime of 0.02, each frame adds 0.06, so a full
                // axis takes about 17 frames from rest, or half that while the turnaround
                // multiplier is 2.
                virtualAxisX = Mathf.Clamp(virtualAxisX + (targetAxisX * accelerationX * deltaTime * turnaroundMultiplier), -1, 1);
            }

            else
            {
                // Shrinks the magnitude toward zero and keeps the sign. At zero, the magnitude is
                // 0, so Mathf.Sign returning 1 does not matter.
                virtualAxisX = Mathf.Clamp01(Mathf.Abs(virtualAxisX) - decelerationX * deltaTime) * Mathf.Sign(virtualAxisX);
            }

            // Decided after this frame's update, so doubled acceleration applies from the next
            // frame.
            if (targetAxisX > 0 && virtualAxisX < 0 || targetAxisX < 0 && virtualAxisX > 0)
            {
                turnaroundMultiplier = 2;
            }

            else
            {
                turnaroundMultiplier = 1;
            }

            virtualButtonJump = StreamerBotEventManager.jump;
            virtualButtonJumpLastFrame = StreamerBotEventManager.jumpLastFrame;
            virtualButtonMagnet = StreamerBotEventManager.magnetPressedThisFrame;
        }

        else
        {
            // The mobile setting selects on-screen controls instead of the horizontalMovement
            // action. The steps below match the stream-control branch.
            float targetAxisX = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1 ? MobileControlsController.rawMobileAxis : horizontalMovement.ReadValue<float>();
            float accelerationX = 3;
            float decelerationX = 3;

            float deltaTime = Time.deltaTime;

            // X axis
            if (targetAxisX != 0)
            {
                virtualAxisX = Mathf.Clamp(virtualAxisX + (targetAxisX * accelerationX * deltaTime * turnaroundMultiplier), -1, 1);
            }

            else
            {
                virtualAxisX = Mathf.Clamp01(Mathf.Abs(virtualAxisX) - decelerationX * deltaTime) * Mathf.Sign(virtualAxisX);
            }

            if (targetAxisX > 0 && virtualAxisX < 0 || targetAxisX < 0 && virtualAxisX > 0)
            {
                turnaroundMultiplier = 2;
            }

            else
            {
                turnaroundMultiplier = 1;
            }

            virtualButtonJump = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1 ? MobileControlsController.mobileJump : jumpAction.ReadValue<float>();
            virtualButtonJumpLastFrame = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1 ? MobileControlsController.mobileJumpPressedThisFrame : jumpAction.WasPressedThisFrame() ? 1 : 0;
            virtualButtonMagnet = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1 ? MobileControlsController.mobileMagnet : magnetizeAction.WasPressedThisFrame();
        }
    }

    void Magnetism()
    {
        if (!unableToMagnetize && virtualButtonMagnet && metalInteraction.IsTouchingMetal())
        {
            // The press toggles magnetism only while touching metal, so the same button both
            // attaches and releases.
            magnetized = !magnetized;

            if (!magnetized)
            {
                virtualAxisX *= wallNudge;
            }
        }

        // Losing metal contact always drops magnetism, even without a press.
        if (!metalInteraction.IsTouchingMetal())
        {
            magnetized = false;
        }
    }

    void MagnetismPhysics()
    {
        if (magnetized)
        {
            // Zero gravity plus zeroed velocity on every step holds the player in place. The huge
            // mass keeps other dynamic bodies from pushing it.
            body.gravityScale = 0;
            body.linearVelocity = Vector2.zero;
            body.bodyType = RigidbodyType2D.Dynamic;
            body.mass = 1000000;
            body.angularDamping = 0;
        }

        else
        {
            // Velocity is not restored here, so a released player starts from rest.
            body.gravityScale = gravityScaleOnStart;
            body.bodyType = RigidbodyType2D.Dynamic;
            body.mass = massOnStart;
            body.angularDamping = angularDragOnStart;
        }
    }

    void CeilingTweaks()
    {
        Debug.DrawRay(usefulMethods.GetCorner(collide, 0.05f, 1), Vector2.up * ceilingCheckDistance, Color.blue);
        // While magnetized to the ceiling with no metal within ceilingCheckDistance above, the
        // player moves up by ceilingIncrement each step until the ray finds metal.
        if(!Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, 1), Vector2.up, ceilingCheckDistance, metalInteraction.metal) && metalInteraction.MagnetizedToCeiling() && magnetized && !IsPhysicallyGrounded())
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + ceilingIncrement);
        }
    }

    void WallTweaks()
    {
        // Pushes the body away from a wall with an impulse of wallNudge when metalInteraction
        // reports leaving a wall on the previous step.
        if (metalInteraction.leftLeftWallLastFrame)
        {
            body.AddForce(Vector2.right * wallNudge, ForceMode2D.Impulse);
            print("Tweaked right at " + Time.time);
        }

        if (metalInteraction.leftRightWallLastFrame)
        {
            body.AddForce(Vector2.left * wallNudge, ForceMode2D.Impulse);
            print("Tweaked left at " + Time.time);
        }

        if (metalInteraction.leftRightWallLastFrame)
        {
            print(metalInteraction.leftRightWallLastFrame);
        }
    }


    //Detection Systems
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Hazard"))
        {
            Die();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // The player is reparented to a moving object so it travels with it. This happens only
        // when magnetized or when transformChildWithoutMagnet allows it.
        if (collision.gameObject.CompareTag("Dynamic Object"))
        {
            if (transformChildWithoutMagnet || magnetized)
            {
                transform.parent = collision.gameObject.transform;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Dynamic Object"))
        {
            // Any exit from a Dynamic Object returns the player to the original holder.
            transform.parent = playerHolder;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Dynamic Object"))
        {
            if (transformChildWithoutMagnet || magnetized)
            {
                transform.parent = collision.gameObject.transform;
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Dynamic Object"))
        {
            if (transformChildWithoutMagnet || magnetized)
            {
                transform.parent = collision.gameObject.transform;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Dynamic Object"))
        {
            transform.parent = playerHolder;
        }
    }

    //Animation Systems
    private void Animations()
    {
        if (magnetized)
        {
            state = MovementState.magnet;
        }

        else
        {
            state = MovementState.not;
        }

        // The animator receives 0 for not and 1 for magnet.
        anim.SetInteger("state", (int)state);
    }

    //Misc Utility Systems
    public bool IsBasicallyGrounded()
    {
        // Has a side effect: any call while grounded refreshes lastTimeOnGround. With coyoteTime
        // 0.1 and ground left at 5.00, a call at 5.08 returns true and one at 5.12 returns false.
        if (IsPhysicallyGrounded())
        {
            lastTimeOnGround = Time.time;
        }
        if (Time.time - lastTimeOnGround < coyoteTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsPhysicallyGrounded()
    {
        // Masks are tried in array order, and the first that any ray hits is stored in
        // typeOfGroundOn. An empty array returns false.
        foreach (LayerMask type in ground)
        {
            // Three rays per mask, cast downward from GetCorner points with horizontal arguments
            // -1, 1 and 0.
            RaycastHit2D hitLeft = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, -1), Vector2.down, groundCheckDistance, type);
            RaycastHit2D hitRight = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, -1), Vector2.down, groundCheckDistance, type);
            RaycastHit2D hitCenter = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, -1), Vector2.down, groundCheckDistance, type);

            if (hitLeft || hitRight || hitCenter)
            {
                typeOfGroundOn = type;
                return true;
            }
        }

        return false;
    }

    public bool IsLengthyGrounded()
    {
        foreach (LayerMask type in ground)
        {
            // Same rays as IsPhysicallyGrounded but scaled by lengthyGroundedMultiplier / 4, so
            // they catch the ground before contact when the multiplier is above 4.
            RaycastHit2D hitLeft = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, type);
            RaycastHit2D hitRight = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, type);
            RaycastHit2D hitCenter = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, type);
            Debug.DrawRay(usefulMethods.GetCorner(collide, 0, -1), Vector2.down * groundCheckDistance * lengthyGroundedMultiplier);

            if (hitLeft || hitRight || hitCenter)
            {
                return true;
            }
        }

        return false;
    }






    public bool GroundDirectlyBelow()
    {
        // The returned value depends only on the ground[1] rays, so true means plain ground rather
        // than metal.
        RaycastHit2D hitLeftNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[1]);
        RaycastHit2D hitCenterNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[1]);
        RaycastHit2D hitRightNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[1]);

        RaycastHit2D hitLeftMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[2]);
        RaycastHit2D hitCenterMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[2]);
        RaycastHit2D hitRightMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, -1), Vector2.down, groundCheckDistance * lengthyGroundedMultiplier / 4, ground[2]);

        bool normalGround = hitLeftNormal || hitCenterNormal || hitRightNormal;
        bool magneticGround = hitLeftMetal || hitCenterMetal || hitRightMetal;

        return normalGround;
    }


    public bool GroundDirectlyAbove()
    {
        // Upward rays three times groundCheckDistance long. The result again depends only on the
        // ground[1] mask.
        RaycastHit2D hitLeftNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, 1), Vector2.up, groundCheckDistance * 3, ground[1]);
        RaycastHit2D hitCenterNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, 1), Vector2.up, groundCheckDistance * 3, ground[1]);
        RaycastHit2D hitRightNormal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, 1), Vector2.up, groundCheckDistance * 3, ground[1]);

        RaycastHit2D hitLeftMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, 1), Vector2.up, groundCheckDistance * 3, ground[3]);
        RaycastHit2D hitCenterMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, 1), Vector2.up, groundCheckDistance * 3, ground[3]);
        RaycastHit2D hitRightMetal = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, 1), Vector2.up, groundCheckDistance * 3, ground[3]);

        bool normalGround = hitLeftNormal || hitCenterNormal || hitRightNormal;
        bool magneticGround = hitLeftMetal || hitCenterMetal || hitRightMetal;

        return normalGround;
    }




    public bool IsCeilinged()
    {
        // Rays start at 0.95 of the collider's top and test only the ground[0] mask.
        RaycastHit2D hitLeft = Physics2D.Raycast(usefulMethods.GetCorner(collide, -1, 0.95f), Vector2.up, groundCheckDistance, ground[0]);
        RaycastHit2D hitRight = Physics2D.Raycast(usefulMethods.GetCorner(collide, 1, 0.95f), Vector2.up, groundCheckDistance, ground[0]);
        RaycastHit2D hitCenter = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0, 0.95f), Vector2.up, groundCheckDistance, ground[0]);
        Debug.DrawRay(usefulMethods.GetCorner(collide, 0.1f, 1), 1.5f * groundCheckDistance * Vector2.up, Color.blue);

        if(hitLeft || hitRight || hitCenter)
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    public void Respawning()
    {
        // Setting respawning stops all Update and FixedUpdate movement work. The fragment effect
        // is parented under levelEndController.
        respawning = true;
        magnetized = false;
        Instantiate(fragmentObject, transform.position, transform.rotation, levelEndController.transform);
        // When one death ends the level for every player, the level fades out and slows down. The
        // camera zooms on this player unless a zoom is already running.
        if (oneDieAllDie)
        {
            fadeObject.GetComponent<FadeControl>().SetExitToThis();
            fadeObject.GetComponent<FadeControl>().FadeOut();
            StartCoroutine(fadeObject.GetComponent<FadeControl>().SlowDown(1));

            if (!FindFirstObjectByType<CameraFollow>().zoom)
            {
                FindFirstObjectByType<CameraFollow>().zoomTarget = transform.position;
                FindFirstObjectByType<CameraFollow>().zoom = true;
            }
        }
    }


    public void DoneRespawning()
    {
        respawning = false;
        respawnAnim.SetBool("respawning", false);
        // The axis is zeroed so movement from before death does not carry into the respawn.
        // Gravity comes back through MagnetismPhysics, since magnetized is false.
        virtualAxisX = 0;
        body.bodyType = RigidbodyType2D.Dynamic;
        body.mass = massOnStart;
        body.angularDamping = angularDragOnStart;
    }

    //Death and Respawn
    public void Die()
    {
        respawnAnim.SetBool("respawning", true);
        // Disabling the collider stops further triggers and collisions. The huge mass matches the
        // magnetized setting.
        collide.enabled = false;
        hasJumped = false;
        body.bodyType = RigidbodyType2D.Dynamic;
        body.mass = 1000000;
        body.angularDamping = 0;
    }

    public void StartRespawnAnimation()
    {
        theAnimatorUsedForRespawningWithTheNewAnimation.SetTrigger("respawn");
    }

    public void Respawn()
    {
        if (enableRespawn)
        {
            // With oneDieAllDie, the position and collider are not reset here.
            if (!oneDieAllDie)
            {
                transform.position = spawnPosition;
                collide.enabled = true;
                body.linearVelocity = Vector2.zero;
            }
            StatisticsManager.levelDeaths++;
            StartRespawnAnimation();
        }
        else
        {
            // Players spawned with enableRespawn off are destroyed instead of respawning.
            Destroy(gameObject);
        }
    }

    void MakeParticles(Vector2 offset, Quaternion direction,List<GameObject> particleSet, bool condition)
    {
        // Any exception, such as a prefab without a ParticleSystem child, is printed, and the
        // remaining particles in the set are skipped.
        try
        {
            if (condition)
            {
                foreach (GameObject particle in particleSet)
                {
                    // Particle prefabs must hold a ParticleSystem inside a child; the prefab root
                    // is destroyed after 3 seconds, even if this player is gone by then.
                    ParticleSystem particleSystem = Instantiate(particle, transform.position + (Vector3)offset, direction, transform.root).GetComponentInChildren<ParticleSystem>();
                    particleSystem.Play();
                    Destroy(particleSystem.transform.parent.gameObject, 3);
                }
            }
        }
        catch(System.Exception printError)
        {
            print(printError.Message);
        }

        
    }

    IEnumerator DestroyInSeconds(GameObject obj, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(obj);
    }
}
