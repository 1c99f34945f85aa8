/*
 * Controls a cannon the player aims in a target minigame. Awake creates a separate base object,
 * makes this barrel its child and spawns the arc indicator objects. Each Update runs input, then
 * the rotate state, the fire state and the arc fade state, in that order. A touch or click is
 * raycast against one layer to start dragging the aim and against another to fire. Dragging turns
 * the base left and right and tilts the barrel up and down, both within limits. A shot spawns a
 * ball and then locks firing until SetCanFire(true) is called again.
 */
using UnityEngine;

public class TMAimCannon : MonoBehaviour
{
    /// <summary>
    /// Start enters WaitingToStart. RotateToFirstShot enters RotatingToFirstShot, which blends the
    /// base and then calls SetCanFire(true), and that moves it to Idle. Rotating lasts while a drag
    /// is held.
    /// </summary>
    private enum RotateState
    {
        Idle,
        WaitingToStart,
        RotatingToFirstShot,
        Rotating,
        Locked
    }

    private RotateState m_rotateState = RotateState.Locked;
    /// <summary>
    /// A value of -1 means no finger owns the rotation drag. Otherwise it holds the Touch.fingerId,
    /// or 0 for the mouse, that started the drag.
    /// </summary>
    private int m_rotateTouchIdx = -1;

    /// <summary>
    /// Only Idle and Locked exist. ChangeFireState just stores the value, and firing is allowed
    /// only in Idle.
    /// </summary>
    private enum FireState
    {
        Idle,
        Locked,
    }

    private FireState m_fireState = FireState.Locked;

    /// <summary>
    /// UpdateArcState uses this state to fade the indicator objects' material alpha between 0 and
    /// 0.8.
    /// </summary>
    private enum ArcState
    {
        SHOWN,
        FADING_IN,
        FADING_OUT,
        HIDDEN
    }

    public GameObject m_hamsterBallPrefab;
    public GameObject m_muzzleBurstEffectPrefab;
    public GameObject m_shotArcIndicator;
    public GameObject m_cannonBasePrefab;
    public Animation m_cannonAnim;
    public GameObject m_cannonFireAnimEffect;
    private GameObject m_hamsterSkin;
    public Transform m_firePos;

    /// <summary>
    /// CalculateShotArcs spaces samples 0.05 s apart, so 200 samples cover 10 s of flight. The
    /// field is static because it sizes the instance arrays in field initializers.
    /// </summary>
    private static int m_numArcSamples = 200;
    /// <summary>
    /// The five indicators are placed on max-arc samples 1, 4, 7, 10 and 13 (index i*3+1).
    /// </summary>
    private static int m_numIndicatorObj = 5;
    private Vector3[] m_arcPositionsMin = new Vector3[m_numArcSamples];
    private Vector3[] m_arcPositionsMax = new Vector3[m_numArcSamples];

    public float m_arcRotSpeed = 20f;

    public float m_minFireDist;
    public float m_maxFireDist = 50f;
    public float m_minFireVelocity = 15f;
    public float m_maxFireVelocity = 45f;
    public float m_timeToMaxForce = 1f;
    public float m_waitAtMaxTime = 0.5f;
    public float m_touchSampleDistRot = 5f;
    public float m_touchSampleDistPitch = 7f;
    public float m_maxPitchAngle = 60f;
    public float m_minPitchAngle = 10f;

    GameObject[] m_arcShotIndicatorObj = new GameObject[m_numIndicatorObj];

    /// <summary>
    /// The min and max turn and tilt directions are recomputed on every drag frame from the current
    /// camera and base orientation.
    /// </summary>
    Vector3 m_minRotFwd = Vector3.zero;
    Vector3 m_maxRotFwd = Vector3.zero;
    Vector3 m_minPitchFwd = Vector3.zero;
    Vector3 m_maxPitchFwd = Vector3.zero;
    /// <summary>
    /// The barrel must turn by this many degrees before another movement sound plays.
    /// </summary>
    float m_angleDiffToPlaySound = 3f;
    Vector3 m_soundFwd = Vector3.zero;
    Vector3 m_desiredBaseFwd = Vector3.zero;
    Vector3 m_desiredFwd = Vector3.zero;
    /// <summary>
    /// This is the screen-space offset from the touch to where the grabbed object projects. Adding
    /// it while dragging stops the aim from jumping when the drag begins.
    /// </summary>
    Vector2 m_touchOffset = Vector2.zero;

    // New Cannon Stuff
    GameObject m_cannonBase;
    Animation m_cannonBaseMeshAnim;
    GroundClamp m_baseClamp;
    ParticleSystem m_buttonGlowEffect;
    ParticleSystem m_buttonChargeEffect;
    AudioClipPlayer m_audioClipPlayer;
    bool m_playRotateLoop;
    float m_blendTime;
    /// <summary>
    /// When true, the turn direction taken from the drag is flipped before it is applied to the
    /// base.
    /// </summary>
    bool m_inverted;
    /// <summary>
    /// These are the end and start rotations of the RotatingToFirstShot slerp.
    /// </summary>
    Quaternion m_desiredRot;
    Quaternion m_oldRot;

    public GameObject GetCannonBase()
    {
        return m_cannonBase;
    }

    public void LockCannon()
    {
        ChangeRotateState(RotateState.Locked);
        ChangeFireState(FireState.Locked);
    }

    public void SetToIdle()
    {
        ChangeRotateState(RotateState.Idle);
        ChangeFireState(FireState.Idle);
    }

    Vector3 m_startPos;
    /// <summary>
    /// Call this before RotateToFirstShot. It stores the base's ground-aligned rotation as the
    /// blend target, then turns the base to face startPos. RotatingToFirstShot then captures that
    /// facing as m_oldRot and blends back to the stored rotation.
    /// </summary>
    public void SetStartPosition(Vector3 startPos)
    {
        m_baseClamp.AlignToGroundNormal();
        // Calculate start rotation for cannon
        m_desiredRot = m_cannonBase.transform.rotation;
        Vector3 rotateDir = startPos - m_cannonBase.transform.position;
        m_cannonBase.transform.rotation = Quaternion.LookRotation(rotateDir);
        m_baseClamp.AlignToGroundNormal();
        transform.LookAt(startPos);
    }

    public void SetCanFire(bool canFire)
    {
        // Enabling keeps an active drag running, recomputes the arcs from the barrel's current
        // fire position and fades the arc in. Disabling locks only firing, not rotation, and fades
        // the arc out.
        if(canFire)
        {
            gameObject.SetActive(true);
            m_cannonBase.SetActive(true);
            if(m_rotateState != RotateState.Rotating)
                ChangeRotateState(RotateState.Idle);
            ChangeFireState(FireState.Idle);
            m_buttonChargeEffect.Stop();
            m_idleTime = 0f;
            CalculateShotArcs();
            ShowArc();
        }
        else
        {
            m_buttonChargeEffect.Stop();
            ChangeFireState(FireState.Locked);
            HideArc();
        }
    }

    public void LockCannonRotation(bool val)
    {
        if(val)
        {
            ChangeRotateState(RotateState.Locked);
        }
        else
        {
            ChangeRotateState(RotateState.Idle);
        }
    }

    public bool IsIdle()
    {
        // Both state machines must match. A mixed state, such as fire Locked with rotate Idle,
        // reports neither idle nor locked.
        return m_rotateState == RotateState.Idle && m_fireState == FireState.Idle;
    }

    public bool IsLocked()
    {
        // ProcessInput skips all input only when this is true, so locking firing alone still lets
        // the player rotate.
        return m_rotateState == RotateState.Locked && m_fireState == FireState.Locked;
    }

    // Use this for initialization
    void Awake()
    {
        m_audioClipPlayer = GetComponent<AudioClipPlayer>();
        // The base is spawned at this transform and this barrel is then parented to it, so turning
        // the base carries the barrel while the barrel tilts on its own.
        m_cannonBase = Instantiate(m_cannonBasePrefab, transform.position, transform.rotation) as GameObject;
        transform.parent = m_cannonBase.transform;

        m_baseClamp = m_cannonBase.GetComponent<GroundClamp>();
        for(int i = 0; i < m_numIndicatorObj; ++i)
        {
            m_arcShotIndicatorObj[i] = Instantiate(m_shotArcIndicator, transform.position, transform.rotation) as GameObject;
            // Spin speed grows with the index, so indicator 0 does not spin and indicator 4 spins
            // at four times m_arcRotSpeed.
            m_arcShotIndicatorObj [i].GetComponent<Rotator> ().SetRotSpeed (m_arcShotIndicatorObj [i].transform.forward * (float)i * m_arcRotSpeed);
        }

        CalculateShotArcs();
        for(int i = 0; i < m_numIndicatorObj; ++i)
        {
            // With the default 45 velocity and 0.05 s samples, these points sit 2.25 to 29.25
            // units out, which is inside the default 50 straight-line distance. They are then
            // parented to m_firePos so they follow the aim.
            m_arcShotIndicatorObj[i].transform.position = m_arcPositionsMax[i * 3 + 1];
            m_arcShotIndicatorObj[i].transform.parent = m_firePos;
        }

        // These objects are looked up by name, so they must exist in the scene when Awake runs.
        m_buttonGlowEffect = GameObject.Find("ButtonGlow").GetComponent<ParticleSystem>();
        m_buttonChargeEffect = GameObject.Find("ChargeParticle").GetComponent<ParticleSystem>();
        m_buttonGlowEffect.Play();
        m_buttonChargeEffect.Stop();

        m_cannonBaseMeshAnim = GameObject.Find("VMCannonBase").GetComponent<Animation>();
        // The mirror preference defaults to true, which flips the base mesh on x with a -3 scale.
        if(PlayerPrefsX.GetBool("MirrorHorizontal",true))
            m_cannonBaseMeshAnim.transform.localScale = new Vector3(-3f, 3f, 3f);
        else
            m_cannonBaseMeshAnim.transform.localScale = new Vector3(3f, 3f, 3f);
        m_cannonBaseMeshAnim["Off"].wrapMode = WrapMode.Once;
        m_cannonBaseMeshAnim["On"].wrapMode = WrapMode.Once;
        m_cannonBaseMeshAnim.Play("Off");

        m_cannonAnim["Fire"].wrapMode = WrapMode.Once;
        m_cannonAnim["Idle"].wrapMode = WrapMode.Loop;
        m_cannonAnim.CrossFade("Idle");
    }

    // Use this for initialization
    void Start()
    {
        ChangeRotateState(RotateState.WaitingToStart);
    }

    // Update is called once per frame
    void Update()
    {
        ProcessInput();
        UpdateRotateState();
        UpdateFireState();
        UpdateArcState();
    }

    public void SetHamsterSkin(GameObject hamster)
    {
        m_hamsterSkin = hamster;
    }

    private void ProcessInput()
    {
        if(IsLocked())
        {
            HideArc();
            return;
        }

        bool isTouching = false;
        bool isTouchDown = false;
        bool isTouchUp = false;
        Vector3 touchPosition = Vector3.zero;

        // Input is ignored entirely while the aim camera is inactive.
        if(TMAimCamera.GetInstance ().gameObject.activeInHierarchy)
        {
            if(TargetMinigameManager.GetInstance().UseTouch())
            {
                if(Input.touchCount > 0)
                {
                    // Without multi-touch, only the first touch is read.
                    int numTouch = TargetMinigameManager.GetInstance().UseMultiTouch() == true?Input.touchCount:1;
                    for(int i = 0; i < numTouch; ++i)
                    {
	                    Touch currentTouch = Input.GetTouch(i);
	                    // The flags are reset for each touch so one touch's phase does not carry
	                    // over to the next.
	                    isTouching = false;
	                    isTouchDown = false;
	                    isTouchUp = false;
	                    touchPosition = currentTouch.position;
	                    switch (currentTouch.phase) 
	                    {
	                    case TouchPhase.Began:
	                        isTouchDown = true;
	                        break;
	                    case TouchPhase.Moved:
	                    case TouchPhase.Stationary:
	                        isTouching = true;
	                        break;
	                    case TouchPhase.Ended:
	                    case TouchPhase.Canceled:
	                        isTouchUp = true;
	                        break;
	                    }

	                    // The same new press is tested first for rotation and then for firing.
	                    // Each test raycasts its own layer, so one press can start both.
	                    if(isTouchDown)
	                    {
	                        if(m_rotateState == RotateState.Idle)
	                        {
	                            InputCheckRotate(touchPosition, currentTouch.fingerId);
	                        }
	                    }

	                    // If current touch is the same as the touch initiated when the cannon was rotating, update the rotation
	                    if(currentTouch.fingerId == m_rotateTouchIdx && m_rotateState == RotateState.Rotating)
	                    {
	                        InputUpdateRotate(touchPosition, isTouching, isTouchUp);
	                    }

	                    if(isTouchDown)
	                    {
	                        if(m_fireState == FireState.Idle)
	                        {
	                            InputCheckFire(touchPosition, currentTouch.fingerId);
	                        }
	                    }
                    }
                }
                else
                {
                    // With no touches left, an active drag ends. This covers releases the loop
                    // never saw.
                    if(m_rotateState == RotateState.Rotating)
                    {
                        ChangeRotateState(RotateState.Idle);
                    }
                }
            }
            //********************
            //** MOUSE AIM        *
            //********************
            else
            {
                if(Input.GetMouseButtonDown(0))
                {
                    if(m_rotateState == RotateState.Idle)
                    {
                        // The mouse uses index 0 as its finger id.
                        InputCheckRotate(Input.mousePosition, 0);
                    }
                    if(m_fireState == FireState.Idle)
                    {
                        InputCheckFire(Input.mousePosition, 0);
                    }
                }
                else if(Input.GetMouseButton(0))
                {
                    if(m_rotateState == RotateState.Rotating)
                    {
                        InputUpdateRotate(Input.mousePosition, true, false);
                    }
                }
                else if(Input.GetMouseButtonUp(0))
                {
                    if(m_rotateState == RotateState.Rotating)
                    {
                        ChangeRotateState(RotateState.Idle);
                    }
                }
            }
        }
    }

    private void InputCheckRotate(Vector3 touchPos, int touchIndex)
    {
        Ray rayFromCamera = TMAimCamera.GetInstance().gameObject.camera.ScreenPointToRay(touchPos);
        RaycastHit hit = new RaycastHit();
        // Only colliders on layer 24 can start a rotation drag.
        int layerMask = 1 << 24;

        if (Physics.Raycast(rayFromCamera, out hit, Mathf.Infinity, layerMask))
        {
            Plane plane = new Plane();
            // Casts from the hit object back along the barrel's reverse forward onto two planes
            // facing the camera, at the rotate and pitch sample depths. The screen positions of
            // those points set the x and y offsets. InputUpdateRotate converts screen points back
            // to the world at the same depths, so touch plus offset maps back onto the grabbed
            // point. For example, a hit projecting to x=500 with the touch at x=480 gives an x
            // offset of 20.
            Ray raycastBackToCam = new Ray(hit.transform.position, -transform.forward);
            float distance = 0.0f;

            plane.SetNormalAndPosition(TMAimCamera.GetInstance().transform.forward, TMAimCamera.GetInstance().transform.position + TMAimCamera.GetInstance().transform.forward * m_touchSampleDistRot);
            plane.Raycast(raycastBackToCam, out distance);
            Vector3 displayPosRot = raycastBackToCam.origin + raycastBackToCam.direction * distance;
            Vector3 screenPosRot = TMAimCamera.GetInstance().camera.WorldToScreenPoint(displayPosRot);

            plane.SetNormalAndPosition(TMAimCamera.GetInstance().transform.forward, TMAimCamera.GetInstance().transform.position + TMAimCamera.GetInstance().transform.forward * m_touchSampleDistPitch);
            plane.Raycast(raycastBackToCam, out distance);
            Vector3 displayPosPitch = raycastBackToCam.origin + raycastBackToCam.direction * distance;
            Vector3 screenPosPitch = TMAimCamera.GetInstance().camera.WorldToScreenPoint(displayPosPitch);

            m_touchOffset.x = screenPosRot.x - touchPos.x;
            m_touchOffset.y = screenPosPitch.y - touchPos.y;

            m_rotateTouchIdx = touchIndex;
            ChangeRotateState(RotateState.Rotating);
        }
    }

    private void InputUpdateRotate(Vector3 touchPos, bool touching, bool touchUp)
    {
        if(touching)
        {
            touchPos.x += m_touchOffset.x;
            touchPos.y += m_touchOffset.y;

            // Project into the camera's plane instead of the cannon's plane, so that moving the cannon
            //     in screen space doesn't change the perspective by the amount it has already rotated
            touchPos.z = m_touchSampleDistRot;
            Vector3 worldPosRot = TMAimCamera.GetInstance().camera.ScreenToWorldPoint(touchPos);

            // This is the direction from the dragged world point to the base. Removing its part
            // along the base's up axis leaves a flat heading in the base's ground plane.
            Vector3 lookDirectionRot = m_cannonBase.gameObject.transform.position - worldPosRot;
            Vector3 projToCannonPlane = Vector3.Project(lookDirectionRot, m_cannonBase.transform.up);
            m_desiredBaseFwd = lookDirectionRot - projToCannonPlane;

            if (m_inverted == true)
            {
                m_desiredBaseFwd = -1f * m_desiredBaseFwd;
            }

            m_desiredBaseFwd.Normalize();

            // Setting forward can tilt the base off the ground, so it is realigned right away.
            m_cannonBase.transform.forward = m_desiredBaseFwd;
            m_baseClamp.AlignToGroundNormal();

            // The turn limits are the camera forward rotated by plus and minus the camera's max
            // edge angle around the base's up axis.
            m_minRotFwd = Quaternion.AngleAxis(-TMAimCamera.GetInstance().GetMaxEdgeAngle(), m_cannonBase.transform.up) * TMAimCamera.GetInstance().transform.forward;
            m_minRotFwd.Normalize();

            m_maxRotFwd = Quaternion.AngleAxis(TMAimCamera.GetInstance().GetMaxEdgeAngle(), m_cannonBase.transform.up) * TMAimCamera.GetInstance().transform.forward;
            m_maxRotFwd.Normalize();

            // The camera gets the heading without the inversion, so it follows the drag, not the
            // flipped base.
            TMAimCamera.GetInstance().SetDesiredFwd(m_inverted ? m_desiredBaseFwd * -1f : m_desiredBaseFwd);

            // Limit the max and min angle of the cannon 
            if (Vector3.Dot(m_cannonBase.transform.right, m_minRotFwd) > 0f)
            {
                m_cannonBase.transform.LookAt(m_cannonBase.transform.position + m_minRotFwd, m_cannonBase.transform.up);

                m_baseClamp.AlignToGroundNormal();
            }
            else if (Vector3.Dot(m_cannonBase.transform.right, m_maxRotFwd) < 0f)
            {
                m_cannonBase.transform.LookAt(m_cannonBase.transform.position + m_maxRotFwd, m_cannonBase.transform.up);

                m_baseClamp.AlignToGroundNormal();
            }

            // Pitch Setup 
            m_desiredBaseFwd = m_cannonBase.transform.forward;

            // The tilt limits are the base forward rotated by the min and max pitch angles in
            // opposite directions about the base's right axis.
            m_minPitchFwd = Quaternion.AngleAxis(m_minPitchAngle, m_cannonBase.transform.right) * m_cannonBase.transform.forward;
            m_minPitchFwd.Normalize();

            m_maxPitchFwd = Quaternion.AngleAxis(-m_maxPitchAngle, m_cannonBase.transform.right) * m_cannonBase.transform.forward;
            m_maxPitchFwd.Normalize();

            touchPos.z = m_touchSampleDistPitch;
            Vector3 worldPosPitch = TMAimCamera.GetInstance().camera.ScreenToWorldPoint(touchPos);

            Vector3 lookDirectionPitch = m_cannonBase.gameObject.transform.position - worldPosPitch;
            // Removing the part along the base's right axis keeps the barrel in the base's
            // vertical plane, so it only tilts and never turns sideways.
            Vector3 projToRotPlane = Vector3.Project(lookDirectionPitch, m_cannonBase.transform.right);
            m_desiredFwd = lookDirectionPitch - projToRotPlane;
            m_desiredFwd.Normalize();

            transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);

            // If the barrel's up axis points toward a limit direction, the barrel has tilted past
            // it, so it is snapped onto that limit.
            if (Vector3.Dot(transform.up, m_minPitchFwd) > 0f)
            {
                m_desiredFwd = m_minPitchFwd;
                transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);
            }
            else if (Vector3.Dot(transform.up, m_maxPitchFwd) < 0f)
            {
                m_desiredFwd = m_maxPitchFwd;
                transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);
            }
        }
        else if(touchUp)
        {
            ChangeRotateState(RotateState.Idle);
        }
    }

    private void InputCheckFire(Vector3 touchPos, int touchIndex)
    {
        Ray rayFromCamera = TMAimCamera.GetInstance().gameObject.camera.ScreenPointToRay(touchPos);
        RaycastHit hit = new RaycastHit();
        // Only colliders on layer 25 fire. A press fires at once, with no charge step.
        int fireLayerMask = 1 << 25;

        if (Physics.Raycast(rayFromCamera, out hit, Mathf.Infinity, fireLayerMask))
        {
            FireCannon();
        }
    }

    public void RotateToFirstShot()
    {
        ChangeRotateState(RotateState.RotatingToFirstShot);
    }

    private void UpdateRotateState()
    {
        switch(m_rotateState)
        {
            case RotateState.Idle:
                break;
            case RotateState.WaitingToStart:
                break;
            case RotateState.RotatingToFirstShot:
                // Wait until load animation has finished
                if(!m_cannonAnim.IsPlaying("Loading"))
                {
                    if(m_playRotateLoop)
                    {
                        m_playRotateLoop = false;
                        m_audioClipPlayer.PlaySound("Rotate_Loop");
                    }
                    m_blendTime += Time.deltaTime;
                    // The blend takes 2 s. For example, at 60 fps t passes 1 after about 121
                    // frames. Slerp clamps t, so the last frame lands exactly on m_desiredRot.
                    float t = m_blendTime / 2f;
                    m_cannonBase.transform.rotation = Quaternion.Slerp(m_oldRot, m_desiredRot, t);
                    if(t > 1f)
                    {
                        // SetCanFire(true) moves the rotate state to Idle, so this finishing block
                        // runs once.
                        SetCanFire(true);
                        TMHUDController.GetInstance().ToggleHUDItems();
                        TargetMinigameManager.GetInstance().ChangeStateToPlaying();
                        m_audioClipPlayer.StopSound("Rotate_Loop");
                    }
                }
                break;
            case RotateState.Rotating:
                // Plays a movement sound for every 3 degrees the barrel turns. m_soundFwd is then
                // moved up to the current forward.
                if(Vector3.Angle(m_soundFwd, transform.forward) > m_angleDiffToPlaySound)
                {
                    m_soundFwd = transform.forward;
                    m_audioClipPlayer.PlaySound("MoveCannon_Once");
                }
                break;
            case RotateState.Locked:
                break;
        }
    }

    private void ChangeRotateState(RotateState newState)
    {
        // Entry actions run on every call, even when the new state equals the current one.
        m_rotateState = newState;

        switch(m_rotateState)
        {
            case RotateState.Idle:
                TMAimCamera.GetInstance().DoneAiming();
                // Resetting the sound reference here means the next drag measures its first 3
                // degrees from the resting aim.
                m_soundFwd = transform.forward;
                m_rotateTouchIdx = -1;
                break;
            case RotateState.RotatingToFirstShot:
                m_blendTime = 0f;
                m_baseClamp.AlignToGroundNormal();
                // The base is aligned to the ground before its rotation is captured as the slerp
                // start.
                m_oldRot = m_cannonBase.transform.rotation;
                m_playRotateLoop = true;
                break;
            case RotateState.Rotating:
                TMAimCamera.GetInstance().StartAiming();
                break;
            case RotateState.Locked:
                m_rotateTouchIdx = -1;
                break;
        }
    }

    private float m_idleTime = 0f;
    private void UpdateFireState()
    {
        switch(m_fireState)
        {
            case FireState.Idle:
            case FireState.Locked:
                // Whenever neither Fire nor Idle is playing, for example after the Fire clip ends,
                // it cross-fades back to Idle over 0.15 s.
                if (!m_cannonAnim.IsPlaying("Fire") && !m_cannonAnim.IsPlaying("Idle"))
                {
                    m_cannonAnim.CrossFade("Idle", 0.15f);
                }
                break;
        }
    }

    private void ChangeFireState(FireState newState)
    {
        m_fireState = newState;
        switch(m_fireState)
        {
            case FireState.Idle:
            case FireState.Locked:
                break;
        }
    }

    private ArcState m_arcState = ArcState.SHOWN;
    private float m_arcFadeTime = 0f;
    private void UpdateArcState()
    {
        switch(m_arcState)
        {
            case ArcState.FADING_IN:
                m_arcFadeTime += Time.deltaTime;
                // Fades take 1 s. For example, after 0.5 s of fading in, the alpha is 0.4.
                float progress = (m_arcFadeTime / 1f);
                Color matColor = new Color(1f, 1f, 1f);
                matColor.a = Mathf.Clamp01(Mathf.Lerp(0f, 0.8f, progress));
                for(int i = 0; i < m_numIndicatorObj; ++i)
                {
                    // Only the first MeshRenderer under each indicator is tinted.
                    MeshRenderer mr = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
                    if(mr != null)
                        mr.material.SetColor ("_Color", matColor);
                }
                // The state changes only once progress passes 1. The clamp holds alpha at 0.8 on
                // that last frame.
                if(progress > 1f)
                {
                    m_arcState = ArcState.SHOWN;
                }
                break;
            case ArcState.FADING_OUT:
                m_arcFadeTime += Time.deltaTime;
                float progress2 = (m_arcFadeTime / 1f);
                Color matColor2 = new Color(1f, 1f, 1f);
                matColor2.a = Mathf.Clamp01(Mathf.Lerp(0.8f, 0f, progress2));
                for(int i = 0; i < m_numIndicatorObj; ++i)
                {
                    MeshRenderer mr = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
                    if(mr != null)
                        mr.material.SetColor ("_Color", matColor2);
                }
                if(progress2 > 1f)
                {
                    m_arcState = ArcState.HIDDEN;
                }
                break;
            case ArcState.SHOWN:
                break;
            case ArcState.HIDDEN:
                break;
        }
    }

    private void ShowArc()
    {
        // Nothing is restarted if the arc is already fading in or shown. A fade-in started from
        // FADING_OUT begins again from alpha 0, not from the current alpha.
        if(m_arcState != ArcState.FADING_IN && m_arcState != ArcState.SHOWN)
        {
            m_arcFadeTime = 0f;
            m_arcState = ArcState.FADING_IN;
        }
    }

    private void ShowArcInstant()
    {
        Color matColor = new Color(1f, 1f, 1f);
        matColor.a = 0.8f;
        for(int i = 0; i < m_numIndicatorObj; ++i)
        {
            MeshRenderer mr = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
            if(mr != null)
                mr.material.SetColor ("_Color", matColor);
        }

        m_arcFadeTime = 0f;
        // Sets the alpha straight to the shown value and ends any fade in progress.
        m_arcState = ArcState.SHOWN;
    }

    private void HideArc()
    {
        // Nothing is restarted if the arc is already fading out or hidden.
        if(m_arcState != ArcState.FADING_OUT && m_arcState != ArcState.HIDDEN)
        {
            m_arcFadeTime = 0f;
            m_arcState = ArcState.FADING_OUT;
        }
    }

    private void HideArcInstant()
    {
        Color matColor = new Color(1f, 1f, 1f);
        matColor.a = 0f;
        for(int i = 0; i < m_numIndicatorObj; ++i)
        {
            MeshRenderer mr = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
            if(mr != null)
                mr.material.SetColor ("_Color", matColor);
        }

        m_arcFadeTime = 0f;
        // Sets the alpha straight to 0 and ends any fade in progress.
        m_arcState = ArcState.HIDDEN;
    }

    private void FireCannon()
    {
        m_audioClipPlayer.StopSound("ChargingShot_Once");
        // With power fixed at 1, the travel distance is m_maxFireDist and the speed is
        // m_maxFireVelocity. With the defaults these are 50 and 45.
        float power = 1f;
        float linearTravelDistance = m_minFireDist + power * (m_maxFireDist - m_minFireDist);
        GameObject hamsterBall = Instantiate(m_hamsterBallPrefab, m_firePos.position, transform.rotation) as GameObject;
        // The tracker is given the same straight-flight distance that CalculateShotArcs uses
        // before adding gravity.
        hamsterBall.GetComponent<TMHamsterTracker>().SetLinearTravelDistance(linearTravelDistance);

        if(m_hamsterSkin != null)
        {
            // The ball's first child is replaced with a copy of the chosen skin, centered with no
            // local rotation.
            Destroy(hamsterBall.transform.GetChild(0).gameObject);

            GameObject hamster = Instantiate(m_hamsterSkin) as GameObject;
            hamster.transform.parent = hamsterBall.transform;
            hamster.transform.localPosition = Vector3.zero;
            hamster.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        float force = m_minFireVelocity + power * (m_maxFireVelocity - m_minFireVelocity);
        Vector3 forceVec = new Vector3(force, force, force);
        // Scaling forward by a uniform vector gives forward times force, so the ball leaves along
        // the barrel at that speed.
        hamsterBall.rigidbody.velocity = Vector3.Scale(hamsterBall.transform.forward, forceVec);

        GameObject burstEffect = Instantiate(m_muzzleBurstEffectPrefab, m_firePos.position, m_firePos.rotation) as GameObject;
        Destroy(burstEffect, 1.5f);

        m_cannonAnim.CrossFade("Fire");

        GameObject cannonFireEffect = Instantiate(m_cannonFireAnimEffect, m_firePos.position, m_firePos.rotation) as GameObject;

        float fireAnimTime = cannonFireEffect.GetComponent<Animation>()["blast"].length;
        // The effect is destroyed when its blast clip ends.
        Destroy(cannonFireEffect, fireAnimTime);

        m_audioClipPlayer.PlaySound("HeavyShot_Once");

        // Locking firing after each shot allows one shot per SetCanFire(true).
        SetCanFire(false);
    }


    private void CalculateShotArcs()
    {
        // Each sample moves straight along the fire direction at constant speed. Once it passes
        // the min or max fire distance, gravity drop 0.5*g*t² is added, with t counted from that
        // sample. The distance test runs before gravity is added and stops after the first hit.
        float dt = 0.05f;
        bool foundMin = false;
        bool foundMax = false;
        int minIdx = 0;
        int maxIdx = 0;
        for(int i = 0; i < m_numArcSamples; ++i)
        {
            m_arcPositionsMin[i].x = m_firePos.forward.x * m_minFireVelocity * (dt * i) + m_firePos.position.x;
            m_arcPositionsMin[i].y = m_firePos.forward.y * m_minFireVelocity * (dt * i) + m_firePos.position.y;
            m_arcPositionsMin[i].z = m_firePos.forward.z * m_minFireVelocity * (dt * i) + m_firePos.position.z;

            m_arcPositionsMax[i].x = m_firePos.forward.x * m_maxFireVelocity * (dt * i) + m_firePos.position.x;
            m_arcPositionsMax[i].y = m_firePos.forward.y * m_maxFireVelocity * (dt * i) + m_firePos.position.y;
            m_arcPositionsMax[i].z = m_firePos.forward.z * m_maxFireVelocity * (dt * i) + m_firePos.position.z;

            // With the default min distance of 0, sample 0 is at distance 0 and fails the strict
            // test, so the min arc starts to fall at sample 1.
            if(!foundMin && Vector3.Distance(m_firePos.position, m_arcPositionsMin[i]) > m_minFireDist)
            {
                foundMin = true;
                minIdx = i;
            }
            if(foundMin)
            {
                float t = dt * (i - minIdx);
                Vector3 grav = new Vector3(0.5f * Physics.gravity.x * t * t, 0.5f * Physics.gravity.y * t * t, 0.5f * Physics.gravity.z * t * t);
                m_arcPositionsMin[i] += grav;
            }

            // Worked example with the defaults (velocity 45, distance 50, gravity -9.81): the step
            // is 2.25 units, so i=22 is at 49.5 and i=23 at 51.75 starts the drop. At i=33, t is
            // 0.5 and the point sits about 1.23 units lower.
            if(!foundMax && Vector3.Distance(m_firePos.position, m_arcPositionsMax[i]) > m_maxFireDist)
            {   
                foundMax = true;
                maxIdx = i;
            }
            if(foundMax)
            {
                float t = dt * (i - maxIdx);
                Vector3 grav = new Vector3(0.5f * Physics.gravity.x * t * t, 0.5f * Physics.gravity.y * t * t, 0.5f * Physics.gravity.z * t * t); 
                m_arcPositionsMax[i] += grav;             
            }
        }
    }
}
