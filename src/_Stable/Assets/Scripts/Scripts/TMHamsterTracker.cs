/*
 * Runs one launched hamster from the moment it leaves the cannon until it is destroyed, and
 * reports each outcome to the TargetMinigameManager singleton. Update first holds gravity off for
 * a straight run, then drives the per-state behaviour through UpdateState, while ChangeState plays
 * the one-off animation, sound and physics setup for each new state. OnCollisionEnter and
 * OnTriggerEnter pick the outcome from the struck object's name and its physic material: score,
 * splat and stick to a target, curl into a ball, or die on spikes or water. Timers that Update
 * counts down gate scoring and the one-time signal that the cannon may fire again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TMHamsterTracker : MonoBehaviour
{

    public GameObject m_whackParticle;
    public GameObject m_spikeWhackParticle;
    public GameObject m_bloodSplatParticle;
    /// <summary>
    /// Score popup textures, one per target ring, passed to NotifyScoreIncrement together with the
    /// contact normal when that ring is hit.
    /// </summary>
    public Texture m_10pt;
    public Texture m_20pt;
    public Texture m_30pt;
    public Texture m_40pt;
    public Texture m_50pt;
    public Texture m_60pt;
    public Texture m_70pt;
    public Texture m_80pt;
    public Texture m_90pt;

    // NOTE: Linear travel distance is the distance the hamster has to
    // travel before it can "fall" due to gravity, making sure our arcing stays good
    public float m_slideSpeed = 0.15f;
    private float m_linearTravelDist = 0.0f;
    /// <summary>
    /// Recorded in Start as the spawn point; Update measures travelled distance from here to decide
    /// when gravity turns on.
    /// </summary>
    private Vector3 m_launchedPos = Vector3.zero;
    private Transform m_hamsterTransform;
    /// <summary>
    /// Scoring is allowed only while this is below zero. It starts at 0 and 0 is not below zero, so
    /// at least one Update must pass after spawn before a ring can score; each score sets it back
    /// to 2 seconds.
    /// </summary>
    private float m_scoreIncrementTimer = 0.0f;
    /// <summary>
    /// Once true, OnCollisionEnter ignores every later collision, because its whole body sits
    /// inside a check on this flag.
    /// </summary>
    private bool m_hitTarget = false;
    private HamsterState m_currentState;
    private AudioClipPlayer m_audioClipPlayer;
    private float m_velcroStickTimer = 2.0f;
    /// <summary>
    /// Counts down in Update; after about one second of flight the flying state tells the manager,
    /// once, that the cannon may fire again.
    /// </summary>
    private float m_canFireTimer = 1.0f;
    /// <summary>
    /// Set on entering the splat state so later splat-material contacts only re-parent the hamster
    /// and do not restart the splat.
    /// </summary>
    private bool m_hasTriggeredSplat = false;
    /// <summary>
    /// Rotation that faces into the struck surface, built from the contact normal just before the
    /// splat state is entered.
    /// </summary>
    private Quaternion m_splatRot = Quaternion.identity;
    private Vector3 m_lastVelocity = new Vector3();
    private GameObject m_activePipe = null;
    /// <summary>
    /// Guards the flying-state notice so SetCannonToFire is sent at most once from that path.
    /// </summary>
    private bool m_notifiedManager = false;
    /// <summary>
    /// Static handle set in Awake; the most recently awakened tracker is the one GetInstance
    /// returns.
    /// </summary>
    private static TMHamsterTracker m_instance = null;

    private enum HamsterState
    {
        HS_BALL,
        HS_FLYING_IDLE,
        HS_IDLE,
        HS_SPLAT,
        HS_SLIDE_DOWN,
        HS_SHAKE,
    }

    private void Awake()
    {
        m_instance = this;
    }

    public Vector3 GetLastVelocity()
    {
        return m_lastVelocity;
    }

    public void DestroyHamster()
    {
        // Clears the manager's flying flag before destruction so the manager does not keep
        // treating this hamster as airborne.
        TargetMinigameManager.GetInstance().SetHamsterFlying(false);
        Destroy(this.gameObject);
    }

    public void SetFlying()
    {
        ChangeState(HamsterState.HS_FLYING_IDLE);
    }

    public void SetLinearTravelDistance(float dist)
    {
        m_linearTravelDist = dist;
    }


    private void Start()
    {
        // Sound and child lookups have to happen before SetFlying, because entering the flying
        // state plays sounds and drives the child's animation.
        m_audioClipPlayer = GetComponent<AudioClipPlayer>();
        m_launchedPos = transform.position;
        if (m_hamsterTransform == null)
        {
            // The animated model is the child named "Hamster"; every animation call and
            // GetHamsterPos go through it, not through this root object.
            m_hamsterTransform = transform.FindChild("Hamster");
        }
        SetFlying();
    }


    private void Update()
    {
        // Basically, we need to project the hamster forward in a straight line based on the velocity we fired at
        // So that the hamster gets far away from the cannon before we turn on gravity, or else the physics will look off
        if (Vector3.Distance(m_launchedPos, transform.position) > m_linearTravelDist && rigidbody.useGravity == false)
        {
            // Turns gravity on only once, after the straight-line distance is covered. For
            // example, with a travel distance of 3, gravity stays off until the body is more than
            // 3 units from its spawn point.
            rigidbody.useGravity = true;
        }

        // NOTE* This is for debug purposes for now, we're either going to have to
        // use continuous, or find a faster way to solve, otherwise we'll have to
        // limit the max fire speed to make sure we don't go through objects
        if (rigidbody.velocity.magnitude > 20.0f)
        {
            // Faster than 20 units per second the body switches to continuous collision detection
            // so it is less likely to pass through thin colliders in one step, and below that it
            // uses the cheaper discrete mode.
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        else
        {
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        }

        UpdateState();
        // Both timers run down every frame in every state and are never clamped, so they stay
        // negative until a score or something else resets them.
        m_scoreIncrementTimer -= Time.deltaTime;
        m_canFireTimer -= Time.deltaTime;
    }

    public void SetToIdle()
    {
        ChangeState(HamsterState.HS_IDLE);
    }

    private void UpdateState()
    {
        switch (m_currentState)
        {
            // Idle is the state the hamster is in when it's not active, loaded into the cannon
            case HamsterState.HS_IDLE:
                {
                    break;
                }

            case HamsterState.HS_FLYING_IDLE:
                {
                    // Spins the hamster about its own right axis at 5 radians per second of game
                    // time while it flies.
                    transform.RotateAroundLocal(transform.right, Time.deltaTime * 5.0f);
                    // Stores the current velocity each flying frame so GetLastVelocity still has
                    // it after the body has stopped or turned kinematic.
                    m_lastVelocity = rigidbody.velocity;

                    if (m_canFireTimer < 0.0f && !m_notifiedManager)
                    {
                        m_notifiedManager = true;
                        TargetMinigameManager.GetInstance().SetCannonToFire();
                    }
                    break;
                }

            case HamsterState.HS_BALL:
                {
                    break;
                }

            case HamsterState.HS_SPLAT:
                {
                    // && binds tighter than ||, so this counts down either when the splat
                    // animation has finished and no ring was scored, or whenever the hamster is
                    // parented to a MiniTarget.
                    if (!this.m_hamsterTransform.animation.IsPlaying("Splat") && !m_hitTarget || transform.parent != null && transform.parent.tag == "MiniTarget")
                    {
                        m_velcroStickTimer -= Time.deltaTime;
                    }
                    break;
                }

            case HamsterState.HS_SHAKE:
                {
                    break;
                }

            // Once the hamster is attached to the velcro, slide down nicely to the death zone
            // We need to do this like this because when we were using a quadratic equation,
            // the hamster would often remain inside of the collider and it would be okay
            case HamsterState.HS_SLIDE_DOWN:
                {
                    // Moves only the child model, by gravity times frame time times slide speed.
                    // With gravity (0, -9.81, 0), a speed of 0.15 and 60 frames per second, that
                    // is about 0.0245 units per frame, added in this object's local space.
                    m_hamsterTransform.localPosition += (Physics.gravity * Time.deltaTime * m_slideSpeed);
                    break;
                }
        }
    }

    private void ChangeState(HamsterState newState)
    {
        // The state is stored before the enter actions run, so UpdateState sees the new state on
        // the very next frame.
        m_currentState = newState;

        switch (newState)
        {
            case HamsterState.HS_IDLE:
                {
                    break;
                }

            // When the hamster is flying
            case HamsterState.HS_FLYING_IDLE:
                {
                    // Tells the manager the hamster is airborne; every death, score and destroy
                    // path clears this flag again.
                    TargetMinigameManager.GetInstance().SetHamsterFlying(true);
                    m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
                    m_hamsterTransform.animation.CrossFade("Flying_Idle");
                    m_audioClipPlayer.PlaySound("FlyingSqueak_Once");
                    m_audioClipPlayer.PlaySound("Flying_Loop");
                    break;
                }

            case HamsterState.HS_BALL:
                {
                    m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
                    m_hamsterTransform.animation.CrossFade("ball");
                    m_audioClipPlayer.StopSound("Flying_Loop");
                    break;
                }

            case HamsterState.HS_SPLAT:
                {
                    m_hasTriggeredSplat = true;
                    transform.rotation = m_splatRot;
                    // Int Random.Range leaves out the upper bound, so the spin is a whole degree
                    // from 0 to 359. It replaces the roll of the surface-facing rotation so
                    // repeated splats do not look identical.
                    int randZDegree = UnityEngine.Random.Range(0, 360);
                    transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, randZDegree);
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.useGravity = false;
                    // Zeroing velocity, switching off gravity and making the body kinematic pins
                    // the hamster where it struck, so a moving parent can carry it along.
                    rigidbody.isKinematic = true;
                    // Plays once so that IsPlaying("Splat") turns false when the animation ends,
                    // which both the splat update and SetStateToSliding check.
                    m_hamsterTransform.animation.wrapMode = WrapMode.Once;
                    m_hamsterTransform.animation.CrossFade("Splat");
                    m_audioClipPlayer.StopSound("Flying_Loop");
                    m_audioClipPlayer.PlaySound("GroundHit_Once");
                    
                    break;
                }

            case HamsterState.HS_SHAKE:
                {
                    break;
                }

            // Set up the hamster to slide down super slowly and checking when the time is right to destroy it
            case HamsterState.HS_SLIDE_DOWN:
                {
                    m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
                    m_hamsterTransform.animation.CrossFade("SlideDown");
                    // The slide ends by calling DeadHamster after 3 seconds, which reports a
                    // failed shot and destroys the hamster.
                    Invoke("DeadHamster", 3.0f);
                    
                    break;
                }
        }
    }

    private void OnCollisionEnter(Collision colInfo)
    {
        // Only the first contact point is used, both for the surface normal and for the material
        // checks below.
        Vector3 normal = colInfo.contacts[0].normal;

        if (!m_hitTarget)
        {

            if (colInfo.transform.parent != null)
            {
                float parentYRotation = colInfo.transform.parent.transform.eulerAngles.y;
                Debug.Log("Y Rotation: " + parentYRotation);
            }

            // The first switch looks at the struck object's name and handles spikes and the
            // scoring rings; the material switch after it still runs in the same call, so one hit
            // can both score and splat.
            switch (colInfo.gameObject.name)
            {
                case "Spikes":
                    {
                        AchievementManager.GetInstance().AddAchievementProgress("VelcroImpale", 1.0f);

                        if (PlayerPrefsX.GetBool("GorePurchased", false))
                        {
                            // Blood particles appear only when the stored "GorePurchased"
                            // preference is true, and they are turned to face out of the hit
                            // surface.
                            var newZone = Instantiate(m_bloodSplatParticle, transform.position, Quaternion.identity) as GameObject;
                            newZone.transform.forward = -normal;
                        }

                        TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                        // The spike particle uses the rotation of the normal whack particle
                        // prefab, not the rotation of the spike prefab.
                        Instantiate(m_spikeWhackParticle, transform.position, m_whackParticle.transform.rotation);
                        TargetMinigameManager.GetInstance().DeathZoneDecrementLives();

                        TargetMinigameManager.GetInstance().ShotFailure();
      
                        // Deactivating first stops further collisions and updates at once, while
                        // the object itself is destroyed 2 seconds later.
                        gameObject.SetActive(false);

                        Destroy(gameObject, 2.0f);
                        break;
                    }

                case "10point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            // Setting this before the material switch below still lets this same
                            // collision run the contact handling, but blocks every later
                            // collision.
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_10pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(10);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "20point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_20pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(20);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "30point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_30pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(30);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "40point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_40pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(40);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "50point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_50pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(50);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "60point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_60pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(60);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "70point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_70pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(70);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "80point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_80pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(80);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                case "90point":
                    {
                        if (m_scoreIncrementTimer < 0.0f)
                        {
                            TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                            m_hitTarget = true;
                            TargetMinigameManager.GetInstance().NotifyScoreIncrement(m_90pt, normal);
                            TargetMinigameManager.GetInstance().IncrementScore(90);
                            m_scoreIncrementTimer = 2.0f;
                        }
                        break;
                    }

                // Scenarios behind targets, boundaries
                default:
                    {
                        // Any struck object that is not spikes or a ring, such as boundaries and
                        // the area behind targets, only tells the manager the cannon may fire.
                        TargetMinigameManager.GetInstance().SetCannonToFire();
                        break;
                    }
            }

            if (colInfo.contacts.Length > 0)
            {
                ContactPoint collisionPoint = colInfo.contacts[0];
                // A hamster that hits a moving platform becomes its child so it moves with it.
                if (collisionPoint.otherCollider.tag == "MovingPlatform") {
                    transform.parent = collisionPoint.otherCollider.transform;
                }
                // Unity names a collider's material copy with the " (Instance)" suffix, so these
                // labels match the material names plus that suffix.
                switch (collisionPoint.otherCollider.collider.material.name)
                {

                    // This is technically the floor                    
                    case "Water (Instance)":
                        {
                            TargetMinigameManager.GetInstance().ShotFailure();
                            TargetMinigameManager.GetInstance().DeathZoneDecrementLives();
                            TargetMinigameManager.GetInstance().SetCannonToFire();
                            Destroy(this.gameObject);
                            break;
                        }

                    case "Splat (Instance)":
                        {
                            TargetMinigameManager.GetInstance().SetCannonToFire();
                            var whackGO = Instantiate(m_whackParticle, transform.position, m_whackParticle.transform.rotation) as GameObject;
                            // The whack effect is parented to the struck collider's parent so it
                            // follows a moving target; this line needs that parent to exist.
                            whackGO.transform.parent = colInfo.transform.parent.transform;
                            if (colInfo.transform.root.tag == "MiniTarget") {
                                transform.parent = colInfo.transform.root;
                                // On a MiniTarget the hamster rides the target's root and is
                                // removed after 5 seconds by the coroutine below.
                                StartCoroutine(DestroyHamsterMiniTarget());
                            }
                            else if (colInfo.transform.tag == "RevolvingTarget") {
                                transform.parent = colInfo.transform.parent.transform;
                                // Revolving and translating targets receive the hamster in their
                                // own queue and decide from there when it leaves them.
                                RevolvingTarget.GetInstance().AddHamsterToQueue(gameObject);
                            }
                            else if (colInfo.transform.root.tag == "TranslatingTarget") {
                                transform.parent = colInfo.transform.parent.transform;
                                TranslatingTarget.GetInstance().AddHamsterToQueue(gameObject);
                            }
                            if(m_hasTriggeredSplat == true){
                                // A second splat contact keeps the re-parenting above but does not
                                // reset the rotation or replay the splat.
                                break;
                            }
                            m_splatRot = Quaternion.LookRotation(-collisionPoint.normal);
                            ChangeState(HamsterState.HS_SPLAT);
                            break;
                       }

                    // Basically any other collider is game over
                    default:
                       {
                            // Any other material makes the hamster curl into a ball and fall
                            // freely under gravity.
                            ChangeState(HamsterState.HS_BALL);
                            gameObject.rigidbody.useGravity = true;
                            break;
                       }
                        
                }
            }
        }
    }

    private void OnTriggerEnter(Collider colInfo)
    {
        switch (colInfo.material.name)
        {
            case "Water (Instance)":
            {
                // Water in a trigger ends the shot only while the hamster is not splatted, so a
                // hamster stuck on a target that passes through water survives.
                if(m_currentState != HamsterState.HS_SPLAT)
                {
                    TargetMinigameManager.GetInstance().SetHamsterFlying(false);
                TargetMinigameManager.GetInstance().ShotFailure();
                TargetMinigameManager.GetInstance().DeathZoneDecrementLives();
                TargetMinigameManager.GetInstance().SetCannonToFire();
                Destroy(this.gameObject);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Reached only through the delayed Invoke set up when the slide-down state begins.
    /// </summary>
    private void DeadHamster(){
        TargetMinigameManager.GetInstance().ShotFailure();
        TargetMinigameManager.GetInstance().SetHamsterFlying(false);
        Destroy(this.gameObject);
    }

    public void SetStateToSliding()
    {
        // Sliding waits until the splat animation has finished, so a request made during the
        // animation is simply dropped and must be made again.
        if (!m_hamsterTransform.animation.IsPlaying("Splat")){
            // Unparenting frees the hamster from any moving target before it starts to slide.
            transform.parent = null;
            ChangeState(HamsterState.HS_SLIDE_DOWN);
        }
    }

    public static TMHamsterTracker GetInstance()
    {
        return m_instance;
    }

    public Vector3 GetHamsterPos() {
        // Gives the child model's world position, which differs from the root's position once the
        // slide has moved the child.
        return m_hamsterTransform.position;
    }
    private IEnumerator DestroyHamsterMiniTarget() {
        // Uses scaled time, so the 5-second wait also stops while the game's time scale is zero.
        yield return new WaitForSeconds(5.0f);
        TargetMinigameManager.GetInstance().SetHamsterFlying(false);
        Destroy(this.gameObject);
    }
}
