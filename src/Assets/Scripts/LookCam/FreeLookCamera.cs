/*
 * Runs a free-look camera as a state machine that Update steps once per frame.
 * EnableFreeLookCamera copies the previous camera's pose and picks a destination: either the pose
 * saved at the last return, or the terrain point below found by a raycast. It then enters a
 * transition that blends into Looking. From Looking, one touch or the left button enters FwdBkwd
 * (moving over the terrain), and two touches or the right button enter Rotating (yaw and pitch). A
 * short tap, or the return timer running out outside the tutorial, enters Returning. Returning
 * blends back to the original pose and calls GameManager.RestorePreviousCamera, while ChangeState
 * resets timers and blends and toggles the HUD, banner ads and tutorial steps.
 */
using UnityEngine;

public class FreeLookCamera : MonoBehaviour {

    // singleton
    static FreeLookCamera m_instance = null;
    /// <summary>
    /// Returns the instance stored by Awake, which is null until an Awake has run.
    /// </summary>
    public static FreeLookCamera GetInstance() { return m_instance; }

    // camera FSM
    enum FreeLookCameraState {
        /// <summary>
        /// Transitioning and TransitioningUsingOldPos run the same per-frame blend. They differ
        /// only in how EnableFreeLookCamera chooses the destination, and in that only Transitioning
        /// plays the tutorial reward on entry.
        /// </summary>
        Transitioning,
        TransitioningUsingOldPos,
        Looking,
        FwdBkwd,
        Rotating,
        Returning
    }
    
    // orientation
    public float m_pitchAngle;
    /// <summary>
    /// Yaw in degrees. It is seeded from transform.eulerAngles.y on entering Rotating and then
    /// grows with horizontal drags; unlike m_pitchAngle it is never clamped.
    /// </summary>
    float m_rotAngle;

    // movement and rotation speed
    public float m_movepowerPerScreenPercent = 100.0f;
    /// <summary>
    /// Degrees of turn per unit of screen-fraction drag. For example, a purely horizontal drag of a
    /// quarter of the screen width gives 0.25 * 75 = 18.75 degrees of yaw.
    /// m_movepowerPerScreenPercent does the same for FwdBkwd, in world units.
    /// </summary>
    public float m_rotatepowerPerScreenPercent = 75.0f;
    /// <summary>
    /// m_moveSmooth and m_rotSmooth are SmoothDamp smooth times in seconds for position and for the
    /// forward vector. m_transitionSmooth is the smooth time for the blend factor used by the
    /// transitions and by Returning.
    /// </summary>
    public float m_moveSmooth = 0.25f;
    public float m_rotSmooth = 0.1f;
    public float m_transitionSmooth = 0.5f;

    // returning
    public float m_returnTimer = 3.0f;
    /// <summary>
    /// Seconds the current press has been held in FwdBkwd or Rotating. A release under 0.15 s
    /// counts as a tap that starts Returning.
    /// </summary>
    float m_touchTimer;

    // touch
    bool m_useTouch;

    // camera state
    Vector3 m_originalPos = Vector3.zero;
    /// <summary>
    /// m_originalPos and m_originalRot hold the previous camera's pose, set by
    /// EnableFreeLookCamera. Returning blends back to them and finishes when it is within 0.01
    /// units of m_originalPos.
    /// </summary>
    Quaternion m_originalRot = Quaternion.identity;
    /// <summary>
    /// The far end of the rotation blend. During the transitions it is the target look rotation
    /// built from m_desiredFwd; during Returning it is the rotation the camera had when Returning
    /// began.
    /// </summary>
    Quaternion m_oldRot = Quaternion.identity;

    /// <summary>
    /// Target position that Looking, FwdBkwd and Rotating SmoothDamp toward. Raycasts in FwdBkwd
    /// keep it on the CameraTerrain layer.
    /// </summary>
    Vector3 m_desiredPos = Vector3.zero;
    /// <summary>
    /// Target forward vector. Each of the moving states SmoothDamps the camera's forward toward it.
    /// </summary>
    Vector3 m_desiredFwd = Vector3.zero;

    /// <summary>
    /// m_lastLookPos and m_lastLookFwd store the pose at the moment Returning starts. A later
    /// EnableFreeLookCamera call with useOldPos resumes from them.
    /// </summary>
    Vector3 m_lastLookPos = Vector3.zero;
    Vector3 m_lastLookFwd = Vector3.zero;

    /// <summary>
    /// SmoothDamp velocity state shared by Looking, FwdBkwd and Rotating, so motion carries on
    /// smoothly when the state changes. It is never reset.
    /// </summary>
    Vector3 m_moveVelocity = Vector3.zero;
    Vector3 m_rotVelocity = Vector3.zero;
    
    // for pan/rotate
    Vector2 m_lastFrameTouchPos = Vector2.zero;
    /// <summary>
    /// Where the current press began. FwdBkwd compares the release point with it to tell a tap from
    /// a drag. m_lastFrameTouchPos holds the previous frame's point, for per-frame deltas.
    /// </summary>
    Vector2 m_initialTouchPos = Vector2.zero;

    // return tap
    bool m_returnTapStarted = false;

    // is this the first look after AI?
    bool m_firstLook = true;

    // tutorial
    bool m_tutorialEnable = false;
    /// <summary>
    /// Each tutorial flag enables the reaction to one tutorial step: enabling free look, looking
    /// around, rotating or returning.
    /// </summary>
    bool m_tutorialLookAround = false;
    bool m_tutorialRotate = false;
    bool m_tutorialReturn = false;

    // interpolation
    float m_blendT;
    /// <summary>
    /// m_blendT goes from 0 toward 1 by SmoothDamp during the transitions and Returning. Both it
    /// and its velocity are reset to 0 on entering those states.
    /// </summary>
    float m_blendVelocity;

    // current return
    float m_currentReturn;

    // current state
    FreeLookCameraState m_state;
    float m_stateTime;

    // tutorial functions
    public void SetTutorialEnableFreeLook(bool val) {
        m_tutorialEnable = val;
    }

    public void SetTutorialLookAround(bool val) {
        m_tutorialLookAround = val;
    }

    public void SetTutorialRotate(bool val) {
        m_tutorialRotate = val;
    }

    public void SetTutorialReturn(bool val) {
        m_tutorialReturn = val;
    }

    // enable control
    public void EnableFreeLookCamera(Transform prevCamTrans, bool useOldPos) {

        // update position
        this.transform.position = prevCamTrans.position;
        // The camera starts exactly on the previous camera's pose, so the first blended frame
        // shows no jump.
        this.transform.rotation = prevCamTrans.rotation;
        
        // set camera state
        m_originalPos = prevCamTrans.position;
        m_originalRot = prevCamTrans.rotation;
        
        // With useOldPos, the destination is the pose saved when the camera last entered
        // Returning. Otherwise the destination is the terrain below, looking level along the
        // current heading.
        if (useOldPos) {

            // set destination to old position
            m_desiredPos = m_lastLookPos;
            m_desiredFwd = m_lastLookFwd;
            
            // enter transition using old state
            ChangeState(FreeLookCameraState.TransitioningUsingOldPos);

        } else {

            // do raycast
            RaycastHit hit;
            Vector3 rayPos = transform.position;
            rayPos.y = 1000;
            // The ray starts at height 1000 above the camera's x and z and runs 2000 units along
            // gravity, against the CameraTerrain layer only. If it misses, m_desiredPos keeps
            // whatever value it already had.
            if (Physics.Raycast(rayPos, Physics.gravity.normalized, out hit, 2000, 1 << LayerMask.NameToLayer("CameraTerrain"))) {

                m_desiredPos = hit.point;
                
            }
            
            // set destination to center
            m_desiredFwd = Quaternion.LookRotation(transform.forward, -Physics.gravity.normalized) * Vector3.forward;
            
            // enter transition
            ChangeState(FreeLookCameraState.Transitioning);

        }

    }

    // Use this for initialization
    void Awake () {

        // singleton
        m_instance = this;

    }

    // Use this for initialization
    void Start () {

        // touch mode
        m_useTouch = GameManager.GetInstance().UseTouch();

    }
	
	// Update is called once per frame
	void Update () {

        // update state
        UpdateState();

    }

    /// <summary>
    /// Advances whichever state is active. Branches that call ChangeState and then return skip the
    /// rest of that frame's work, so the new state's per-frame logic starts on the next frame.
    /// </summary>
    void UpdateState() {

        m_stateTime += Time.deltaTime;

        switch (m_state) {
            case FreeLookCameraState.Transitioning:
                
                // c = a + (b - a) * t, a = originalPos, b = desiredPos, t = blendFactor
                m_blendT = Mathf.SmoothDamp(m_blendT, 1.0f, ref m_blendVelocity, m_transitionSmooth);
                // Position moves linearly between the two points while m_blendT eases, so the
                // motion speeds up and slows down. Rotation slerps from m_originalRot toward
                // m_oldRot with the same factor. The transition ends when the camera is within 0.1
                // units and the dot of forward with m_desiredFwd exceeds 0.99 (about 8 degrees).
                transform.position = Vector3.Lerp(m_originalPos, m_desiredPos, m_blendT);
                transform.rotation = Quaternion.Slerp(m_originalRot, m_oldRot, m_blendT);

                // are we there yet?
                if (Vector3.Distance(transform.position, m_desiredPos) < 0.1f && Vector3.Dot(transform.forward, m_desiredFwd) > 0.99f) {

                    // move to looking
                    ChangeState(FreeLookCameraState.Looking);

                }

                break;

            // Same per-frame blend and end test as Transitioning. Only the destination chosen in
            // EnableFreeLookCamera differs.
            case FreeLookCameraState.TransitioningUsingOldPos:
                
                // c = a + (b - a) * t, a = originalPos, b = desiredPos, t = blendFactor
                m_blendT = Mathf.SmoothDamp(m_blendT, 1.0f, ref m_blendVelocity, m_transitionSmooth);
                transform.position = Vector3.Lerp(m_originalPos, m_desiredPos, m_blendT);
                transform.rotation = Quaternion.Slerp(m_originalRot, m_oldRot, m_blendT);

                // are we there yet?
                if (Vector3.Distance(transform.position, m_desiredPos) < 0.1f && Vector3.Dot(transform.forward, m_desiredFwd) > 0.99f) {

                    // move to looking
                    ChangeState(FreeLookCameraState.Looking);

                }

                break;

            case FreeLookCameraState.Looking:

                // smooth move position
                transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_moveVelocity, m_moveSmooth);
                // The forward vector is smoothed and then applied with LookAt, using the reverse
                // of gravity as up, so the camera never rolls.
                Vector3 lookFwd = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_rotVelocity, m_rotSmooth);
                transform.LookAt(transform.position + lookFwd, -Physics.gravity.normalized);

                // decerement return timer
                m_currentReturn -= Time.deltaTime;
                // The countdown runs only while in Looking and is refilled on every entry to
                // Looking. After m_returnTimer seconds (3 by default) without input, the camera
                // returns, except during the tutorial.
                if (m_currentReturn < 0 && !GameManager.GetInstance().IsInTutorial()) {
                    ChangeState(FreeLookCameraState.Returning);
                }
                
                // move forward/backward
                bool usingFwd = false;
                bool usingUpDown = false;

                // One touch or the left button chooses moving; two touches or the right button
                // chooses rotating. With the mouse, the left button is checked first, so holding
                // both buttons moves.
                if (m_useTouch) {
                    if (Input.touchCount == 1) {
                        usingFwd = true;
                    } else if (Input.touchCount == 2) {
                        usingUpDown = true;
                    }
                } else {
                    if (Input.GetMouseButton(0)) {
                        usingFwd = true;
                    } else if (Input.GetMouseButton(1)) {
                        usingUpDown = true;
                    }
                }

                bool stopped = false;
                if (!usingFwd && !usingUpDown) {
                    stopped = true;
                }

                // While the tutorial's enable step is active, input cannot leave Looking.
                // AdvanceTutorial is called on a frame with nothing pressed.
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialEnable) {

                    // only trigger when user releases
                    usingFwd = false;
                    usingUpDown = false;

                    if (stopped) {

                        // advance tutorial
                        GameManager.GetInstance().AdvanceTutorial();

                    }
                        

                }

                if (usingFwd) {

                    // Plays the step-complete sound and hides the help before FwdBkwd begins, once
                    // the tutorial's look-around step is active.
                    if (GameManager.GetInstance().IsInTutorial() && m_tutorialLookAround) {

                        // reward
                        LookCamTutorial.GetInstance().GetComponent<AudioClipPlayer>().PlaySound("StepComplete_Once");

                        LookCamTutorial.GetInstance().HideCurrentHelp();
                    
                    }

                    ChangeState(FreeLookCameraState.FwdBkwd);

                }

                if (usingUpDown) {

                    // Same reward as above, for the tutorial's rotate step.
                    if (GameManager.GetInstance().IsInTutorial() && m_tutorialRotate) {

                        // reward
                        LookCamTutorial.GetInstance().GetComponent<AudioClipPlayer>().PlaySound("StepComplete_Once");

                        LookCamTutorial.GetInstance().HideCurrentHelp();

                    }

                    ChangeState(FreeLookCameraState.Rotating);

                }

                break;

            // touchPos defaults to last frame's point, so a frame without a moving touch or held
            // button gives a zero delta and no movement.
            case FreeLookCameraState.FwdBkwd:

                // bring forward based on touch position
                Vector2 touchPos = m_lastFrameTouchPos;

                // keep up/down looking
                bool stoppedFwd = false;

                if (m_useTouch) {

                    // A second finger switches straight to Rotating without finishing the tap
                    // test.
                    if (Input.touchCount == 2) {

                        ChangeState(FreeLookCameraState.Rotating);
                        return;

                    } else if (Input.touchCount == 1) {

                        // Moved and Stationary frames add to the hold time and take the finger's
                        // position. Ended marks the release and shows the tutorial help again.
                        if (Input.GetTouch(0).phase == TouchPhase.Moved || 
                            Input.GetTouch(0).phase == TouchPhase.Stationary) {
                            
                            m_touchTimer += Time.deltaTime;
                        
                            Touch myTouch = Input.touches[0];

                            touchPos = myTouch.position;

                        } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {

                            stoppedFwd = true;

                            if (GameManager.GetInstance().IsInTutorial()) {
                                LookCamTutorial.GetInstance().ShowCurrentHelp();
                            }

                        }

                    }

                } else {

                    // The right button takes priority here and switches to Rotating. The left
                    // button then drives movement, and its release marks the stop.
                    if (Input.GetMouseButton(1)) {

                        ChangeState(FreeLookCameraState.Rotating);
                        return;

                    } else if (Input.GetMouseButton(0)) {

                        m_touchTimer += Time.deltaTime;

                        touchPos = Input.mousePosition;

                    } else if (Input.GetMouseButtonUp(0)) {

                        stoppedFwd = true;

                        if (GameManager.GetInstance().IsInTutorial()) {
                            LookCamTutorial.GetInstance().ShowCurrentHelp();
                        }

                    }

                }
                
                // The pixel delta is divided by the screen size to give screen fractions, then
                // split into a magnitude and a direction. For example, a 108 px upward drag on a
                // 1080-high screen gives (0, 0.1); its magnitude is 0.1, and 0.1 * 100 moves 10
                // units along forward. A zero delta stays zero after Normalize.
                Vector2 touchDiff = touchPos - m_lastFrameTouchPos;
                
                Vector2 fwdScreen = GameManager.GetInstance().GetScreenSize();
                touchDiff.x /= fwdScreen.x;
                touchDiff.y /= fwdScreen.y;

                float fwdMag = touchDiff.magnitude;
                touchDiff.Normalize();

                // The frame's point is saved before the release check, so the next press continues
                // from here.
                m_lastFrameTouchPos = touchPos;

                // stopped looking?
                if (stoppedFwd) {

                    // Tap test: held under 0.15 s and released within 10% of the screen of where
                    // the press began. Anything else goes back to Looking.
                    Vector2 touchDiffInitial = touchPos - m_initialTouchPos;
                
                    touchDiffInitial.x /= fwdScreen.x;
                    touchDiffInitial.y /= fwdScreen.y;
                
                    // return if it was just a tap
                    if (m_touchTimer < 0.15f && touchDiffInitial.magnitude < 0.1f) {

                        // During the tutorial, a tap returns only while the return step is active.
                        if (GameManager.GetInstance().IsInTutorial()) {

                            if (m_tutorialReturn) {
                                ChangeState(FreeLookCameraState.Returning);
                            }

                        } else {
                            ChangeState(FreeLookCameraState.Returning);
                        }

                    } else {

                        // look again
                        ChangeState(FreeLookCameraState.Looking);

                    }

                    return;

                }

                float viewMovement = m_movepowerPerScreenPercent * fwdMag;

                // Forward includes pitch, so a drag pushes the target along the view direction.
                // The raycast that follows drops it back onto the terrain, so the camera moves
                // along the ground.
                Vector3 forwardMovement = transform.forward*touchDiff.y*viewMovement + transform.right*touchDiff.x*viewMovement;

                m_desiredPos += forwardMovement;

                // do raycast
                RaycastHit hit;
                // The ray is cast straight down from height 1000, with no length limit, at the
                // target's new x and z. A hit snaps the target to the terrain and eases the camera
                // toward it. A miss cancels the step by making the current position the target.
                Vector3 rayPos = m_desiredPos;
                rayPos.y = 1000;
                if (Physics.Raycast(rayPos, Vector3.down, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("CameraTerrain"))) {

                    m_desiredPos = hit.point;

                    // update smooth interpolation
                    transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_moveVelocity, m_moveSmooth);

                } else {
                    m_desiredPos = transform.position;
                }

                Vector3 fwdLookFwd = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_rotVelocity, m_rotSmooth);
                transform.LookAt(transform.position + fwdLookFwd, -Physics.gravity.normalized);

                break;
            
            case FreeLookCameraState.Rotating:

                // rotate based on right thumb position
                bool stoppedRot = false;
                // As in FwdBkwd, the point defaults to last frame's, so frames without rotation
                // input add no turn.
                Vector2 rotTouchPos = m_lastFrameTouchPos;

                if (m_useTouch) {

                    // A return tap needs a Began phase seen while rotating. A finger left over
                    // from the two-finger gesture therefore cannot trigger a return, because entry
                    // to Rotating clears m_returnTapStarted.
                    if (Input.touchCount == 1) {

                        // return tap
                        if (Input.GetTouch(0).phase == TouchPhase.Began) {
                            m_returnTapStarted = true;
                        }

                        if (m_returnTapStarted) {

                            if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                                Input.GetTouch(0).phase == TouchPhase.Stationary) {
                            
                                m_touchTimer += Time.deltaTime;

                            } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {

                                // A tap shorter than 0.15 s starts Returning. A longer hold clears
                                // the flag, so that touch can't count as a tap again.
                                if (m_touchTimer < 0.15f) {

                                    if (GameManager.GetInstance().IsInTutorial()) {

                                        if (m_tutorialReturn) {
                                            ChangeState(FreeLookCameraState.Returning);
                                        }

                                    } else {
                                        ChangeState(FreeLookCameraState.Returning);
                                    }

                                    

                                    return;

                                } else {

                                    // mark end of return
                                    m_returnTapStarted = false;

                                }


                            }

                        }

                    } else if (Input.touchCount == 2) {

                        // take average
                        rotTouchPos = (Input.GetTouch(0).position + Input.GetTouch(1).position)*0.5f;

                    }

                    // Fewer than two touches marks the stop. The state still waits to go back to
                    // Looking until the view has caught up with m_desiredFwd.
                    if (Input.touchCount < 2)
                    {
                        stoppedRot = true;
                    }

                } else {

                    // With the mouse, a quick left click (under 0.15 s) returns, and the right
                    // button supplies the rotation point. Releasing the right button marks the
                    // stop.
                    if (Input.GetMouseButton(0)) {

                        m_touchTimer += Time.deltaTime;

                    } else if (Input.GetMouseButtonUp(0)) {

                        // return if it was a just a tap
                        if (m_touchTimer < 0.15f) {

                            if (GameManager.GetInstance().IsInTutorial()) {

                                if (m_tutorialReturn) {
                                    ChangeState(FreeLookCameraState.Returning);
                                }

                            } else {
                                ChangeState(FreeLookCameraState.Returning);
                            }

                            return;

                        }

                    } else if (Input.GetMouseButton(1)) {

                        rotTouchPos = Input.mousePosition;

                    }

                    if (!Input.GetMouseButton(1)) {

                        stoppedRot = true;

                    }

                }

                // Normalized exactly as in FwdBkwd, so the turn angle is
                // m_rotatepowerPerScreenPercent times the screen fraction dragged.
                Vector2 rotTouchDiff = rotTouchPos - m_lastFrameTouchPos;
                
                Vector2 rotScreen = GameManager.GetInstance().GetScreenSize();
                rotTouchDiff.x /= rotScreen.x;
                rotTouchDiff.y /= rotScreen.y;
                float rotMag = rotTouchDiff.magnitude;
                rotTouchDiff.Normalize();

                m_lastFrameTouchPos = rotTouchPos;

                float viewRot = m_rotatepowerPerScreenPercent * rotMag;

                m_rotAngle += rotTouchDiff.x * viewRot;
                // Screen y grows upward and a negative Euler x looks up, so subtracting makes an
                // upward drag tilt the view up. Pitch is clamped to ±80 degrees so the view never
                // reaches straight up or down.
                m_pitchAngle -= rotTouchDiff.y * viewRot;
                m_pitchAngle = Mathf.Clamp(m_pitchAngle, -80, 80);

                m_desiredFwd = Quaternion.Euler(m_pitchAngle, m_rotAngle, 0) * Vector3.forward;

                // update smooth interpolation
                transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_moveVelocity, m_moveSmooth);
                Vector3 rotLookFwd = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_rotVelocity, m_rotSmooth);
                // The position keeps easing toward m_desiredPos while the view turns. Rotating
                // hands back to Looking only when input has stopped and the dot of forward with
                // m_desiredFwd exceeds 0.99.
                transform.LookAt(transform.position + rotLookFwd, -Physics.gravity.normalized);

                // stopped rotating?
                if (Vector3.Dot(transform.forward, m_desiredFwd) > 0.99f && stoppedRot) {
                    ChangeState(FreeLookCameraState.Looking);
                }

                break;
            
            case FreeLookCameraState.Returning:

                // c = a + (b - a) * t, a = lastLookPos, b = originalPos, t = blendFactor
                m_blendT = Mathf.SmoothDamp(m_blendT, 1.0f, ref m_blendVelocity, m_transitionSmooth);
                // Blends from the pose saved on entering Returning back to the previous camera's
                // pose. Control goes back to the game camera once the camera is within 0.01 units
                // of m_originalPos.
                transform.position = Vector3.Lerp(m_lastLookPos, m_originalPos, m_blendT);
                transform.rotation = Quaternion.Slerp(m_oldRot, m_originalRot, m_blendT);
                
                // are we there yet?
                if (Vector3.Distance(transform.position, m_originalPos) < 0.01f) {

                    // return control to game camera
                    GameManager.GetInstance().RestorePreviousCamera();

                }

                break;
        }

    }

    /// <summary>
    /// Sets the new state and runs its entry work: timers, blend values, touch anchors, HUD and
    /// banner toggles, and tutorial steps. The old state is kept so Looking can set m_firstLook and
    /// decide tutorial progress. The entry work runs on every call, even if the state is unchanged.
    /// </summary>
    void ChangeState(FreeLookCameraState newState) {

        // m_currentReturn is read before it is refilled below. A value above m_returnTimer - 0.15
        // means less than 0.15 s of Looking has counted down. When that holds with m_firstLook
        // set, m_touchTimer starts at 0.2, already past the 0.15 s tap limit, so a press begun
        // then does not count as a return tap.
        FreeLookCameraState oldState = m_state;

        // change state
        m_state = newState;

        // did we used used just to view the current hole?
        if (m_currentReturn > (m_returnTimer - 0.15f) && m_firstLook) {

            // then quickly return to aim from this mode
            m_touchTimer = 0.2f;
        
        } else {

            // Otherwise the hold timer starts from zero for the new press.
            m_touchTimer = 0.0f;

        }

        m_stateTime = 0;

        switch (m_state) {
            // Entry refills the return timer, shows a banner if AdMobManager exists, and hides the
            // HUD's coin, hole, lives, par and shots elements.
            case FreeLookCameraState.Transitioning:

                // reset return
                m_currentReturn = m_returnTimer;

                // advertising
                if (AdMobManager.Instance != null) {
                    AdMobManager.Instance.ShowBannerAd();
                }

                // hide sand wedge button
                HUD.GetInstance().ToggleGUICoinsObjects(false);

                // hide hole objects
                HUD.GetInstance().ToggleHoleObjects(false);

                // hide extra lives
                HUD.GetInstance().ToggleLivesObjects(false);

                // hide par
                HUD.GetInstance().ToggleParText(false);

                // hide shots
                HUD.GetInstance().ToggleShotsText(false);

                // blend positions and rotations
                m_blendT = 0.0f;
                // The blend starts at rest from 0, so the SmoothDamp eases out of the original
                // pose.
                m_blendVelocity = 0;

                // The blend's target rotation looks along m_desiredFwd with the reverse of gravity
                // as up, matching the LookAt up vector used in Looking.
                m_oldRot = Quaternion.LookRotation(m_desiredFwd, -Physics.gravity.normalized);

                // tutorial
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialEnable) {

                    // reward
                    LookCamTutorial.GetInstance().GetComponent<AudioClipPlayer>().PlaySound("StepComplete_Once");

                    LookCamTutorial.GetInstance().HideCurrentHelp();

                }

                break;

            // Same entry work as Transitioning, without the tutorial reward.
            case FreeLookCameraState.TransitioningUsingOldPos:
                
                // reset return
                m_currentReturn = m_returnTimer;

                // advertising
                if (AdMobManager.Instance != null) {
                    AdMobManager.Instance.ShowBannerAd();
                }

                // hide sand wedge button
                HUD.GetInstance().ToggleGUICoinsObjects(false);

                // hide hole objects
                HUD.GetInstance().ToggleHoleObjects(false);

                // hide extra lives
                HUD.GetInstance().ToggleLivesObjects(false);

                // hide par
                HUD.GetInstance().ToggleParText(false);

                // hide shots
                HUD.GetInstance().ToggleShotsText(false);

                // blend positions and rotations
                m_blendT = 0.0f;
                m_blendVelocity = 0;

                m_oldRot = Quaternion.LookRotation(m_desiredFwd, -Physics.gravity.normalized);

                break;
            
            // m_firstLook is true only when Looking follows one of the transitions, and false
            // after FwdBkwd or Rotating.
            case FreeLookCameraState.Looking:
                
                // first look in return sequence?
                m_firstLook = (oldState == FreeLookCameraState.Transitioning || oldState == FreeLookCameraState.TransitioningUsingOldPos);

                // reset return
                m_currentReturn = m_returnTimer;

                // tutorial
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialLookAround) {

                    // The look-around and rotate tutorial steps advance only when Looking is
                    // entered from the state they teach.
                    if (oldState == FreeLookCameraState.FwdBkwd) {

                        // advance tutorial
                        GameManager.GetInstance().AdvanceTutorial();

                    }
                        
                }

                if (GameManager.GetInstance().IsInTutorial() && m_tutorialRotate) {

                    if (oldState == FreeLookCameraState.Rotating) {

                        // advance tutorial
                        GameManager.GetInstance().AdvanceTutorial();

                    }

                }

                break;

            // Entry hides tutorial help and anchors the press point.
            case FreeLookCameraState.FwdBkwd:

                // tutorial
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialLookAround) {

                    // hide help
                    LookCamTutorial.GetInstance().HideCurrentHelp();
                    
                }

                // remember position
                Vector2 touchPos = Vector2.zero;
                // Input.touches[0] is read here because entry from Looking happens only when
                // exactly one touch is down.
                if (m_useTouch) {

                    Touch myTouch = Input.touches[0];

                    touchPos = myTouch.position;

                } else {
                    touchPos = Input.mousePosition;
                }
                
                // Both anchors start at the press point, so the first frame's delta is zero and
                // the tap test measures from here.
                m_lastFrameTouchPos = touchPos;
                m_initialTouchPos = touchPos;

                break;

            case FreeLookCameraState.Rotating:

                // remember position
                Vector2 rotTouchPos = Vector2.zero;
                // Entries come from frames with two touches or the right button held, which these
                // branches match.
                if (m_useTouch) {

                    if (Input.touchCount == 2) {

                        // take average
                        rotTouchPos = (Input.GetTouch(0).position + Input.GetTouch(1).position)*0.5f;

                    }

                } else {

                    if (Input.GetMouseButton(1)) {

                        rotTouchPos = Input.mousePosition;
                    
                    }

                }
                
                m_lastFrameTouchPos = rotTouchPos;
                m_initialTouchPos = rotTouchPos;
                // Cleared so that only a touch that begins while rotating can count as a return
                // tap.
                m_returnTapStarted = false;

                // eulerAngles.x lies between 0 and 360, so values above 80 are moved down by 360.
                // For example, 350 (looking up 10 degrees) becomes -10, which fits the ±80 pitch
                // range used by Rotating.
                float initialFwdAngle = transform.eulerAngles.x;
                if (initialFwdAngle < -80.0f) {
                    initialFwdAngle += 360.0f;
                } else if (initialFwdAngle > 80.0f) {
                    initialFwdAngle -= 360.0f;
                }
                m_pitchAngle = initialFwdAngle;
                // Yaw starts from the current heading, so rotation continues from the present view
                // without a jump.
                m_rotAngle = transform.eulerAngles.y;

                // tutorial
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialRotate) {

                    // hide help
                    LookCamTutorial.GetInstance().HideCurrentHelp();

                }

                break;

            case FreeLookCameraState.Returning:

                // Entry hides the banner, shows the HUD elements hidden on transition, and saves
                // the current pose for a later useOldPos resume.
                if (AdMobManager.Instance != null) {
                    AdMobManager.Instance.HideBannerAd();
                }

                // show move to swing gui
                HUD.GetInstance().ToggleGUICoinsObjects(true);

                // show hole objects
                HUD.GetInstance().ToggleHoleObjects(true);

                // show extra lives
                HUD.GetInstance().ToggleLivesObjects(true);

                // show par
                HUD.GetInstance().ToggleParText(true);

                // show shots
                HUD.GetInstance().ToggleShotsText(true);

                // remember last look
                m_lastLookPos = transform.position;
                m_lastLookFwd = transform.forward;

                // initialize blending
                m_blendT = 0.0f;
                // The blend restarts from 0, and m_oldRot takes the current rotation, so the slerp
                // back to m_originalRot begins at the present view.
                m_blendVelocity = 0.0f;

                // old rotation
                m_oldRot = transform.rotation;

                // Reaching Returning completes the tutorial's return step.
                if (GameManager.GetInstance().IsInTutorial() && m_tutorialReturn) {

                    GameManager.GetInstance().AdvanceTutorial();

                }

                break;

        }
    }


}
