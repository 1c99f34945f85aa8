/*
 * A singleton camera controller that moves and turns the camera each frame according to a state
 * machine. Public methods request a state through ChangeState, which does one-time setup for the
 * new state, such as zeroing smoothing velocities, snapping the pose, enabling putting or starting
 * the wind particles. Update then runs the branch for the current state, and afterwards it always
 * blends the field of view and a pull-in distance that the rocket states use. Several states
 * switch on their own: ParachuteDeploy to Parachute, Parachute to Moving, Moving to NotMoving and
 * back, JalapenoMoveBehind to Moving, and MoveToTallyPosition to Idle. The SmoothDamp velocity
 * fields are shared by all states, so they carry over between frames and between states unless a
 * state resets them.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    /// <summary>
    /// Each value selects a branch in Update and a setup case in ChangeState; Idle and
    /// EndOfLevelAnimation have no Update branch, so in them only the field of view keeps changing.
    /// </summary>
    public enum CameraState
    {
        Idle = 0,
        Moving,
        NotMoving,
        SharkDeath,
        JalapenoCam,
        JalapenoMoveBehind,
        Splat,
        ParachuteDeploy,
        Parachute,
        MoveToEndPosition,
        EndOfLevelAnimation,
        MoveToTallyPosition,
        RocketSpawn,

        Boosted
    }

    /// <summary>
    /// Two-phase field-of-view blend for boosting: OverShoot widens past the boost angle, then
    /// hands over to Desired once within 1 degree.
    /// </summary>
    private enum BoostFOV
    {
        OverShoot,
        Desired
    }
    
    /// <summary>
    /// Set in Awake, so GetInstance returns the most recently awakened camera.
    /// </summary>
    private static FollowCamera m_instance = null;

    public GameObject m_target;
    /// <summary>
    /// Normalized target velocity for the ground follow; it keeps its last value when the target
    /// has no rigidbody.
    /// </summary>
    private Vector3 m_direction;
    private float m_wantedRotationAng;
    private float m_currentRotAngle;
    /// <summary>
    /// Used by the Splat state as the height of the camera above the target.
    /// </summary>
    private float m_heightDamp = 4.0f;
    private float m_rotDamp = 3.0f;

    private Vector3 m_cameraForward;

    private float m_puttingDistBehind = 6.0f;
    private float m_cameraLookSpeed = 0.06f;
    /// <summary>
    /// SmoothDamp velocity store for the Splat position; it changes every frame and does not stay
    /// at zero.
    /// </summary>
    private Vector3 m_zeroVelocity = Vector3.zero;

    private Vector3 m_targetPos;

    private Vector3 m_jalCamLookPos;

    private Vector3 m_tallyPos;
    private Quaternion m_oldRotation;

    private float m_jalblendTime;

    public float m_jalCamYOffset = 4.0f;
    public float m_jalLookYOffset = 1.5f;
    public float m_behindOffset = 7.0f;

    /// <summary>
    /// While true, Update returns at once, which also freezes the field-of-view blend.
    /// </summary>
    private bool m_stopFollowing;

    private float m_currentAngle;

    /// <summary>
    /// When true, the flying follow only turns the camera and leaves its position alone.
    /// </summary>
    private bool m_startStatic;
    private CameraState m_state;
    public float m_flyingFollowDist = 10.0f;
    public float m_puttingFollowDist = 8.0f;
    public float m_offsetHeight;

    public float m_boostedFollowDist = 20.0f;
    public float m_boostedHeightOffset = 3.0f;
    public float m_boostedLookAheadDist = 5.0f;
    public float m_boostedLookAtHeightOffset = 5.0f;

    public ParticleSystem m_speedWind;
    public float m_boostFOV = 30.0f;
    public float m_boostBonusFOV = 30.0f;
    float m_velocityFOV = 0.0f;
    float m_initialFOV;
    public float m_boostPullIn = 1.25f;
    public float m_overshootPullIn = 3.0f;
    public float m_overshootFOVBlend = 0.1f;
    public float m_desiredFOVBlend = 0.4f;
    public float m_camZoomOutSpeed = 10.0f;

    private bool m_allowSharkPosUpdate = true;

    public float m_rotSmoothTime = 0.3f;
    /// <summary>
    /// The flying follow's SmoothDamp time blends from this slow value to m_initialFastMoveRate
    /// over m_initialBlendPeriod seconds.
    /// </summary>
    public float m_initialSlowMoveRate = 2.0f;
    public float m_initialFastMoveRate = 0.1f;
    public float m_initialRotRate = 0.1f;
    public float m_initialBlendPeriod = 0.5f;
    public float m_sharkBlendMoveRate = 0.5f;
    private float m_initialBlendTime;
    /// <summary>
    /// Starts in Desired, so the field of view eases toward its base value until a boost begins.
    /// </summary>
    private BoostFOV m_boostState = BoostFOV.Desired;
    private float m_desiredFOV = 60.0f;
    private Vector3 m_hamsterFwd;

    //------------------------SHARK DEATH CAM POS
    private Vector3 m_idealPos = Vector3.zero, m_idealFwd = Vector3.zero;
    private Vector3 m_camVelocity = Vector3.zero;

    float m_camSmoothTime = 0.1f;
    /// <summary>
    /// SmoothDamp velocity for the forward vector, shared by every state that smooths rotation.
    /// </summary>
    private Vector3 m_currentRotVelocity = Vector3.zero; // necessary
    private bool m_deathFollow = true;
    //---------------------------
    
    private Vector3 m_camUp = Vector3.zero;
    private Vector3 m_camUpVelocity = Vector3.zero;
    private float m_upSmooth = 0.5f;
    float m_upBlendDuration = 2;
    float m_currentUpBlendTime = 0;
    float m_parachuteBlendTime = 0;

    /// <summary>
    /// Subtracted from m_boostedFollowDist; with the defaults the rocket follow distance settles at
    /// 20 - 1.25 = 18.75.
    /// </summary>
    float m_pullInOffset = 0;

    private float m_velocityPullIn = 0;

    /// <summary>
    /// One angle is picked at random on entering JalapenoCam to orbit the camera around the target.
    /// </summary>
    private float[] m_randomAngles = { -20.0f, 0.0f, 20.0f };
    /// <summary>
    /// Orbit speed in degrees per second for JalapenoMoveBehind.
    /// </summary>
    private float m_readjustAngleRate = 660.0f;

    float m_tallyBlendTime = 0;

    public static FollowCamera GetInstance()
    {
        return m_instance;
    }

    public void RemoveStartStatic()
    {
        m_startStatic = false;
    }

    public void WatchRocketSpawn()
    {
        ChangeState(CameraState.RocketSpawn);
    }

    public void SetBoosted()
    {
        ChangeState(CameraState.Boosted);
    }


    public void AllowSharkPosUpdate(bool isOn)
    {
        m_allowSharkPosUpdate = isOn;
    }

    /// <summary>
    /// Copies the parent's pose, turns the camera to face opposite the parent's forward and parents
    /// it, so the camera rides on the parent while Update has no branch for this state.
    /// </summary>
    public void SetToEndOfLevelFollowAnimation(Transform parent)
    {
        transform.position = parent.position;
        transform.rotation = parent.rotation;
        transform.forward = -transform.forward;
        transform.parent = parent;
        ChangeState(CameraState.EndOfLevelAnimation);
    }

    /// <summary>
    /// With snap, the camera jumps m_flyingFollowDist behind the target's travel direction; a zero
    /// velocity normalizes to zero and puts the camera on the target.
    /// </summary>
    public void BeginParachute(bool snap)
    {


        if (snap)
        {
            m_idealPos = m_target.transform.position - (m_target.rigidbody.velocity.normalized * m_flyingFollowDist);
            transform.position = m_idealPos;
        }

        ChangeState(CameraState.ParachuteDeploy);
    }

    public bool InParachutePosition()
    {
        return m_state == CameraState.Parachute;
    }

    public GameObject GetFollowTarget()
    {
        return m_target;
    }

    /// <summary>
    /// The position is smoothed toward idealPos; only when shouldFollow is true does the camera
    /// keep turning toward the target.
    /// </summary>
    public void SetToSharkDeath(Vector3 idealPos, GameObject followTarget = null, bool shouldFollow = false)
    {
        m_idealPos = idealPos;
        if (followTarget != null)
        {
            m_target = followTarget;
        }
        m_deathFollow = shouldFollow;
        m_allowSharkPosUpdate = true;
        ChangeState(CameraState.SharkDeath);
    }

    public void ShowHamsterSplat()
    {
        ChangeState(CameraState.Splat);
    }

    /// <summary>
    /// Zeroing the velocities and blend timers restarts both the slow-to-fast position blend and
    /// the gravity up blend for the new target.
    /// </summary>
    public void SetTarget(GameObject target, bool startStatic = false)
    {
        m_target = target;
        m_camVelocity = Vector3.zero;
        m_currentRotVelocity = Vector3.zero;
        m_initialBlendTime = 0;
        m_currentUpBlendTime = 0;
        m_startStatic = startStatic;
        ChangeState(CameraState.Moving);
    }


    public void EnableMovingState()
    {
        ChangeState(CameraState.Moving);
    }

    public void EnableJalapenoState()
    {
        ChangeState(CameraState.JalapenoCam);
    }

    public void MoveCameraBehind()
    {
        ChangeState(CameraState.JalapenoMoveBehind);
    }

    public void MoveCamToEndPos()
    {
        ChangeState(CameraState.MoveToEndPosition);
    }

    /// <summary>
    /// Records a point 4 units above the current position and the current rotation; Update raises
    /// the camera from here to that point.
    /// </summary>
    public void MoveToTallyPos()
    {
        m_stopFollowing = false;
        m_tallyPos = new Vector3(transform.position.x, transform.position.y + 4.0f, transform.position.z);
        m_oldRotation = transform.rotation;
        ChangeState(CameraState.MoveToTallyPosition);
    }

    public void SetToIdle()
    {
        ChangeState(CameraState.Idle);
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;
        // The base field of view that every boost angle is added to.
        m_initialFOV = camera.fieldOfView;
    }

    void Start()
    {

    }

    void Update()
    {
        // Every state, including the field-of-view blend below, needs a target.
        if (m_target == null || m_stopFollowing)
        {
           
            return;
        }
        m_currentUpBlendTime += Time.deltaTime;
        // upT runs 0 to 1 over 2 seconds after SetTarget, e.g. 0.5 at 1 second; Boosted is skipped
        // because it smooths m_camUp toward the target's own up.
        float upT = Mathf.Clamp01(m_currentUpBlendTime / m_upBlendDuration);
        if (m_state != CameraState.Boosted)
        {
            m_camUp = Vector3.Slerp(transform.up, -Physics.gravity.normalized, upT);
        }

        // While the hamster flies and putting exists but is inactive, every state except Moving,
        // Splat and SharkDeath is replaced by Moving, including the parachute and jalapeno states.
        if (m_state != CameraState.Moving &&
            HamsterTracker.m_isFlying &&
            Putting.GetInstance() != null && 
            !Putting.m_isPutting &&
            m_state != CameraState.Splat &&
            m_state != CameraState.SharkDeath) 
        {
            ChangeState(CameraState.Moving);
        }

        if (m_state == CameraState.NotMoving)
        {
            float m_moving = 0;
            if (m_target.rigidbody != null)
                m_moving = m_target.rigidbody.velocity.magnitude;
            // Rounding means the speed must exceed about 0.5 before the ground follow resumes.
            if (Mathf.RoundToInt(m_moving) > 0 && !Putting.m_isPutting)
                ChangeState(CameraState.Moving);
        }
        else if (m_state == CameraState.ParachuteDeploy)
        {
            if (m_target != null)
            {
                m_targetPos = m_target.transform.position;
            }
            m_idealPos = m_targetPos;
            m_idealPos.y += 15.0f;

            m_parachuteBlendTime += Time.deltaTime;
            // The smooth time eases from 1 to 0.01 over 1.5 seconds, e.g. 0.505 at 0.75 seconds,
            // pulling the camera in faster as it nears the spot 15 units above the target.
            float t1 = m_parachuteBlendTime / 1.5f;

            float smoothTime= Mathf.Lerp(1,0.01f, t1);

            transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, smoothTime);
            transform.LookAt(m_targetPos);
            float dist = Vector3.Distance(transform.position, m_idealPos);
            // Once within 0.1 units the camera locks into the Parachute state.
            if (dist < 0.1f)
            {
                ChangeState(CameraState.Parachute);
            }
        }
        else if(m_state == CameraState.Parachute)
        {
            if (m_target != null)
            {
                m_targetPos = m_target.transform.position;
            }
            if (Parachute.m_isParachuting)
            {
                m_idealPos = m_targetPos;
                m_idealPos.y += 15.0f;
                // While parachuting, the camera is pinned 15 units above the target and keeps its
                // current facing.
                transform.position = m_idealPos;
                transform.LookAt(transform.position + transform.forward, transform.up);
            }
            else
            {
                ChangeState(CameraState.Moving);
            }
        }
        else if (m_state == CameraState.Moving)
        {

            if (m_target != null)
            {
                m_targetPos = m_target.transform.position;
            }
            if (HamsterTracker.m_isFlying)
            {
                m_initialBlendTime += Time.deltaTime;
                float t = m_initialBlendTime / m_initialBlendPeriod;
                // Mathf.Lerp clamps t, so with the defaults the smooth time is 2 at entry, 1.05
                // after 0.25 seconds and 0.1 from 0.5 seconds on.
                float lerpRate = Mathf.Lerp(m_initialSlowMoveRate, m_initialFastMoveRate, t);
                if (m_target.rigidbody != null)
                {
                    // Sits m_flyingFollowDist behind the direction of travel, e.g. 10 units
                    // opposite the velocity, before m_offsetHeight raises it.
                    m_idealPos = m_target.transform.position - (m_target.rigidbody.velocity.normalized * m_flyingFollowDist); 
                }
                m_idealPos += Vector3.up * m_offsetHeight;
                if(!m_startStatic)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, lerpRate);
                }
                
                m_idealFwd = m_target.transform.position - transform.position;
                m_idealFwd.Normalize();

                // The forward vector is smoothed on its own and LookAt then applies m_camUp as the
                // roll.
                transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);

                transform.LookAt(transform.position + transform.forward, m_camUp);
            }
            else if(JalapenoController.GetInstance().JalapenoEnabled())
            {
                UpdateJalapenoCamPos();
            }
            else
            {
                // On the ground the camera chases a yaw that follows the target's velocity; this
                // call may switch the state to NotMoving.
                UpdateGroundCamPosition(m_target.transform.position);

                m_idealFwd = m_target.transform.position - transform.position;
                m_idealFwd.Normalize();

                transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);

                transform.LookAt(transform.position + transform.forward, m_camUp);

                
            }
        }
        else if (m_state == CameraState.JalapenoMoveBehind)
        {
            m_jalblendTime += Time.deltaTime;
            // t passes 0.5 after 0.25 seconds, so at 660 degrees per second the camera swings
            // about 165 degrees around the target before the fire starts.
            float t = m_jalblendTime / 0.5f;
            if (t > 0.5f)
            {
                JalapenoController.GetInstance().SetOnFire();
                ChangeState(CameraState.Moving);
            }

            transform.RotateAround(m_target.transform.position, Vector3.up, m_readjustAngleRate * Time.deltaTime);
        }
        else if (m_state == CameraState.SharkDeath)
        {
            if (m_allowSharkPosUpdate)
            {
                // Holding the position update off leaves the camera where it is while it may still
                // turn toward the target.
                transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, m_sharkBlendMoveRate);
            }
            if (m_deathFollow)
            {
                m_idealFwd = m_target.transform.position - transform.position;
                m_idealFwd.Normalize();

                transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);
            }
        } 
        else if (m_state == CameraState.Splat)
        {
            // Sits 6 units behind the forward captured on entering Splat and 4 units up, so later
            // turns of the target do not move the camera.
            Vector3 wantedPos = m_target.transform.position + (m_cameraForward * -m_puttingDistBehind) + (Vector3.up * m_heightDamp);
            transform.position = Vector3.SmoothDamp(transform.position, wantedPos, ref m_zeroVelocity, m_cameraLookSpeed);

            Vector3 end = m_target.transform.position - transform.position;
            Quaternion wantedRotation = Quaternion.LookRotation(end);
            // The rotation closes a fraction 3 * deltaTime of the remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * 3);
        }
        else if (m_state == CameraState.MoveToEndPosition)
        {
            //NOT USED FOR NOW
        }
        else if (m_state == CameraState.MoveToTallyPosition)
        {
            m_tallyBlendTime += Time.deltaTime;
            float t = m_tallyBlendTime / 0.5f;

            // The end pitch is 30 degrees less than the starting pitch.
            float endYRot = m_oldRotation.eulerAngles.x - 30;

            Vector3 endTally = m_tallyPos;
            endTally.y -= 4.0f;
            // Lerp clamps t, so the camera rises 4 units over 0.5 seconds and holds there until t
            // passes 1.
            transform.position = Vector3.Lerp(endTally, m_tallyPos, t);
            transform.rotation = Quaternion.Euler(Mathf.Lerp(m_oldRotation.eulerAngles.x, endYRot, t), m_oldRotation.eulerAngles.y, m_oldRotation.eulerAngles.z);

            if (t > 1.0f)
            {
                Debug.Log("Limit Reached");
                ChangeState(CameraState.Idle);
            }
        }
        else if (m_state == CameraState.RocketSpawn)
        {
            // Uses the same spot as Boosted but looks straight at the target, with no look-ahead
            // or roll change.
            m_idealPos = m_target.transform.position - (m_target.transform.forward * (m_boostedFollowDist - m_pullInOffset));
            m_idealPos += m_target.transform.up * m_boostedHeightOffset;

            transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, m_initialFastMoveRate);
            Vector3 look = m_target.transform.position;

            m_idealFwd = look - transform.position;
            m_idealFwd.Normalize();

            transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);

        }
        else if (m_state == CameraState.Boosted)
        {
            // Placed behind the target's own forward, not its velocity, and raised along the
            // target's up, so the camera rolls with a rocket.
            m_idealPos = m_target.transform.position - (m_target.transform.forward * (m_boostedFollowDist - m_pullInOffset));
            m_idealPos += m_target.transform.up * m_boostedHeightOffset;

            transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, m_initialFastMoveRate);
            // Aims m_boostedLookAheadDist ahead of the target and m_boostedLookAtHeightOffset
            // above it along the target's up.
            Vector3 look = m_target.transform.position + (m_target.transform.forward * m_boostedLookAheadDist);
            look += m_target.transform.up * m_boostedLookAtHeightOffset;

            m_idealFwd = look - transform.position;
            m_idealFwd.Normalize();

            transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);
            m_camUp = Vector3.SmoothDamp(m_camUp, m_target.transform.up, ref m_camUpVelocity, m_upSmooth);
            transform.LookAt(transform.position + transform.forward, m_camUp);

        }

        switch (m_boostState)
        {
            case BoostFOV.OverShoot:
                //overshoot
                m_desiredFOV = m_initialFOV + m_boostFOV + m_boostBonusFOV;
             
                camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, m_desiredFOV, ref m_velocityFOV, m_overshootFOVBlend);
                m_pullInOffset = Mathf.SmoothDamp(m_pullInOffset, m_overshootPullIn, ref m_velocityPullIn, m_overshootFOVBlend);
                // Within 1 degree of the overshoot angle the blend settles into Desired.
                if (Mathf.Abs(camera.fieldOfView - m_desiredFOV) < 1)
                {
                    m_boostState = BoostFOV.Desired;
                }
                break;
            case BoostFOV.Desired:
                //desired
                m_desiredFOV = m_initialFOV + (RocketItem.GetInstance() != null && RocketItem.GetInstance().IsBoosting() ? m_boostFOV : 0);
                camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, m_desiredFOV, ref m_velocityFOV, m_desiredFOVBlend);
                // Desired relaxes the pull-in back toward m_boostPullIn, using the overshoot blend
                // time.
                m_pullInOffset = Mathf.SmoothDamp(m_pullInOffset, m_boostPullIn, ref m_velocityPullIn, m_overshootFOVBlend);
                break;
        }
    }
    /// <summary>
    /// Runs the new state's setup even when the state has not changed, so repeating a request
    /// restarts it.
    /// </summary>
    private void ChangeState(CameraState state)
    {
        // Leaving Boosted stops the wind; re-entering Boosted stops and then replays it.
        if (m_state == CameraState.Boosted && m_speedWind != null)
            m_speedWind.Stop();

        m_state = state;
        switch (m_state)
        {
            case CameraState.SharkDeath:
                m_camVelocity = Vector3.zero;
                m_currentRotVelocity = Vector3.zero;
                GameManager.GetInstance().WaterDeathFollowCam();
                break;
            case CameraState.ParachuteDeploy:
                break;
            case CameraState.Parachute:
                break;
            case CameraState.Moving:
                {
                    
                    m_initialBlendTime = 0;
                    m_camVelocity = Vector3.zero;
                    m_currentRotVelocity = Vector3.zero;

                    // For the hamster, the camera is rolled so its up matches the cannon base's up
                    // before the flying follow takes over.
                    if (m_target.GetComponent<HamsterTracker>() != null)
                    {
                        transform.LookAt(transform.position + transform.forward, GameManager.GetInstance().GetCannon().GetCannonBase().transform.up);
                    }
                
                }
              
                break;
            case CameraState.Splat:
                // Captured once so the Splat offset stays fixed while the target turns.
                m_cameraForward = m_target.transform.forward;
                break;
            case CameraState.NotMoving:
                // Entering NotMoving hands control to putting.
                if (Putting.GetInstance() != null)
                    Putting.GetInstance().SetPuttingEnabled(true);
                // start putting
                break;
            case CameraState.JalapenoCam:
                Vector3 m_jalUp = m_target.transform.position;
                Vector3 m_jalOffset = m_target.transform.TransformDirection(Vector3.forward) * m_jalCamYOffset;
                Vector3 m_jalBehind = new Vector3(m_jalUp.x, m_jalUp.y + m_jalCamYOffset, m_jalUp.z);
                // With the defaults the camera starts 4 units above the target and 4 units along
                // its forward.
                m_jalCamLookPos = m_jalBehind + m_jalOffset;
                transform.position = m_jalCamLookPos;
                // Random.Range with ints excludes the upper bound, so the index is 0, 1 or 2,
                // giving an orbit of -20, 0 or 20 degrees about the world up.
                m_currentAngle = m_randomAngles[Random.Range(0, m_randomAngles.Length)];
                transform.RotateAround(m_target.transform.position, Vector3.up, m_currentAngle);
                Vector3 look = new Vector3(m_target.transform.position.x, m_target.transform.position.y + m_jalLookYOffset, m_target.transform.position.z);
                transform.LookAt(look);
                break;
            case CameraState.JalapenoMoveBehind:
                m_jalblendTime = 0;
                break;
            case CameraState.MoveToEndPosition:
                {
                    // The camera is placed m_behindOffset along the target's forward and 2 units
                    // above it, and the final LookAt turns it back toward the target.
                    Vector3 m_behindUp = m_target.transform.position;
                    transform.up = m_target.transform.up;
                    m_hamsterFwd = m_target.transform.forward;
                    m_hamsterFwd.y = 0;
                    m_hamsterFwd.Normalize();
                    Vector3 m_behindOffsetHam = m_target.transform.TransformDirection(Vector3.forward) * m_behindOffset;
                    Vector3 m_behind = new Vector3(m_behindUp.x, m_behindUp.y + 2, m_behindUp.z);
                    transform.position = m_behindOffsetHam + m_behind;
                    transform.forward = -m_hamsterFwd;
                    transform.LookAt(m_behindUp);


                }
                break;
            case CameraState.MoveToTallyPosition:
                m_tallyBlendTime = 0;
                break;
            case CameraState.RocketSpawn:
                break;
            case CameraState.Boosted:
                // The rocket view follows the hamster mesh rather than the previous target.
                m_target = HamsterTracker.GetInstance().m_hamsterMesh;
                m_boostState = BoostFOV.OverShoot;
                m_speedWind.Play();
                break;
        }
    }

    /// <summary>
    /// Picks a yaw between the camera's bearing to the target and the target's travel direction,
    /// then places the camera m_puttingFollowDist back along it and 4 units above the target.
    /// </summary>
    private void UpdateGroundCamPosition(Vector3 targetPos)
    {
        if (m_state != CameraState.NotMoving && m_target.rigidbody != null)
        {
            // An exact stop switches to NotMoving and skips positioning for this frame.
            if (m_target.rigidbody.velocity.sqrMagnitude == 0.0f)
            {
                ChangeState(CameraState.NotMoving);
                return;
            }
        }

        if (m_target.rigidbody != null)
        {
            m_direction = m_target.rigidbody.velocity;
        }
        m_direction.Normalize();


        Quaternion newRot = Quaternion.LookRotation(targetPos - transform.position);
        m_currentRotAngle = newRot.eulerAngles.y;
        
        Quaternion wantedRot = Quaternion.LookRotation(m_direction);
        m_wantedRotationAng = wantedRot.eulerAngles.y;


        // The yaw moves a fraction m_rotDamp * deltaTime of the way; at 0.02 seconds a 90 degree
        // gap closes by 0.06 * 90 = 5.4 degrees.
        m_currentRotAngle = Mathf.LerpAngle(m_currentRotAngle, m_wantedRotationAng, m_rotDamp * Time.deltaTime);

        Vector3 currentRot = Quaternion.Euler(0, m_currentRotAngle, 0) * Vector3.forward;
        currentRot = currentRot * m_puttingFollowDist;
       
        m_idealPos = targetPos;
        m_idealPos -= currentRot;
        m_idealPos.y = targetPos.y + 4.0f;

        // A fixed 0.5 second smooth time keeps the ground follow softer than the flying one.
        transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, 0.5f);
    }

    /// <summary>
    /// Follows close behind the target while the jalapeno runs, and backs away instead during the
    /// bounce back.
    /// </summary>
    private void UpdateJalapenoCamPos()
    {


        if (!JalapenoController.m_bounceBack)
        {
            
            // m_behindOffset back along the target's forward and m_jalCamYOffset up along its up,
            // both smoothed with a 0.1 second time.
            m_jalCamLookPos = m_target.transform.position - (m_target.transform.forward * m_behindOffset);
            m_jalCamLookPos += m_target.transform.up * m_jalCamYOffset;
            transform.position = Vector3.SmoothDamp(transform.position, m_jalCamLookPos, ref m_camVelocity, m_camSmoothTime);

            m_idealFwd = m_target.transform.position - transform.position;
            m_idealFwd.Normalize();

            transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_camSmoothTime);

            transform.LookAt(transform.position + transform.forward, m_camUp);
        }
        else
        {
            // During bounce back the camera retreats along its own view direction at
            // m_camZoomOutSpeed units per second, and spin changes are turned off on each of these
            // frames.
            transform.Translate(-transform.forward * Time.deltaTime * m_camZoomOutSpeed, Space.World);
            if (HamsterTracker.GetInstance() != null)
            {
                HamsterTracker.GetInstance().GetComponent<SwipeSpinDirection>().AllowSpinMod(false);
            }
        }

    }

	/// <summary>
	/// True pauses all of Update; MoveToTallyPos sets it back to false.
	/// </summary>
	public void SetStopFollowing(bool val)
	{
		m_stopFollowing = val;
	}

}
