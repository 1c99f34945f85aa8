/*
 * Drives one enemy as a state machine that wanders to random points inside a sphere area, rolls up
 * when told to hide, body-slams the hamster, and knocks the hamster back toward the cannon when
 * they collide. Update runs the per-state logic each frame and checks whether the enemy has sunk
 * below the ocean surface. ChangeState runs each state's entry actions before recording the new
 * state, and LateUpdate spins the ball while the enemy wanders. The m_hamster reference is set by
 * OnCollisionEnter or SetToHide, and the Scared and BodySlamming states dereference it. A hit
 * leaves the body non-kinematic until OnCollisionStay sees it land on one of the listed ground
 * materials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Armordillo : MonoBehaviour
{
    public GameObject m_sphereArea;
    public GameObject m_armordillo;
    public GameObject m_waterSplashPrefab;

    private GameObject m_hamster;
    private AimCannon m_cannon;

    private enum ArmordilloState
    {
        Idle,
        RotateToPoint,
        BouncingBack,
        MovingAround,
        Hiding,
        Scared,
        MovingToBodySlam,
        BodySlamming,
        Opening
    }

    /// <summary>
    /// Current state. Only ChangeState writes it, and it does so after that state's entry actions
    /// have run.
    /// </summary>
    private ArmordilloState m_state;

    public float m_spinAngle = 5.0f;
    public float m_maxSpinSpeed = 100.0f;
    public Quaternion m_currentSpinRotation = Quaternion.Euler(Vector3.zero);
    public float m_rotateSpeed = 2.0f;
    public float m_moveSpeed = 1.5f;

    /// <summary>
    /// Yaw target for RotateToPoint, computed in ChangeState from the direction toward m_newPoint.
    /// </summary>
    private Quaternion m_newRotation = Quaternion.Euler(Vector3.zero);
    private Vector3 m_zeroVel = Vector3.zero;
    /// <summary>
    /// Start and end of the current move. ChangeState(RotateToPoint) sets both, and MovingAround
    /// and MovingToBodySlam interpolate between them.
    /// </summary>
    private Vector3 m_startPoint = Vector3.zero;
    private Vector3 m_newPoint;
    /// <summary>
    /// Time a move began. Progress is (now - m_startTime) divided by the move length of 3 or 2
    /// seconds.
    /// </summary>
    private float m_startTime;
    private float m_idleTime = 5.0f;
    /// <summary>
    /// Countdown for the Idle state. It is refilled from m_idleTime when Idle times out.
    /// </summary>
    private float m_timer = 5.0f;
    private float m_bounceBackAngle = 45.0f;
    /// <summary>
    /// Half the straight-line length of the current move. LateUpdate uses it to ramp the ball spin
    /// up over the first half and down over the second half.
    /// </summary>
    private float m_halfDistToNewPoint;

    /// <summary>
    /// Static, so every instance shares one ocean lookup.
    /// </summary>
    private static ModifyVerts m_oceanVerts;
    private AudioClipPlayer m_audioPlayer;

    public Transform m_ballTransform;

    public EnemyDeathReward m_reward;

    Vector3 m_cannonBarrelPoint;

    bool m_camCutEnabled = false;
    /// <summary>
    /// True from a hamster hit until the body lands on a recognised ground material in
    /// OnCollisionStay.
    /// </summary>
    bool m_wasHit = false;
    bool m_isOnGround = false;

    /// <summary>
    /// Selects the body-slam path. RotateToPoint then aims at the hamster and leads to
    /// MovingToBodySlam instead of MovingAround.
    /// </summary>
    bool m_isBodySlamming = false;
    /// <summary>
    /// Runs the "sea" lookup only while the shared reference is still unset, so later instances
    /// reuse it. Update reads it every frame.
    /// </summary>
    void Awake()
    {
        if (m_oceanVerts == null)
        {
            GameObject ocean = GameObject.Find("sea");
            if (ocean != null)
            {
                m_oceanVerts = ocean.GetComponent<ModifyVerts>();
            }
        }
    }

    // Use this for initialization
	void Start ()
    {
        // Instance returns whichever enemy ran Start most recently.
        m_instance = this;
        ChangeState(ArmordilloState.RotateToPoint);
        // Kinematic, so physics leaves the body alone until a hamster hit releases it.
        GetComponent<Rigidbody>().isKinematic = true;
        m_cannon = GameManager.GetInstance().GetCannon();
	}

    private static Armordillo m_instance = null;
    public static Armordillo Instance
    {
        get { return m_instance; }
    }

    Vector3 m_debugCollisionPoint = Vector3.zero;
    Vector3 m_hamsterCenter = Vector3.zero;
    Vector3 m_bounceVelVec = Vector3.zero;
    void Update()
    {
        Debug.DrawLine(m_hamsterCenter, m_debugCollisionPoint);
        Debug.DrawLine(Vector3.zero, m_debugCollisionPoint, Color.red);
        Debug.DrawRay(GetComponent<Rigidbody>().transform.position, m_bounceVelVec, Color.yellow);

        // Sinking below the wave height at this x/z position kills the enemy. Disabling the
        // component stops later Updates from repeating this, but the switch below still runs for
        // the current frame.
        if (m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z) > transform.position.y)
        {
            GameObject splash = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject;
            SpawnReward();
            Destroy(splash, 3.0f);
            Destroy(gameObject, 2.0f);
            enabled = false;
        }

        switch (m_state)
        {
            case ArmordilloState.Idle:
                // Counts down m_idleTime, 5 seconds by default, then picks a new wander point.
                m_timer -= Time.deltaTime;
                if(m_timer < 0)
                {
                    ChangeState(ArmordilloState.RotateToPoint);
                    m_timer = m_idleTime;
                }
                break;
            case ArmordilloState.RotateToPoint:
                {
                    // The Lerp factor is deltaTime times m_rotateSpeed, so the turn eases out. The
                    // state switches once the remaining angle is under 2 degrees, because an eased
                    // turn only approaches its target.
                    transform.rotation = Quaternion.Lerp(transform.rotation, m_newRotation, Time.deltaTime * m_rotateSpeed);
                    float angle = Quaternion.Angle(transform.rotation, m_newRotation);
                    if (angle < 2.0f)
                    {
                        if (!m_isBodySlamming)
                        {
                            ChangeState(ArmordilloState.MovingAround);
                        }
                        else
                        {
                            ChangeState(ArmordilloState.MovingToBodySlam);
                        }
                    }
                }
                break;
            case ArmordilloState.BouncingBack:
                {
                    if (!m_armordillo.GetComponent<Animation>().isPlaying && m_isOnGround)
                    {
                    }
                    break;
                }
            case ArmordilloState.MovingAround:
                {
                    Vector3 distMoved = transform.position - m_startPoint;
                    float dist = distMoved.magnitude;
                    float rotSpeed = 0.0f;
                    // SmoothStep clamps progress to 0..1, so the move ends at m_newPoint after 3
                    // seconds. For example, at 1.5 seconds progress is 0.5, which puts the enemy
                    // halfway.
                    float progress = (Time.time - m_startTime) / 3.0f;
                    transform.position = Vector3.Lerp(m_startPoint, m_newPoint, Mathf.SmoothStep(0.0f, 1.0f, progress));

                    if (Vector3.Distance(transform.position, m_newPoint) < 0.5f)
                    {
                        ChangeState(ArmordilloState.Idle);
                    }

                    break;
                }
            case ArmordilloState.Hiding:
                // Hiding lasts until the "Fold" clip started by SetToHide stops playing.
                if (!m_armordillo.GetComponent<Animation>().isPlaying)
                {
                    ChangeState(ArmordilloState.Scared);
                }
                break;
            case ArmordilloState.Scared:
                if (m_hamster != null && HamsterTracker.GetInstance().IsOnGround())
                {
                    // Waits until the grounded hamster has nearly stopped, below 3 units per
                    // second, before starting the body slam.
                    if (m_hamster.rigidbody.velocity.magnitude < 3.0f)
                    {
                        HamsterTracker.GetInstance().HaltCompletion();
                        Vector3 toHam = m_hamster.transform.position - transform.position;
                        toHam.Normalize();
                        Vector3 right = Vector3.Cross(toHam, Vector3.up);
                        right.Normalize();
                        // Places the event camera 20 units past the hamster along the line from
                        // the enemy, 15 units to the side and 10 units above the hamster.
                        Vector3 testPos = m_hamster.transform.position + toHam * 20.0f + right * 15.0f;
                        testPos.y = m_hamster.transform.position.y + 10.0f;
                        GameManager.GetInstance().SwitchToEventCamera(gameObject, testPos, true, 0, null);
                        m_isBodySlamming = true;
                        ChangeState(ArmordilloState.RotateToPoint);
                    }
                }
                break;
            case ArmordilloState.MovingToBodySlam:
                {
                    // Uses the same easing as MovingAround over 2 seconds. It hands over to
                    // BodySlamming once within 10 units, so the slam covers the final stretch.
                    float progress = (Time.time - m_startTime) / 2.0f;
                    transform.position = Vector3.Lerp(m_startPoint, m_newPoint, Mathf.SmoothStep(0.0f, 1.0f, progress));
                    if (Vector3.Distance(transform.position, m_newPoint) < 10.0f)
                    {
                        ChangeState(ArmordilloState.BodySlamming);
                    }
                    break;
                }
            case ArmordilloState.BodySlamming:
                {
                    float progress = (Time.time - m_startTime) / 2.0f;
                    // Lerps from the current position toward the hamster's live position with a
                    // factor that grows to 1 over 2 seconds, so the enemy tracks a moving hamster
                    // and then snaps onto it.
                    transform.position = Vector3.Lerp(transform.position, m_hamster.transform.position, Mathf.SmoothStep(0.0f, 1.0f, progress));
                    // Finishes only when the enemy is close to the hamster and the animation has
                    // ended. Clearing m_isBodySlamming makes RotateToPoint pick a normal wander
                    // point again.
                    if (Vector3.Distance(transform.position, m_hamster.transform.position) < 1.0f && !m_armordillo.GetComponent<Animation>().isPlaying)
                    {
                        m_isBodySlamming = false;
                        ChangeState(ArmordilloState.RotateToPoint);
                    }
                    break;
                }
            case ArmordilloState.Opening:
                {
                    // Waits for the "Open" clip to finish before wandering again.
                    if (!m_armordillo.GetComponent<Animation>().isPlaying)
                    {
                        ChangeState(ArmordilloState.RotateToPoint);
                    }
                    break;
                }
        }
    }

    void LateUpdate()
    {
        switch (m_state)
        {
            case ArmordilloState.MovingAround:
                {
                    Vector3 distMoved = transform.position - m_startPoint;
                    float dist = distMoved.magnitude;

                    // The spin speed follows a triangle over the move. With a half distance of 5
                    // and a max of 100, a distance of 2 adds 40 degrees per frame, a distance of 5
                    // adds 100, and a distance of 8 adds 1 - 3/5 = 0.4, or 40 degrees.
                    if (dist < m_halfDistToNewPoint)
                    {
                        float speedMult = dist / m_halfDistToNewPoint;
                        m_spinAngle += m_maxSpinSpeed * speedMult;
                        m_ballTransform.localRotation = Quaternion.AngleAxis(m_spinAngle, Vector3.right);
                        
                    }
                    else
                    {
                        // The Min caps the ratio at 1, so any overshoot past the full distance
                        // adds no spin instead of a negative amount.
                        float speedMult = 1.0f - Mathf.Min((dist - m_halfDistToNewPoint) / m_halfDistToNewPoint, 1.0f);
                        m_spinAngle += m_maxSpinSpeed * speedMult;
                        m_ballTransform.localRotation = Quaternion.AngleAxis(m_spinAngle, Vector3.right);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Entry actions depend on the state being entered. m_state is assigned last, so the entry code
    /// still sees the previous state.
    /// </summary>
    void ChangeState(ArmordilloState state)
    {
        switch (state)
        {
            case ArmordilloState.Idle:
                {
                    m_armordillo.GetComponent<Animation>().Blend("Idle", 1.0f, 0.5f);
                    m_armordillo.GetComponent<Animation>().Blend("ForwardIdle", 0.0f, 0.5f);
                }
                break;
            case ArmordilloState.RotateToPoint:
                {
                    m_startPoint = transform.position;
                    // Picks a random point inside the sphere collider's radius on the x/z plane.
                    // The wander target therefore keeps the sphere centre's height, while the
                    // body-slam target uses y = 0.
                    Vector2 randomOffset = m_sphereArea.GetComponent<SphereCollider>().radius * Random.insideUnitCircle;
                    if (!m_isBodySlamming)
                    {
                        m_newPoint = new Vector3(randomOffset.x, 0.0f, randomOffset.y) + m_sphereArea.transform.position;
                    }
                    else
                    {
                        m_newPoint = new Vector3(m_hamster.transform.position.x, 0.0f, m_hamster.transform.position.z);
                    }
                    m_halfDistToNewPoint = 0.5f * Vector3.Magnitude(m_newPoint - m_startPoint);
                    m_newRotation = Quaternion.LookRotation(m_newPoint - transform.position);
                    m_newRotation.x = 0;
                    m_newRotation.z = 0;
                    break;
                }
            case ArmordilloState.BouncingBack:
                {
                    m_armordillo.GetComponent<Animation>().Play("GetHit");
                }
                break;
            case ArmordilloState.MovingAround:
                {
                    // Resets the spin so each wander starts with the ball at a neutral roll, and
                    // starts the 3-second move clock.
                    m_spinAngle = 0.0f;
                    m_armordillo.GetComponent<Animation>().Blend("ForwardIdle", 1.0f, 0.5f);
                    m_armordillo.GetComponent<Animation>().Blend("Idle", 0.0f, 0.5f);
                    m_startTime = Time.time;
                    break;
                }
            case ArmordilloState.Scared:
                {
                    m_armordillo.GetComponent<Animation>().Play("RollIdle");
                    break;
                }
            case ArmordilloState.MovingToBodySlam:
                {
                    m_startTime = Time.time;
                    break;
                }
            case ArmordilloState.BodySlamming:
                {
                    m_armordillo.GetComponent<Animation>().Blend("BellyFlop", 1, 0.5f);
                    break;
                }
            case ArmordilloState.Opening:
                {
                    m_armordillo.GetComponent<Animation>().Play("Open");
                    break;
                }
        }
        m_state = state;
    }

    /// <summary>
    /// Returns a launch velocity that lands on target when fired at the given elevation angle under
    /// Physics.gravity. For example, with the target 10 units away on level ground at 45 degrees:
    /// tan = 1, so dir becomes (10 horizontal, 10 up), dist stays 10, and the speed is sqrt(10 *
    /// 9.81 / sin 90°), about 9.9, along that 45-degree direction.
    /// </summary>
    private Vector3 BallisticVel(Vector3 target, float angle)
    {
        var dir = target - transform.position; // get target direction
        var h = dir.y; // get height difference
        dir.y = 0; // retain only the horizontal direction
        var dist = dir.magnitude; // get horizontal distance
        var a = angle * Mathf.Deg2Rad; // convert angle to radians
        dir.y = dist * Mathf.Tan(a); // set dir to the elevation angle
        // Adjusts the range for a height difference h between the target and this enemy.
        dist += h / Mathf.Tan(a); // correct for small height differences
        // calculate the velocity magnitude
        var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
        return vel * dir.normalized;
    }

    void OnCollisionEnter(Collision colInfo)
    {
        // Reacts once per hit. It is ignored while bouncing back or body slamming, so the enemy's
        // own slam contact does not trigger a knock-back.
        if (colInfo.gameObject.tag == "Hamster" && m_state != ArmordilloState.BouncingBack && !m_isBodySlamming)
        {
            m_hamster = colInfo.gameObject;
            m_hamsterCenter = m_hamster.transform.position;
            m_debugCollisionPoint = colInfo.contacts[0].point;

            Vector3 dirToContact = colInfo.contacts[0].point - m_hamster.transform.position;
            dirToContact.Normalize();
            // Takes the hamster's last recorded velocity along the direction toward the contact
            // point and keeps only the horizontal part. The enemy is then shoved at twice that.
            Vector3 velProjected = Vector3.Project(m_hamster.GetComponent<HamsterTracker>().GetLastVelocity(), dirToContact);
            velProjected.y = 0;
            m_bounceVelVec = velProjected;
            m_cannonBarrelPoint = GameManager.GetInstance().GetCannonPosition();
            // Launches the hamster on a 45-degree arc (m_bounceBackAngle) aimed at the cannon
            // position.
            m_hamster.rigidbody.velocity = BallisticVel(m_cannonBarrelPoint, m_bounceBackAngle);

            if (rigidbody != null)
            {
                rigidbody.isKinematic = false;
                transform.LookAt(m_hamster.transform.position);
                // Faces the hamster while keeping only yaw and roll, so the knock-back does not
                // tip the enemy nose-up or nose-down.
                transform.rotation = Quaternion.Euler(0.0f, transform.eulerAngles.y, transform.eulerAngles.z);
                rigidbody.velocity = velProjected * 2.0f;
                m_isOnGround = false;
                m_wasHit = true;
            }
            Quaternion barelOriginalAngle = m_cannon.transform.rotation;
            // Sets the cannon's local pitch to -45 degrees.
            m_cannon.transform.localRotation = Quaternion.Euler(-45, 0.0f, 0.0f);
            m_hamster.GetComponent<HamsterTracker>().SetHamsterBouncedBack();
            float distanceFromCannon = Vector3.Distance(m_cannon.transform.position, transform.position);
            // The delayed camera cut runs only when the enemy is more than 20 units from the
            // cannon.
            if (distanceFromCannon > 20.0f)
            {
                FollowCamera.GetInstance().SetStopFollowing(true);
                m_camCutEnabled = true;
                StartCoroutine(WaitToCamCut());
            }
        }
    }

    void OnCollisionStay(Collision colInfo)
    {
        // While m_wasHit is set, the first contact with a listed surface puts the enemy back on
        // the ground.
        if (m_wasHit && colInfo.contacts.Length > 0)
        {
            for (int i = 0; i < colInfo.contacts.Length; ++i)
            {
                ContactPoint pt = colInfo.contacts[i];
                // Accessing .material yields an instanced material, whose name ends in "
                // (Instance)", so the cases include that suffix. The match is exact and
                // case-sensitive.
                switch (pt.otherCollider.collider.material.name)
                {
                    case "Fairway (Instance)":
                    case "Green (Instance)":
                    case "Whale (Instance)":
                    case "Wood (Instance)":
                    {
                        // Returning to kinematic with zero rotation ends the knock-back and lets
                        // the state machine move the enemy directly again.
                        rigidbody.isKinematic = true;
                        transform.rotation = Quaternion.Euler(Vector3.zero);
                        m_wasHit = false;
                        m_isOnGround = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the fold animation and enters Hiding. The call is ignored when the enemy is already
    /// hiding, scared or body slamming. The hamster passed in is stored for the Scared check.
    /// </summary>
    public void SetToHide(GameObject hamster)
    {
        if (m_state != ArmordilloState.Scared && m_state != ArmordilloState.Hiding && !m_isBodySlamming)
        {
            m_hamster = hamster;
            m_armordillo.GetComponent<Animation>().Play("Fold");
            ChangeState(ArmordilloState.Hiding);
        }
    }

    public void Unhide()
    {
        if (m_state == ArmordilloState.Scared || m_state == ArmordilloState.Hiding)
        {
            if (m_state != ArmordilloState.BouncingBack && !m_wasHit)
            {
            }
        }
    }

    /// <summary>
    /// After one second, cuts to an event camera on the cannon, resumes the follow camera, and
    /// drops the hamster in front of the barrel.
    /// </summary>
    IEnumerator WaitToCamCut()
    {
        yield return new WaitForSeconds(1.0f);
        Vector3 cannonPos = GameManager.GetInstance().GetCannonPosition();
        Vector3 toCannon = cannonPos - transform.position;
        toCannon.Normalize();
        Vector3 right = Vector3.Cross(toCannon, Vector3.up);
        right.Normalize();
        // Places the camera 5 units from the cannon toward this enemy, 15 units to the side and 2
        // units above the cannon.
        Vector3 testPos = cannonPos + toCannon * -5.0f + right * 15.0f;
        testPos.y = cannonPos.y + 2.0f;
        GameManager.GetInstance().SwitchToEventCamera(GameManager.GetInstance().GetCannon().gameObject, testPos, true, 0, null);
        FollowCamera.GetInstance().SetStopFollowing(false);
        // Places the hamster 10 units along the barrel's forward direction and clears its
        // velocity.
        Vector3 inFrontCannonBarrePos = m_cannon.transform.position + m_cannon.transform.forward * 10.0f;
        m_hamster.rigidbody.velocity = Vector3.zero;
        m_hamster.transform.position = inFrontCannonBarrePos;
        // The force scales with the offset to the cannon. At the 10-unit placement, this is an
        // acceleration of about 50 toward the barrel.
        m_hamster.rigidbody.AddForce((m_cannon.transform.position - m_hamster.transform.position) * 5.0f, ForceMode.Acceleration);
    }

    /// <summary>
    /// OnCollisionEnter sets this flag to true when it schedules the camera cut, and no code in
    /// this class clears it.
    /// </summary>
    public bool CamCutEnabled
    {
        get { return m_camCutEnabled; }
        set { m_camCutEnabled = value; }
    }

    //======rewards
    void SpawnReward()
    {
        // Called from Update when the enemy sinks into the ocean.
        m_reward.Activate();
    }
}
