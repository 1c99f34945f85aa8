/*
 * Runs a launched physics object through a set of states (ball, flying, boosted, splat,
 * slide-down, shredded, crab-flung, idle, victory), each with its own animation, sounds and
 * rigidbody settings. Update records velocity, turns gravity back on after a straight-line travel
 * distance and calls UpdateState for per-frame behaviour, while ChangeState does the one-time
 * entry work for a new state. Collision callbacks pick reactions by physics material name:
 * OnCollisionStay adds drag and raises the rest flag, which the ball state turns into CompleteShot
 * and the idle slide onto the surface. Deaths by water (checked in FixedUpdate) or shredding end
 * in DeadHamster, which reports to the game manager and destroys the object, and Awake publishes
 * the newest instance through a static field.
 */
using UnityEngine;

/// <summary>
/// Expects a Rigidbody, an AudioClipPlayer and a SwipeSpinDirection on the same object. Unless a
/// skin supplies the animated transform, it also needs a child named Hamster that carries an
/// Animation.
/// </summary>
public class HamsterTracker : MonoBehaviour 
{
    // state of the object 
    private enum HamsterState
    {
        /// <summary>
        /// Each value's integer is used as an index into m_animNames, so adding or reordering
        /// states needs the same change to that array, where HS_BALL at 0 maps to its first entry.
        /// </summary>
        HS_BALL = 0, 
        HS_FLYING_IDLE, 
        HS_FLYING_BOOST, 
        HS_IDLE, 
        HS_TAIL_STRETCH_END, 
        HS_TAIL_STRETCH_START, 
        HS_SPLAT, 
        HS_SLIDE_DOWN, 
        HS_SHREDDED,
        HS_CRAB_FLUNG,
        HS_VICTORY, 
    };
    /// <summary>
    /// Reported by GetGroundType. OnCollisionStay sets it from the material of the touched
    /// collider, and OnCollisionExit resets it to None only when the recorded ground object is
    /// left.
    /// </summary>
    public enum GroundType
    { 
        None = 0, 
        Grass, 
        Wood, 
        Stone, 
        Metal, 
    };
    /// <summary>
    /// Replaced in Awake by the skin's mesh when a skin is equipped. Before the object is destroyed
    /// it is unparented and moved to m_offWorldPos so it survives that Destroy.
    /// </summary>
    public GameObject m_hamsterMesh; 
    /// <summary>
    /// The four collide-effect prefabs are spawned at the first contact point, facing along the
    /// contact normal, and destroyed after 5 seconds. The stone one is also used for glancing hits
    /// on splat surfaces.
    /// </summary>
    public GameObject m_grassCollideEffectPrefab; 
    public GameObject m_woodCollideEffectPrefab; 
    public GameObject m_stoneCollideEffectPrefab; 
    public GameObject m_metalCollideEffectPrefab; 
    public GameObject m_waterSplashPrefab; 
    public GameObject m_sharkPrefab; 
    public GameObject m_waterGhostPrefab; 
    public GameObject m_waterGhostHintPrefab;
    /// <summary>
    /// Hidden in PlayVictory, and taken from the skin in Awake when one is equipped.
    /// </summary>
    public GameObject[] m_jalapenoObjects; 

    private GameObject m_oldHamster; 

    private GroundType m_groundType = GroundType.None; 
    private GameObject m_groundObject; 
    /// <summary>
    /// Where a detached mesh is parked so it leaves view while this object is destroyed.
    /// </summary>
    private Vector3 m_offWorldPos = new Vector3(2000, 0, 0); 
    /// <summary>
    /// Straight-line distance from m_launchedPos that must be exceeded before Update restores
    /// gravity. With 15 here, the object at 16 units out gets gravity back unless the stop item or
    /// a rocket boost is active.
    /// </summary>
    private float m_linearTravelDist = 0.0f; 
    private Vector3 m_launchedPos = Vector3.zero;
    /// <summary>
    /// The animated transform. Awake sets it from the skin, otherwise ChangeState finds the child
    /// named Hamster on its first call.
    /// </summary>
    private Transform m_hamsterTransform; 
    
    /// <summary>
    /// True while inside the trigger named PuttingZone. CompleteShot reads it to choose between the
    /// green and normal success paths.
    /// </summary>
    private bool m_isInPuttingTrigger = false; 
    /// <summary>
    /// Static, so it is shared by all instances and is set when a shot ends on the green without
    /// the hole being hit.
    /// </summary>
    public static bool m_isPutting = false; 

    // animation names 
    private string[] m_animNames = new string[]{
            "ball",
            "Flying_Idle", 
            "Flying_Idle", 
            "idle",
            "Tail_stretch_end",
            "Tail_stretch_start",
            "Splat",
            "SlideDown",
            "idle", 
            "Flying_Idle", 
            "Victory"
    };

    // singleton instance
    private static HamsterTracker m_instance;

    // internal state 
    private HamsterState m_currentState = HamsterState.HS_BALL;
    /// <summary>
    /// Seconds since the last ChangeState. It drives the idle lerp, the 3 second slide timeout and
    /// the Airtime achievement.
    /// </summary>
    private float m_stateTime = 0.0f;
    private AudioClipPlayer m_audioClipPlayer;
    
    // hamster rotation 
    private Quaternion m_splatRot = Quaternion.identity; 
    /// <summary>
    /// Set on entering splat or shredded. It makes ShredHamster and later splat-surface hits return
    /// early.
    /// </summary>
    private bool m_hasTriggeredSplat = false;

    // members
    private Vector3 m_lastVelocity = Vector3.zero;
    private bool m_isOnGround = false; 
    /// <summary>
    /// Cleared by HaltCompletion. While false, the ball state neither counts filler-sound time nor
    /// completes the shot, and entering flying or crab-flung sets it back to true.
    /// </summary>
    private bool m_canComplete = true; 
    /// <summary>
    /// Accumulated per contact point in OnCollisionStay, so several contacts reach the 0.25 second
    /// roll-sound threshold sooner. Reset on leaving a landing surface.
    /// </summary>
    private float m_groundContactTime = 0.0f; 
    private bool m_playedRollSound = false; 
    /// <summary>
    /// Static flag, true from the flying entry until the next ball-state frame.
    /// </summary>
    public static bool m_isFlying = false; 
    /// <summary>
    /// Raised by OnCollisionStay when speed and spin both fall below 0.3 on near-flat ground. The
    /// ball state then completes the shot, and entering the ball state clears it.
    /// </summary>
    private bool m_isAtRest = false; 
    private bool m_isOnGreen = false; 
    private Vector3 m_groundNormal = Vector3.zero; 
    /// <summary>
    /// Starts the one second countdown in Update. When it runs out, the jalapeno button is
    /// disabled.
    /// </summary>
    private bool m_triggerTimer = false; 

    /// <summary>
    /// Static, so one lookup of the object named sea serves later instances. A destroyed component
    /// compares equal to null in Unity, so after a scene change the sea is looked up again.
    /// </summary>
    private static ModifyVerts m_oceanVerts; 
    /// <summary>
    /// Makes CheckWater act only once per object.
    /// </summary>
    private bool m_waterDeathActivated = false; 

    private bool m_wasCrabFlung = false; 

    /// <summary>
    /// Drag added per second of contact on near-flat ground. With a 0.02 second physics step and
    /// one contact, fairway drag grows by 0.04 each step, about 2 per second, and green drag by
    /// half that.
    /// </summary>
    private float m_fairwayDragRate = 2.0f; 
    private float m_greenDragRate = 1.0f; 

    private bool m_spinAllowedThisCollision = true; 

    /// <summary>
    /// Speed threshold for hit effects and hit sounds. The splat branch tests the current rigidbody
    /// speed, while the general effects test m_lastVelocity.
    /// </summary>
    private float m_minVelocityForHitReactions = 10.0f; 

    /// <summary>
    /// Once set, it stays set, so every later exit measures RollDistance from the first recorded
    /// contact position.
    /// </summary>
    private bool m_setStartRoll = false; 

    /// <summary>
    /// Cleared by a fence hit so Update stops overwriting m_lastVelocity. The flying and crab-flung
    /// entries set it again.
    /// </summary>
    private bool m_recordVelocityDirection = true; 

    public static HamsterTracker GetInstance()
    {
        return m_instance; 
    }

    public void SetAtRest()
    {
        m_isAtRest = true; 
    }
    /// <summary>
    /// Re-arms the one-per-ground-stretch spin permission used in OnCollisionStay and lifts the
    /// swipe-spin block.
    /// </summary>
    public void AllowSpin()
    {
        m_spinAllowedThisCollision = true; 
        m_disableSwipeSpin = false; 
    }
    public Transform GetHamsterTransform()
    {
        return m_hamsterTransform; 
    }
    public bool IsOnGround()
    {
        return m_isOnGround; 
    }
    public GroundType GetGroundType()
    {
        return m_groundType; 
    }
    public bool IsAtRest()
    {
        return m_isAtRest; 
    }
    public bool TrulyAtRest()
    {
        // At rest counts as final only while no jalapeno run is active.
        return m_isAtRest && !JalapenoController.GetInstance().JalapenoEnabled(); 
    }
    public bool WasRicochetShot()
    {
        return m_ricochetShot; 
    }
    public bool WasCrabFlung()
    {
        return m_wasCrabFlung; 
    }
    public Vector3 GetLastVelocity()
    {
        return m_lastVelocity; 
    }

    /// <summary>
    /// Set by a tree hit and read through WasRicochetShot.
    /// </summary>
    private bool m_ricochetShot = false; 

    /// <summary>
    /// Freezes m_lastPos at the current position, because OnCollisionStay stops updating it while
    /// swipe spin is disabled. The idle entry then faces along the path from here.
    /// </summary>
    public void DisableSwipeSpin()
    {
        m_disableSwipeSpin = true; 

        m_lastPos = transform.position; 
    }

    /// <summary>
    /// Tears down the tracked object: detaches attached objects, counts a death, disables the air
    /// buttons, rescues a skin mesh and destroys this object.
    /// </summary>
    public void DestroyHamster()
    {
        if (gameObject != null)
        {
			AttachObject.GetInstance().DetachObjects();
            AchievementManager.GetInstance().AddAchievementProgress("DeathTotal", 1); 
            HUD.GetInstance().ParachuteButtonEnabled(false); 
            HUD.GetInstance().RocketButtonEnabled(false); 
            if (GameManager.m_hasHamsterSkinEquipped)
            {
                // Destroy also removes children, so the skin mesh is unparented and moved
                // off-world first. The parachute is detached in the same step.
                m_hamsterMesh.gameObject.transform.parent = null; 
                m_hamsterMesh.transform.position = m_offWorldPos; 
                Parachute.GetInstance().DetachParachute(); 
            }
            Destroy(gameObject); 
        }
    }
    public void SetFlying()
    {
        ChangeState(HamsterState.HS_FLYING_IDLE);
    }
    /// <summary>
    /// Ignored after a splat or shred. Otherwise it parents this object to the given one before the
    /// shredded entry deactivates it.
    /// </summary>
    public void ShredHamster(GameObject parent)
    {
        if (m_hasTriggeredSplat)
        {
            return; 
        }
        transform.parent = parent.transform; 
        ChangeState(HamsterState.HS_SHREDDED); 
    }
    public void SetLinearTravelDistance(float dist)
    {
        m_linearTravelDist = dist; 
    }
    /// <summary>
    /// Start and end of the idle slide. The idle entry fills them from a surface raycast and
    /// UpdateState blends between them over 0.75 seconds.
    /// </summary>
    private Vector3 m_desiredFwd = Vector3.zero; 
    private Vector3 m_originalFwd = Vector3.zero; 
    private Vector3 m_desiredPos = Vector3.zero; 
    private Vector3 m_originalPos = Vector3.zero; 

    /// <summary>
    /// Reset to 1 second whenever a landing surface is left.
    /// </summary>
    private float m_showJalTimer = 1.0f; 

    private Vector3 m_startRollPos = Vector3.zero; 

    public void HaltCompletion()
    {
        m_canComplete = false; 
    }
    public void AllowCompletion()
    {
        m_canComplete = true; 
    }

    /// <summary>
    /// Publishes this as the instance, so a later tracker's Awake replaces it.
    /// </summary>
    void Awake()
    {
        m_instance = this; 
        if (m_oceanVerts == null)
        {
            GameObject sea = GameObject.Find("sea");
            if (sea != null)
            {
                m_oceanVerts = sea.GetComponent<ModifyVerts>(); 
            }
        }
        // Swaps the default mesh for the equipped skin. The old mesh is moved off-world,
        // unparented and destroyed, and the skin mesh is parented here at zero local offset and
        // rotation. m_hamsterTransform becomes the skin's root transform, so animations play
        // there.
        if (GameManager.m_hasHamsterSkinEquipped)
        {
            m_hamsterMesh.transform.position = m_offWorldPos; 
            m_hamsterMesh.transform.parent = null; 
            Destroy(m_hamsterMesh); 
            HamsterModelObjects s = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>(); 
            m_hamsterMesh = s.hamsterMesh; 
            m_hamsterTransform = s.transform; 
            m_hamsterMesh.transform.parent = gameObject.transform; 
            m_hamsterMesh.transform.localPosition = Vector3.zero;
            m_hamsterMesh.transform.localRotation = Quaternion.Euler(Vector3.zero); 
            m_jalapenoObjects = s.jalapenoObjects; 
        }
    }
    /// <summary>
    /// Records the launch point used by the gravity-distance check and the title-screen camera
    /// check, then enters the flying state.
    /// </summary>
    void Start()
    {
        m_audioClipPlayer = GetComponent<AudioClipPlayer>(); 

        m_launchedPos = transform.position; 

        SetFlying(); 
    }
    void Update()
    {
        // Gravity stays off while the object travels in a straight line. It returns once the
        // distance from launch passes m_linearTravelDist, unless the stop item holds it or a
        // rocket boost is running.
        if (!rigidbody.useGravity && Vector3.Distance(m_launchedPos, transform.position) > m_linearTravelDist && !StopItem.GetInstance().IsStopEnabled() && !RocketItem.GetInstance().IsBoosting())
        {
            rigidbody.useGravity = true; 
        }

        // Above 20 units per second, continuous collision detection keeps the fast body from
        // passing through thin colliders between steps. At lower speed the cheaper discrete mode
        // is used.
        if (rigidbody.velocity.magnitude > 20.0f)
        {
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous; 
        }
        else
        {
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete; 
        }

        if (m_recordVelocityDirection)
        {
            // Speeds of 1 or below are not recorded, so slow rolling keeps the last meaningful
            // travel direction. Only speeds above 5 also steer the initial spin direction.
            if (rigidbody.velocity.magnitude > 1.0f)
            {
                m_lastVelocity = rigidbody.velocity;

                if (rigidbody.velocity.magnitude > 5.0f)
                {
                    // Update the initial spin direction if there was a change in velocity
                    GetComponent<SwipeSpinDirection>().UpdateInitialSpinDir(m_lastVelocity);
                }
            }
        }

        // check state 
        UpdateState();

        // handle jalapeno timer 
        if (m_triggerTimer)
        {
            // Counts down the window opened in OnCollisionExit. If no landing refreshes it within
            // a second, the jalapeno button is turned off.
            m_showJalTimer -= Time.deltaTime; 
            if (m_showJalTimer < 0.0f)
            {
                HUD.GetInstance().JalapenoButtonEnabled(false); 
                m_triggerTimer = false; 
            }
        }
    }

    void FixedUpdate()
    {

        if(m_oceanVerts != null)
        {
            // Water is checked in the physics step, and only when a sea object was found.
            CheckWater(); 
        }


    }
    public void SetToIdle()
    {
        ChangeState(HamsterState.HS_IDLE); 
    }
    public void SetToBall()
    {
        ChangeState(HamsterState.HS_BALL); 
    }
    /// <summary>
    /// Freezes the body and plays RocketGrab once. Entering HS_FLYING_BOOST clears
    /// m_checkForBoostAnim, so the RocketIdle follow-up in UpdateState happens only when this is
    /// called after SetBoosted.
    /// </summary>
    public void WaitToGrabRocket()
    {
        m_checkForBoostAnim = true; 
        m_hamsterTransform.animation.wrapMode = WrapMode.Once; 
        m_hamsterTransform.animation.Play("RocketGrab"); 
        rigidbody.velocity = Vector3.zero; 
        rigidbody.angularVelocity = Vector3.zero; 
        rigidbody.useGravity = false; 
    }
    public void SetBoosted()
    {
        ChangeState(HamsterState.HS_FLYING_BOOST); 
    }
   	/// <summary>
   	/// Clears the rest flag so a later rest can complete the shot, and marks the shot for the crab
   	/// achievements.
   	/// </summary>
   	public void SetToCrabFlung()
    {
        m_isAtRest = false; 
        m_wasCrabFlung = true; 
        ChangeState(HamsterState.HS_CRAB_FLUNG); 
    }
    /// <summary>
    /// Per-frame behaviour of the current state, called from Update after velocity recording.
    /// </summary>
    private void UpdateState()
    {
        m_stateTime += Time.deltaTime; 
        switch (m_currentState)
        {
            case HamsterState.HS_IDLE:
                // Once the hole has been hit, the idle slide no longer moves the object.
                if (HoleController.m_hitHole)
                {
                    return; 
                }
                if (!StopItem.GetInstance().IsStopEnabled())
                {
                    // Lerp and Slerp clamp t to 1. At 0.375 seconds t is 0.5 and the object is
                    // halfway, and after 0.75 seconds it holds at the surface point and facing.
                    float t = m_stateTime / 0.75f; 
                    transform.position = Vector3.Lerp(m_originalPos, m_desiredPos, t); 
                    transform.forward = Vector3.Slerp(m_originalFwd, m_desiredFwd, t); 
                }
                break; 

            case HamsterState.HS_BALL:
                // Filler time only counts while the shot can still complete. Each time it passes
                // the random 3 to 6 second interval a filler sound plays and a new interval is
                // drawn, and hit sounds reset the count.
                if (!JalapenoController.GetInstance().JalapenoEnabled() && m_canComplete)
                {
                    m_timeSinceLastSound += Time.deltaTime; 
                }
                if (m_timeSinceLastSound > m_fillerInterval)
                {
                    m_timeSinceLastSound = 0; 
                    m_fillerInterval = Random.Range(3, 6.0f); 
                    m_audioClipPlayer.PlaySound("Filler_Once");
                }
                m_isFlying = false; 
                // Entering the idle state in CompleteShot leaves HS_BALL, so this completion runs
                // at most once per ball stretch.
                if (m_isAtRest && !JalapenoController.GetInstance().JalapenoEnabled() && m_canComplete)
                {
                    // On the title screen a rested object is not scored: the game returns to
                    // firing and this object is destroyed.
                    if (GameManager.GetInstance().IsTitleScreen())
                    {
                        GameManager.GetInstance().SetToFire(); 
						AttachObject.GetInstance().DetachObjects(); 
						Destroy(gameObject); 
                    }
                    else
                    {
                        if (m_wasCrabFlung)
                        {
                            AchievementManager.GetInstance().AddAchievementProgress("KrabAttacks", 1); 
                            if (m_isOnGreen)
                            {
                                AchievementManager.GetInstance().AddAchievementProgress("KrabToGreen", 1); 
                            }
                        }
                        CompleteShot(); 
                    }
                }
                break; 

            case HamsterState.HS_FLYING_IDLE:
                // Tumbles about the local right axis in proportion to frame time, and records
                // velocity every frame regardless of speed.
                transform.RotateAroundLocal(transform.right, Time.deltaTime * 5.0f);
                m_lastVelocity = rigidbody.velocity; 
                // On the title screen, once the object is more than 30 units from launch, the
                // camera's start static is released exactly once.
                if (GameManager.GetInstance().IsTitleScreen() && !m_delayedActivatedFollowCam && Vector3.Distance(m_launchedPos, transform.position) > 30.0f)
                {
                    m_delayedActivatedFollowCam = true; 
                    DelayedFollowCameraActivate(); 
                }
                break; 

            case HamsterState.HS_SPLAT:
                // The splat clip plays with WrapMode.Once, so it stops playing at its end and the
                // slide begins.
                if (!m_hamsterTransform.animation.IsPlaying(m_animNames[(int)HamsterState.HS_SPLAT]))
                {
                    ChangeState(HamsterState.HS_SLIDE_DOWN); 
                }
                break; 

            case HamsterState.HS_FLYING_BOOST:
                if (m_checkForBoostAnim && !m_hamsterTransform.animation.IsPlaying("RocketGrab") && !m_hamsterTransform.animation.IsPlaying("RocketIdle"))
                {
                    m_hamsterTransform.animation.Play("RocketIdle"); 
                }
                break; 

            case HamsterState.HS_SLIDE_DOWN:
                // The root faces into the wall after the splat, so this ray checks whether wall
                // remains within 1 unit ahead of the mesh.
                Ray r = new Ray(m_hamsterTransform.position, transform.forward); 
                RaycastHit hit = new RaycastHit(); 
                bool rayHit = Physics.Raycast(r, out hit);
                {
                    // The mesh detaches when no wall is within 1 unit or after 3 seconds. Its
                    // offset is folded into the root, physics is restored and the body is pushed
                    // off along the hit normal, which is zero when nothing was hit.
                    if (!rayHit || hit.distance > 1.0f || m_stateTime > 3.0f)
                    {
                        transform.position += m_hamsterTransform.localPosition; 
                        m_hamsterTransform.localPosition = Vector3.zero; 
                        rigidbody.useGravity = true; 
                        rigidbody.isKinematic = false; 
                        rigidbody.AddForce(hit.normal * 20.0f, ForceMode.Impulse);
                        rigidbody.AddTorque(new Vector3(-100.0f, 0.0f, 0.0f), ForceMode.Impulse);
                        FollowCamera.GetInstance().SetTarget(gameObject, false); 
                        m_audioClipPlayer.PlaySound("WallDetach_Once");
                        ChangeState(HamsterState.HS_BALL); 
                    }
                    else
                    {
                        // Moves the mesh down at a steady 15% of gravity's magnitude, about 1.47
                        // units per second when gravity is -9.81.
                        m_hamsterTransform.position += Physics.gravity * Time.deltaTime * 0.15f; 
                    }
                }
                break; 

            case HamsterState.HS_SHREDDED:
            case HamsterState.HS_VICTORY:
                break; 

            case HamsterState.HS_CRAB_FLUNG:
                // Same tumbling and velocity recording as flying idle.
                transform.RotateAroundLocal(transform.right, Time.deltaTime * 5.0f);
                m_lastVelocity = rigidbody.velocity; 
                break; 
        }
    }
    /// <summary>
    /// Changes state and does the new state's one-time entry work. Calls for the current state
    /// re-run that entry, so callers check first where that matters.
    /// </summary>
    private void ChangeState(HamsterState newState)
    {
        // Victory is terminal: once entered, every later change is ignored.
        if (m_currentState == HamsterState.HS_VICTORY)
        {
            return; 
        }

        if (m_currentState == HamsterState.HS_FLYING_IDLE && newState != HamsterState.HS_FLYING_IDLE)
        {
            // Adds the seconds just spent flying to Airtime. Leaving flight after 2.5 seconds adds
            // 2.5.
            AchievementManager.GetInstance().AddAchievementProgress("Airtime", m_stateTime); 
        }
        m_currentState = newState; 
        m_stateTime = 0.0f; 

        if(m_hamsterTransform == null)
        {
            // Looked up lazily because Start calls SetFlying, and thus this method, before
            // anything else sets the field when no skin is equipped.
            m_hamsterTransform = transform.FindChild("Hamster"); 
        }
        // player anims and sounds 
        switch (m_currentState)
        {
            case HamsterState.HS_IDLE:
                // The body becomes kinematic so the scripted slide in UpdateState can move it
                // without physics interfering.
                rigidbody.isKinematic = true;
                if (!StopItem.GetInstance().IsStopEnabled())
                {
                    m_audioClipPlayer.PlaySound("Uncurl_Once");
                    m_hamsterTransform.animation.wrapMode = WrapMode.ClampForever;
                    m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.75f);
                    // find goal surface using raytrace 
                    Vector3 rayPos = transform.position;
                    // The ray starts one unit against gravity and points along gravity. Only layer
                    // 8 counts, since 1 << 8 selects that layer alone.
                    rayPos += -Physics.gravity.normalized;
                    Ray r = new Ray(rayPos, transform.position - rayPos);
                    RaycastHit hit = new RaycastHit();
                    int layerMask = 1 << 8;
                    if (Physics.Raycast(r, out hit, Mathf.Infinity, layerMask))
                    {
                        if (m_disableSwipeSpin)
                        {
                            // With swipe spin disabled, the height difference is removed so the
                            // resting facing stays level.
                            m_lastPos.y = transform.position.y; 
                        }
                        Vector3 dir = transform.position - m_lastPos; 
                        // The final facing follows the travel direction since m_lastPos, with the
                        // surface normal as up. The start facing points into the surface, and the
                        // position moves to the hit point.
                        Quaternion q = Quaternion.LookRotation(dir, hit.normal); 
                        m_desiredFwd = q * Vector3.forward; 
                        m_originalFwd = -hit.normal;
                        m_desiredPos = hit.point;
                        m_originalPos = transform.position;
                    }
                }
                break;

            // flying idle 
            case HamsterState.HS_FLYING_IDLE:
				// A new flight can complete again and records velocity. The follow camera's second
				// argument is true only on the title screen.
				m_canComplete = true; 
                m_isFlying = true; 
                m_recordVelocityDirection = true; 
                if (GameManager.GetInstance().IsTitleScreen())
                {
                    GameManager.GetInstance().EnableFollowCam(gameObject, true); 
                }
                else
                {
                    GameManager.GetInstance().EnableFollowCam(gameObject, false);
                }
                m_hamsterTransform.animation.wrapMode = WrapMode.ClampForever;
                m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.5f);
                m_audioClipPlayer.PlaySound("FlyingSqueak_Once");
                m_audioClipPlayer.PlaySound("Flying_Loop");
                // Air buttons are offered only outside the title screen, and only when items are
                // in stock. The rocket also needs a present RocketItem that can boost, and the
                // glue button needs air activation allowed and the stop item not already running.
                if (GameManager.GetInstance().GetNumParachutes() > 0 && !GameManager.GetInstance().IsTitleScreen())
                {
                    HUD.GetInstance().ParachuteButtonEnabled(true); 
                }
                if (GameManager.GetInstance().GetNumRockets() > 0 
                    && !GameManager.GetInstance().IsTitleScreen() 
                    && RocketItem.GetInstance() != null 
                    && RocketItem.GetInstance().CanBoost())
                {
                    HUD.GetInstance().RocketButtonEnabled(true); 
                }
                if (StopItem.GetInstance().m_canAirActivate && !StopItem.GetInstance().IsStopEnabled() && GameManager.GetInstance().GetNumGlues() > 0)
                {
                    HUD.GetInstance().GlueButtonEnabled(true); 
                }
                break;

            case HamsterState.HS_FLYING_BOOST:
                m_checkForBoostAnim = false; 
                m_audioClipPlayer.PlaySound("FlyingSqueak_Once"); 
                break; 

            case HamsterState.HS_BALL:
                // Landing turns off air-only buttons, stops flight sounds and draws a new filler
                // interval. It also clears the rest and green flags, which OnCollisionStay raises
                // again while contact lasts.
                HUD.GetInstance().ParachuteButtonEnabled(false); 
                HUD.GetInstance().RocketButtonEnabled(false); 
                m_fillerInterval = Random.Range(3, 6.0f); 
                m_hamsterTransform.animation.wrapMode = WrapMode.ClampForever;
                m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.5f);
                m_audioClipPlayer.StopSound("FlyingSqueak_Once");
                m_audioClipPlayer.StopSound("Flying_Loop");
                m_isAtRest = false; 
                m_isOnGreen = false; 
                AttachObject.GetInstance().DetachTrail();
                rigidbody.useGravity = true;
                break;

            // show smashed hamster, wait for a bit, then go to the next state 
            case HamsterState.HS_SPLAT:
                // Faces the wall and freezes the body so the splat clip plays in place.
                // UpdateState moves on to the slide when the clip ends.
                m_hasTriggeredSplat = true;
                transform.rotation = m_splatRot;
                FollowCamera.GetInstance().ShowHamsterSplat();
                rigidbody.velocity = Vector3.zero;
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;
                m_hamsterTransform.animation.wrapMode = WrapMode.Once;
                m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.5f);
                m_audioClipPlayer.StopSound("FlyingSqueak_Once");
                m_audioClipPlayer.StopSound("Flying_Loop");
                break;

            case HamsterState.HS_SLIDE_DOWN:
                // Counted when the slide starts, once per splat.
                AchievementManager.GetInstance().AddAchievementProgress("DeathBySplat", 1); 
                m_audioClipPlayer.PlaySound("SplatSlide_Once");
                m_hamsterTransform.animation.wrapMode = WrapMode.ClampForever;
                m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.5f);
                break;

            case HamsterState.HS_SHREDDED:
                m_hasTriggeredSplat = true;
                // Hides the object at once, and the failure report follows 3 seconds later through
                // DeadHamster.
                gameObject.SetActive(false); 
                m_audioClipPlayer.StopSound("FlyingSqueak_Once");
                m_audioClipPlayer.StopSound("Flying_Loop");
                Invoke("DeadHamster", 3.0f);
                break;
                
            case HamsterState.HS_CRAB_FLUNG:
				// A crab fling counts as a fresh flight for completion and velocity recording.
				m_canComplete = true; 
                m_recordVelocityDirection = true; 
                m_hamsterTransform.animation.wrapMode = WrapMode.ClampForever;
                m_hamsterTransform.animation.CrossFade(m_animNames[(int)newState], 0.5f);
                m_audioClipPlayer.PlaySound("Flying_Loop");
                break; 

            case HamsterState.HS_VICTORY:
                break; 
        }
    }

    /// <summary>
    /// Ends the hole: resets rotation, hides the jalapeno objects, picks a celebration clip from
    /// the score ratio, locks the state in victory and moves the camera to its end position.
    /// </summary>
    public void PlayVictory()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero); 
        m_hamsterTransform.animation.Stop();
        foreach(GameObject go in m_jalapenoObjects)
        {
            go.SetActive(false); 
        }
        // The par comes back as a string and is parsed, so a non-numeric value throws here. With
        // par 4, a score of 3 gives 0.75 (Victory), 4 gives 1 (Par) and 5 gives 1.25 (Boggie),
        // unless over triple bogey, when no clip plays.
        float ratio = GameManager.GetInstance().GetCurrentScore() / float.Parse(StatManager.GetInstance().GetHoleParExpected(Application.loadedLevelName)); 
        if (ratio < 1.0f) 
        {
            m_hamsterTransform.animation.Play("Victory"); 
        }
        else if (ratio == 1.0f)
        {
            m_hamsterTransform.animation.Play("Par"); 
        }
        else if (!GameManager.GetInstance().IsOverTripleBogey())
        {
            m_hamsterTransform.animation.Play("Boggie"); 
        }
        // Entering victory afterwards blocks all later ChangeState calls, so later collisions
        // cannot replace the celebration.
        ChangeState(HamsterState.HS_VICTORY); 
        // Switches to the follow camera only when it is not already the current camera.
        if (GameManager.GetInstance().GetCurrentCamera() != FollowCamera.GetInstance().camera)
        {
            GameManager.GetInstance().EnableFollowCam(gameObject, false); 
        }
        FollowCamera.GetInstance().MoveCamToEndPos(); 

    }

    private void DelayedFollowCameraActivate()
    {
        FollowCamera.GetInstance().RemoveStartStatic(); 
    }
    private bool m_delayedActivatedFollowCam = false; 

	private bool m_checkForBoostAnim = false; 

    /// <summary>
    /// A wind zone pushes along its own forward axis on every physics step. On the ground the push
    /// drops to 5%, so a force of 100 becomes 5.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        switch (col.name)
        {
            case "WindZone": 
                float windForce = col.GetComponent<WindForce>().m_force; 
                if (m_isOnGround)
                {
                    windForce *= 0.05f; 
                }
                rigidbody.AddForce(col.transform.forward * windForce); 
                break; 
        }
        // The flag stays set until OnTriggerExit sees the same zone name.
        if (col.name == "PuttingZone")
        {
            m_isInPuttingTrigger = true; 
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.name == "PuttingZone")
        {
            m_isInPuttingTrigger = false; 
        }
    }

    /// <summary>
    /// When set, touching the cannon means the object came back to the launcher, and the shot is
    /// reset rather than played on.
    /// </summary>
    private bool m_hamsterBouncedBack = false; 
    public void SetHamsterBouncedBack()
    {
        m_hamsterBouncedBack = true; 
    }

    void OnCollisionEnter(Collision colInfo)
    {
		    // Any contact ends the chance to open the parachute.
		    HUD.GetInstance().ParachuteButtonEnabled(false); 
        if (m_hamsterBouncedBack && colInfo.gameObject.tag == "Cannon")
        {
                // Reloads the cannon and rescues a skin mesh before destruction. The camera either
                // cuts behind the cannon once, consuming the cut flag, or returns straight to
                // aiming.
                GameManager.GetInstance().GetCannon().PlayLoadingAnim(); 
			          AttachObject.GetInstance().DetachObjects(); ; 
			          if (GameManager.m_hasHamsterSkinEquipped)
			          {
			              m_hamsterMesh.gameObject.transform.parent = null; 
			              m_hamsterMesh.transform.position = m_offWorldPos; 
			          }
                if (Armordillo.Instance != null && Armordillo.Instance.CamCutEnabled)
                {
                    EventCamera.GetInstance().RotateBehindCannon(true); 
                    Armordillo.Instance.CamCutEnabled = false; 
                }
                else
                {
                    FollowCamera.GetInstance().SetStopFollowing(false); 
                    GameManager.GetInstance().InstantSwitchToAimCam(); 
                    GameManager.GetInstance().SetToFire(); 
                }
			          // Destroy takes effect at the end of the frame, so the material handling
			          // below still runs for this contact.
			          Destroy(gameObject); 
        }
        if(colInfo.gameObject.tag == "MovingPlatform")
        {
            transform.parent = colInfo.transform; 
        }
        // Collider.material returns an instanced copy whose name ends in (Instance), which is why
        // every case carries that suffix.
        switch (colInfo.gameObject.collider.material.name)
        {
            case "Fairway (Instance)":
            case "Green (Instance)":
            case "Whale (Instance)":
            case "Wood (Instance)":
                // Landing on these surfaces offers the jalapeno only when one is in stock and no
                // run is active.
                if (!JalapenoController.GetInstance().JalapenoEnabled())
                {
                    if (GameManager.GetInstance().GetNumJalapenos() > 0)
                    {
                        HUD.GetInstance().JalapenoButtonEnabled(true);
                    }
                }
                if (m_currentState != HamsterState.HS_BALL)
                {
                    ChangeState(HamsterState.HS_BALL); 
                }
                break; 
            case "Tree (Instance)":
                AchievementManager.GetInstance().AddAchievementProgress("TreeHit", 1); 
                m_ricochetShot = true; 
                if (m_currentState != HamsterState.HS_BALL)
                {
                    ChangeState(HamsterState.HS_BALL); 
                }
                break; 
            case "Fence (Instance)":
                // Velocity recording stops, so m_lastVelocity keeps the value from before the
                // fence hit.
                m_recordVelocityDirection = false; 
                if (m_currentState != HamsterState.HS_BALL)
                {
                    ChangeState(HamsterState.HS_BALL); 
                }
                break; 
            case "Splat (Instance)":
                // Returning here also skips the general hit effects below, so a second
                // splat-surface touch has no reaction.
                if (m_hasTriggeredSplat)
                {
                    return; 
                }
                ContactPoint contact = colInfo.contacts[0];
                Quaternion contactQuat = Quaternion.LookRotation(contact.normal);
                // The dot uses the velocity recorded in earlier frames rather than the body's
                // current velocity. While boosting, the facing direction is used instead.
                float dot = Mathf.Abs(Vector3.Dot(m_lastVelocity.normalized, contact.normal)); 
                if(RocketItem.GetInstance().IsBoosting())
                {
                    dot = Mathf.Abs(Vector3.Dot(transform.forward, contact.normal)); 
                }
                // A dot above 0.8 means the approach was within about 37 degrees of head-on, which
                // gives a splat. Shallower hits bounce as a ball, with a stone effect when still
                // fast.
                if (dot > 0.8f)
                {
                    m_audioClipPlayer.PlaySound("SplatHit_Once");
                    m_splatRot = Quaternion.LookRotation(-contact.normal);
                    ChangeState(HamsterState.HS_SPLAT);
                }
                else
                {
                    if (m_currentState != HamsterState.HS_BALL)
                    {
                        ChangeState(HamsterState.HS_BALL); 
                    }
                    // attach particle 
                    if (rigidbody.velocity.magnitude > m_minVelocityForHitReactions)
                    {
                        GameObject metalHit = Instantiate(m_stoneCollideEffectPrefab, contact.point, contactQuat) as GameObject;
                        Destroy(metalHit, 5.0f);
                    
                        // play sound 
                        m_audioClipPlayer.PlaySound("WallHit_Once");
                        m_timeSinceLastSound = 0.0f; 
                    }
                }
                break; 
           
            default:
                if (m_currentState != HamsterState.HS_BALL)
                {
                    ChangeState(HamsterState.HS_BALL); 
                }
                break; 
        }
        // General impact reactions use the recorded speed. At 12 on fairway a grass effect and
        // sound play, at 8 nothing does, and each hit resets the filler-sound count.
        if (m_lastVelocity.magnitude > m_minVelocityForHitReactions)
        {
            // Like the splat branch, this reads the first contact point and assumes the collision
            // reports at least one.
            ContactPoint contact = colInfo.contacts[0];
            Quaternion contactQuat = Quaternion.LookRotation(contact.normal);
            switch (colInfo.gameObject.collider.material.name)
            {
                case "Fairway (Instance)":
                case "Green (Instance)":
                    GameObject grassHit = Instantiate(m_grassCollideEffectPrefab, contact.point, contactQuat) as GameObject;
                    Destroy(grassHit, 5.0f);
                    m_audioClipPlayer.PlaySound("GrassHit_Once");
                    m_timeSinceLastSound = 0.0f; 
                    break; 
                case "Whale (Instance)":
                case "Metal (Instance)":
                    GameObject metalHit = Instantiate(m_metalCollideEffectPrefab, contact.point, contactQuat) as GameObject;
                    Destroy(metalHit, 5.0f);
                    m_audioClipPlayer.PlaySound("MetalHit_Once");
                    m_timeSinceLastSound = 0.0f; 
                    break; 
                case "Rock (Instance)":
                case "RockBouncy (Instance)":
                case "PlayableTitle (Instance)":
                    GameObject stoneHit = Instantiate(m_stoneCollideEffectPrefab, contact.point, contactQuat) as GameObject;
                    Destroy(stoneHit, 5.0f);
                    m_audioClipPlayer.PlaySound("GroundHit_Once");
                    m_timeSinceLastSound = 0.0f; 
                    break; 
                case "Fence (Instance)":
                case "Wood (Instance)":
                    GameObject woodHit = Instantiate(m_woodCollideEffectPrefab, contact.point, contactQuat) as GameObject;
                    Destroy(woodHit, 5.0f);
                    m_audioClipPlayer.PlaySound("WoodHit_Once");
                    m_timeSinceLastSound = 0.0f; 
                    break; 
            }
        }
    }
    private bool m_disableSwipeSpin = false; 
    private Vector3 m_lastPos = Vector3.zero; 

    private float m_timeSinceLastSound = 0.0f; 

    private float m_fillerInterval = 0.0f;

    /// <summary>
    /// Runs once per contact point, so the accumulators here grow faster with several contacts.
    /// </summary>
    void OnCollisionStay(Collision colInfo)
    {
        if (colInfo.contacts.Length > 0)
        {
            for (int i = 0; i < colInfo.contacts.Length; ++i)
            {
                ContactPoint contact = colInfo.contacts[i];
                // this is to determine direction. Because it's weird at times when the hamster flies back into the cannon 
                if (!m_disableSwipeSpin)
                {
                    // m_lastPos only moves after 0.1 units of travel, which leaves a short
                    // trailing direction for the idle facing. It stays frozen while swipe spin is
                    // disabled.
                    float dist = Vector3.Distance(transform.position, m_lastPos); 
                    if (dist > 0.1f)
                    {
                        m_lastPos = transform.position; 
                    }

                }
                switch (contact.otherCollider.collider.material.name)
                {
                    case "Whale (Instance)":
                    case "Green (Instance)":
                        // Whale surfaces also count as the green here.
                        m_isOnGreen = true; 
                        m_isOnGround = true; 
                        m_groundNormal = contact.normal; 
                        m_groundContactTime += Time.deltaTime; 
                        // Near-flat means the normal is within about 18 degrees of straight up,
                        // since the dot with gravity's direction is below -0.95.
                        bool nearDown = Vector3.Dot(contact.normal, Physics.gravity.normalized) < -0.95f; 
                        if (nearDown && !JalapenoController.GetInstance().JalapenoEnabled())
                        {
                            // Drag keeps growing on flat green so the object slows to a stop. On
                            // slopes or during a jalapeno run it is zeroed so the roll continues.
                            rigidbody.drag += m_greenDragRate * Time.deltaTime; 
                            rigidbody.angularDrag += m_greenDragRate * Time.deltaTime; 
                        }
                        else
                        {
                            rigidbody.drag = 0.0f; 
                            rigidbody.angularDrag = 0.0f; 
                        }
                        if (nearDown)
                        {
                            // Rest needs both linear and angular speed under 0.3, and only counts
                            // on near-flat ground.
                            if (rigidbody.velocity.magnitude < 0.3f)
                            {
                                if (rigidbody.angularVelocity.magnitude < 0.3f)
                                {
                                    m_isAtRest = true; 
                                }
                            }
                        }
                        // Records where the first roll began, and OnCollisionExit measures from
                        // there.
                        if (!m_setStartRoll)
                        {
                            m_setStartRoll = true; 
                            m_startRollPos = transform.position; 
                        }
                        break; 
                    case "Fairway (Instance)":
                    case "Wood (Instance)":
                        m_isOnGround = true; 
                        m_groundNormal = contact.normal; 
                        m_groundContactTime += Time.deltaTime; 
                        bool nearDownF = Vector3.Dot(contact.normal, Physics.gravity.normalized) < -0.95f; 

                        // Same handling as the green but at the fairway drag rate, with rigidbody
                        // presence checked first.
                        if (nearDownF && !JalapenoController.GetInstance().JalapenoEnabled() && rigidbody != null)
                        {

                            rigidbody.drag += m_fairwayDragRate * Time.deltaTime; 
                            rigidbody.angularDrag += m_fairwayDragRate * Time.deltaTime; 
                        }
                        else if (rigidbody != null)
                        {
                            rigidbody.drag = 0.0f; 
                            rigidbody.angularDrag = 0.0f; 
                        }
                        if (nearDownF && rigidbody != null)
                        {
                            if (rigidbody.velocity.magnitude < 0.3f)
                            {
                                if (rigidbody.angularVelocity.magnitude < 0.3f)
                                {
                                    m_isAtRest = true; 
                                }
                            }
                        }
                        if (!m_setStartRoll)
                        {
                            m_setStartRoll = true; 
                            m_startRollPos = transform.position; 
                        }
                        break; 
                    case "PlayableTitle (Instance)":
                        // Counts as ground for spin and the normal, but adds no drag and never
                        // raises the rest flag.
                        m_isOnGround = true; 
                        m_groundNormal = contact.normal; 
                        break; 
                }
                // Maps the surface to a ground type and remembers the touched object. Other
                // materials leave the previous values in place.
                switch (contact.otherCollider.collider.material.name)
                {
                    case "Whale (Instance)":
                        m_groundObject = contact.otherCollider.gameObject; 
                        m_groundType = GroundType.Metal; 
                        break; 
                    case "Green (Instance)":
                    case "Fairway (Instance)":
                        m_groundObject = contact.otherCollider.gameObject; 
                        m_groundType = GroundType.Grass; 
                        break; 
                    case "Wood (Instance)":
                        m_groundObject = contact.otherCollider.gameObject; 
                        m_groundType = GroundType.Wood; 
                        break; 
                    case "PlayableTitle (Instance)":
                        m_groundObject = contact.otherCollider.gameObject; 
                        m_groundType = GroundType.Stone; 
                        break; 
                }
                // Spin modification is allowed once per ground stretch and never while idle.
                // OnCollisionExit from a landing surface or AllowSpin re-arms it.
                if (m_spinAllowedThisCollision && m_isOnGround && m_currentState != HamsterState.HS_IDLE)
                {
                    m_spinAllowedThisCollision = false; 
                    if (!m_disableSwipeSpin)
                    {
                        GetComponent<SwipeSpinDirection>().AllowSpinMod(true); 
                    }
                }
                // One roll sound per ground stretch, after 0.25 seconds of accumulated contact.
                if (!m_playedRollSound && m_groundContactTime > 0.25f)
                {
                    m_playedRollSound = true; 
                    switch (contact.otherCollider.collider.material.name)
                    {
                        case "Green (Instance)":
                        case "Fairway (Instance)":
                            m_audioClipPlayer.PlaySound("GrassRoll_Once");
                            break;
                        case "Wood (Instance)":
                            m_audioClipPlayer.PlaySound("WoodRoll_Once");
                            break; 
                    }
                }
            }
        }
    }
    void OnCollisionExit(Collision colInfo)
    {
        // Only leaving the recorded ground object clears the ground state, so touching a second
        // surface briefly does not cancel it.
        if (m_groundObject == colInfo.gameObject)
        {
            m_groundObject = null; 
            m_isOnGround = false; 
            m_groundType = GroundType.None; 
        }
        if(colInfo.gameObject.tag == "MovingPlatform")
        {
            transform.parent = null; 
        }
        // Leaving a landing surface credits the roll distance and re-arms spin. It also opens the
        // one-second jalapeno window and resets drag, contact time and the roll sound for the next
        // landing.
        switch (colInfo.gameObject.collider.material.name)
        {
            case "Whale (Instance)":
            case "Green (Instance)":
            case "Fairway (Instance)":
            case "Wood (Instance)":
                // add distance rolled to achievement 
                if (m_setStartRoll)
                {
                    float dist = Vector3.Distance(m_startRollPos, transform.position); 
                    AchievementManager.GetInstance().AddAchievementProgress("RollDistance", dist); 
                }
                m_spinAllowedThisCollision = true; 
                GetComponent<SwipeSpinDirection>().AllowSpinMod(false); 
                m_showJalTimer = 1.0f; 
                m_triggerTimer = true; 
                rigidbody.drag = 0.0f; 
                rigidbody.angularDrag = 0.0f; 
                m_groundContactTime = 0.0f; 
                m_playedRollSound = false; 
                break; 
        }
    }

    /// <summary>
    /// Final step of a death. It saves the last position, reports failure or resets the
    /// title-screen flow, removes any parachute wind object and destroys the object.
    /// </summary>
    public void DeadHamster()
    {
        GameManager.m_lastHamsterPos = transform.position; 
        // call to game manager for state change 
        if (!GameManager.GetInstance().IsTitleScreen())
        {
            GameManager.GetInstance().ShotFailure();
        }
        else
        {
            if (Timer.GetInstance() != null)
            {
                Timer.GetInstance().ActivateEventZones(); 
            }
            // Outside the tutorial, and again while the timer has not run out, the aim camera
            // switch and flag wait are requested, so both can run in the same call.
            if (!GameManager.GetInstance().IsInTutorial())
            {
                GameManager.GetInstance().DelaySwitchToAimCam(); 
                TSFlagController.GetInstance().SetWaiting(); 
            }
            if (Timer.GetInstance() != null && !Timer.GetInstance().TimesUp())
            {
                GameManager.GetInstance().DelaySwitchToAimCam(); 
                TSFlagController.GetInstance().SetWaiting(); 
            }
        }
        GameObject po = GameObject.Find("ParachuteWind(Clone)"); 
        if (po != null)
        {
            Destroy(po); 
        }
        DestroyHamster(); 
    }

    /// <summary>
    /// Spawns a ghost at the current position and hands it to the caller, which owns its lifetime.
    /// </summary>
    public GameObject DeadHamsterGhost()
    {
        GameObject ghost = Instantiate(m_waterGhostPrefab, transform.position, Quaternion.identity) as GameObject; 
        return ghost; 
    }

    /// <summary>
    /// The body becomes kinematic and the idle entry plans the slide before the result is reported.
    /// </summary>
    private void CompleteShot()
    {
        rigidbody.isKinematic = true; 
        ChangeState(HamsterState.HS_IDLE);
        if (m_isInPuttingTrigger)
        {
            // Inside the putting zone, success on the green is reported only if the hole was not
            // hit. Outside it, the position and ground normal are reported.
            if (!HoleController.m_hitHole)
            {
                GameManager.GetInstance().ShotSuccessfulOnGreen(transform); 
                m_isPutting = true; 
            }
        }
        else
        {
            GameManager.GetInstance().ShotSuccessful(transform.position, m_groundNormal);
        }
    }

    private void CheckWater()
    {
        if(m_waterDeathActivated)
        {
            return; 
        }

        // Death starts when the sampled water height at this x and z is above the object's y.
        if(m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z) > transform.position.y)
        {
            m_waterDeathActivated = true; 
            HUD.GetInstance().ParachuteButtonEnabled(false); 
            HUD.GetInstance().RocketButtonEnabled(false); 
            GameObject po = GameObject.Find("ParachuteWind(Clone)"); 
            if (po != null)
            {
                Destroy(po); 
            }
            GameObject splash = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject; 
            Destroy(splash, 3.0f); 

            // The camera target sits at the top of the waves (sea height plus amplitude), 20 units
            // toward the current camera. The shark branch replaces it with its own position.
            Vector3 camOutPos = transform.position; 
            camOutPos.y = m_oceanVerts.transform.position.y + m_oceanVerts.m_amplitude; 
            Vector3 dirToCam = BaseScreenTransition.GetInstance().GetCurrentCamera().transform.position - camOutPos; 
            dirToCam.Normalize(); 
            Vector3 camPos = camOutPos + dirToCam * 20.0f; 

			      GameManager.GetInstance().TimerEnabled(false); 
            GameObject waterDeath = null;
            if (GameManager.GetInstance().IsViolenceEnabled())
            {
                // The shark faces along the camera's right axis. Only the ghost branch schedules
                // DeadHamster here.
                Quaternion q = Quaternion.LookRotation(GameManager.GetInstance().GetCurrentCamera().transform.right); 
                waterDeath = Instantiate(m_sharkPrefab, transform.position, q) as GameObject; 
                camPos = waterDeath.GetComponent<HamsterSharkDeath>().GetCameraPosition();
                AchievementManager.GetInstance().AddAchievementProgress("DeathByShark", 1); 
            }
            else
            {
                // recalculate ghost pos
                Vector3 ghostPos = transform.position; 
                ghostPos.y = m_oceanVerts.transform.position.y + m_oceanVerts.m_amplitude; 
                if (PlayerPrefsX.GetBool("GorePurchased", false) == true)
                {
                    waterDeath = Instantiate(m_waterGhostPrefab, ghostPos, transform.rotation) as GameObject; 
                }
                else
                {
                    // Random.Range with integers excludes 5, so a hint ghost appears with a 1 in 5
                    // chance. It is forced once the count of plain ghosts exceeds 5, which resets
                    // the count, so at a count of 6 the hint always shows.
                    if (Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
                    {
                        PlayerPrefs.SetInt("TimesShownNormalGhost", 0); 
                        waterDeath = Instantiate(m_waterGhostHintPrefab, ghostPos, transform.rotation) as GameObject; 
                    }
                    else
                    {
                        int timesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0); 
                        PlayerPrefs.SetInt("TimesShownNormalGhost", timesShown + 1); 
                        waterDeath = Instantiate(m_waterGhostPrefab, ghostPos, transform.rotation) as GameObject; 
                    }
                }
                Invoke("DeadHamster", 2.0f); 
            }
            if (JalapenoController.GetInstance() != null && JalapenoController.GetInstance().JalapenoEnabled())
            {
                JalapenoController.GetInstance().AddJalapenoRunDistance(); 
            }
            // The object is deactivated below, so this adds the airtime that ChangeState would
            // otherwise have credited.
            if (m_currentState == HamsterState.HS_FLYING_IDLE)
            {
                AchievementManager.GetInstance().AddAchievementProgress("Airtime", m_stateTime); 
            }
			      AttachObject.GetInstance().DetachTrail();
            gameObject.SetActive(false); 
            FollowCamera.GetInstance().SetToSharkDeath(camPos, waterDeath, true); 
        }
    }

    /// <summary>
    /// Moves the origin used by the gravity-distance check and the title-screen 30 unit camera
    /// check.
    /// </summary>
    public void SetLaunchedPos(Vector3 pos)
    {
        m_launchedPos = pos; 
    }
}
