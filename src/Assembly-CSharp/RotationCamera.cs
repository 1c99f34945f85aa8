/*
 * Orbit camera that follows an attached object and is reached through a static instance.
 * EnableRotationCamera takes over the previous camera's pose and stores the offsets, and until it
 * is called Update does nothing. Each frame, touch or right-mouse drags are turned into a yaw
 * offset and a height offset. The camera's target position is then placed behind the object at
 * that yaw, smoothed toward, pulled in front of layer-8 geometry, and pointed at a look-at point.
 * After a drag ends, a countdown zeroes the offsets and starts a blend back; once the camera's yaw
 * matches the object's, GameManager is asked to restore the previous camera.
 */
using UnityEngine;

public class RotationCamera : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so this is null before any instance awakes and holds the most recently awoken
    /// one afterwards.
    /// </summary>
    private static RotationCamera m_instance = null;
    public static RotationCamera GetInstance() { return m_instance; }

    bool m_canRotate = true;
    GameObject m_attachObject;
    float m_offsetDist;
    Vector3 m_offset;
    Vector3 m_targetOffset;

    Vector3 m_currentVelocity = Vector3.zero;
    Vector3 m_finalPos = new Vector3();
    Vector3 m_lookAtPos = new Vector3();
    Vector3 m_objectFwd = new Vector3();
    bool m_instantCamUpdate;

    Vector2 m_startInputPos = Vector2.zero;
    /// <summary>
    /// Yaw offset in degrees, added to the yaw recorded in EnableRotationCamera. The Prev fields
    /// keep the offsets from the start of a drag so that a new drag continues from them.
    /// </summary>
    float m_multiTouchRotY;
    float m_multiTouchPrevRotY;
    float m_multiTouchRotRate = .25f;
    float m_multiTouchHeight;
    float m_multiTouchHeightIdeal;
    float m_multiTouchPrevHeight;
    bool m_multiToouchWaitingToResetCamera = false;
    /// <summary>
    /// Countdown, loaded with 1.75 s when a drag ends; when it runs out the offsets reset.
    /// </summary>
    float m_multiTouchWaitToResetCamera;
    float m_multiTouchWaitToResetCameraDuration = 1.75f;
    float m_multiTouchCamHeight = 1f;
    float m_multiTouchX = 0.3f;
    float m_multiTouchY = 1f;
    float m_multiTouchLookAtHeight = 0.5f;
    float m_multiTouchVelocity;

    bool m_multiTouchReset;
    float m_initialEulerY;
    bool m_blendingToInitial;

    /// <summary>
    /// Copying the previous camera's pose first means smoothing starts from where that camera was,
    /// so there is no visible jump; clearing the flags cancels any pending reset or blend.
    /// </summary>
    public void EnableRotationCamera(Transform prevCamTrans, GameObject attachObj, float offsetDist, Vector3 offset, Vector3 targetOffset, Vector2 startInputPos) {
        transform.position = prevCamTrans.position;
        transform.rotation = prevCamTrans.rotation;

        m_attachObject = attachObj;
        m_offsetDist = offsetDist;
        m_offset = offset;
        m_targetOffset = targetOffset;
        m_startInputPos = startInputPos;
        m_initialEulerY = attachObj.transform.eulerAngles.y;

        m_multiToouchWaitingToResetCamera = false;
        m_blendingToInitial = false;
    }
    void Awake() {
        m_instance = this;
    }

    void Start() {

    }

    void Update() {
        if (m_attachObject == null) {
            return;
        }

        ProcessInput();
        UpdateCameraPositions();

        if (m_blendingToInitial) {
            if (Mathf.Abs(transform.eulerAngles.y - m_attachObject.transform.eulerAngles.y) < .01f) {
                GameManager.GetInstance().RestorePreviousCamera();
            }
        }
    }

    void UpdateCameraPositions() {
        // The reset check runs before the position is calculated, so offsets zeroed this frame
        // affect this frame's position.
        CheckToResetMultiTouchLook();
        CalculateCameraPosition();

        if (m_instantCamUpdate) {
            transform.position = m_finalPos;
        }
        else if (m_canRotate) {
            // SmoothDamp with a 0.1 s smoothing time; m_currentVelocity carries the damping state
            // between frames.
            transform.position = Vector3.SmoothDamp(transform.position, m_finalPos, ref m_currentVelocity, .1f);
        }

        CalculateLookAtPosition();
        // Depenetration uses the look-at point just computed, so it has to come after
        // CalculateLookAtPosition and before LookAt.
        DepenCamera();
        transform.LookAt(m_lookAtPos);
    }

    void CalculateCameraPosition() {
        // Casts down from 2 units above the object against layer 8 only (mask 256); the base
        // position behind the object is rebuilt only when that ray hits.
        Vector3 rayCastPos = m_attachObject.transform.position + Vector3.up * (2);
        Ray ray = new Ray(rayCastPos, Vector3.down);
        RaycastHit hit = new RaycastHit();

        int layerMask = 1 << 8;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
            // Example: initial yaw 90 and a drag offset of 30 give a heading of 120 degrees, and
            // the camera sits m_offsetDist behind the object along that heading.
            Quaternion rotation = Quaternion.Euler(0, m_initialEulerY + m_multiTouchRotY, 0);
            m_objectFwd = rotation * Vector3.forward;
            m_objectFwd.Normalize();
            m_finalPos = m_attachObject.transform.position - m_objectFwd * m_offsetDist;
        }

        m_finalPos += m_attachObject.transform.right * m_offset.x;
        // Scaling by Vector3.up keeps only offset.y as a world-vertical lift, while offset.x is
        // applied along the object's right axis.
        m_finalPos += Vector3.Scale(Vector3.up, m_offset);

        m_finalPos.y += m_multiTouchHeight * m_multiTouchCamHeight;
    }

    void CalculateLookAtPosition() {
        m_lookAtPos = m_attachObject.transform.position;
        m_lookAtPos += m_attachObject.transform.right * m_targetOffset.x;
        m_lookAtPos += Vector3.Scale(Vector3.up, m_targetOffset);

        // Height is smoothed here, after the camera position has already used the old value, so
        // the new height reaches the camera position on the next frame.
        m_multiTouchHeight = Mathf.SmoothDamp(m_multiTouchHeight, m_multiTouchHeightIdeal, ref m_multiTouchVelocity, .1f);
        m_lookAtPos.y += m_multiTouchHeight * m_multiTouchLookAtHeight;
    }

    void DepenCamera() {
        // Casts from the look-at point toward the camera, up to 0.5 beyond the orbit distance. On
        // a hit the camera moves to the hit distance behind the look-at point and is nudged 0.1
        // along the surface normal.
        Ray ray = new Ray(m_lookAtPos, m_finalPos - m_lookAtPos);
        RaycastHit hit = new RaycastHit();

        int layerMask = 1 << 8;

        if (Physics.Raycast(ray, out hit, m_offsetDist + .5f, layerMask)) {
            m_finalPos = m_lookAtPos + -m_objectFwd * hit.distance;
            Vector3 normalOffset = new Vector3(.1f, .1f, .1f);
            m_finalPos += Vector3.Scale(hit.normal, normalOffset);
        }
    }

    void ProcessInput() {
        m_multiTouchReset = false;
        GameManager gm = GameManager.GetInstance();

        if (gm == null) {
            Debug.LogError("GameManager is NULL!!!");
            return;
        }

        if (gm.UseTouch()) {
            if (Input.touchCount == 2) {
                // Two fingers are treated as one gesture at their midpoint, and only the first
                // touch's phase drives the switch.
                Touch t = Input.touches[0];
                Touch t2 = Input.touches[1];
                Vector2 pos = (t.position + t2.position) * .5f;

                switch (t.phase) {
                    case TouchPhase.Began:
                        m_startInputPos = pos;
                        m_multiToouchWaitingToResetCamera = false;
                        break;
                    case TouchPhase.Moved:
                        Vector2 inputPos = pos;
                        // Beyond a 10-pixel deadzone, e.g. a midpoint 40 px right gives yaw prev +
                        // 40*0.25*1 = +10 degrees, and 20 px up gives height prev + 20*-0.25*0.3 =
                        // -1.5, clamped to [-3, 4].
                        if (Vector2.Distance(m_startInputPos, inputPos) > 10f) { // deadzone
                            float offset = (inputPos.x - m_startInputPos.x);
                            m_multiTouchRotY = (m_multiTouchPrevRotY + offset * m_multiTouchRotRate * m_multiTouchY);
                            float heightOffset = (inputPos.y - m_startInputPos.y);
                            m_multiTouchHeightIdeal = (m_multiTouchPrevHeight + heightOffset * -m_multiTouchRotRate * m_multiTouchX);
                            m_multiTouchHeightIdeal = Mathf.Clamp(m_multiTouchHeightIdeal, -3f, 4f);
                        }
                        break;
                    case TouchPhase.Ended:
                        m_multiTouchPrevRotY = m_multiTouchRotY;
                        m_multiTouchPrevHeight = m_multiTouchHeightIdeal;
                        m_multiTouchWaitToResetCamera = m_multiTouchWaitToResetCameraDuration;
                        m_multiToouchWaitingToResetCamera = true;
                        break;
                    case TouchPhase.Stationary:
                    case TouchPhase.Canceled:
                        break;
                }
            }
            else if (Input.touchCount == 1) {
                // A single touch flags an immediate reset, but only if a reset countdown is
                // already pending.
                m_multiTouchReset = true;
            }
            else if ( Input.touchCount < 1 && !m_multiToouchWaitingToResetCamera ) { 
                m_multiTouchPrevRotY = m_multiTouchRotY;
                m_multiTouchPrevHeight = m_multiTouchHeightIdeal;
                m_multiTouchWaitToResetCamera = m_multiTouchWaitToResetCameraDuration;
                m_multiToouchWaitingToResetCamera = true;
            } 
        }
        else {
            if (Input.GetMouseButtonDown(0)) { // allows you to move the char if you drag then click
                m_multiTouchReset = true;
            }

            if (Input.GetMouseButtonDown(1)) {
                m_startInputPos = Input.mousePosition;
                m_multiToouchWaitingToResetCamera = false;
                // DeltaAngle gives the camera's current yaw relative to the initial yaw in the
                // range -180 to 180, so the drag starts from where the camera points; height is
                // seeded to 1.
                m_multiTouchPrevRotY = m_multiTouchRotY = Mathf.DeltaAngle(m_initialEulerY, this.transform.eulerAngles.y);
                m_multiTouchPrevHeight = m_multiTouchHeightIdeal = m_multiTouchCamHeight;
            }
            else if (Input.GetMouseButton(1)) {
                Vector2 inputPos = Input.mousePosition;

                // The mouse uses a 1-pixel deadzone and the opposite vertical sign from touch,
                // with height clamped to [-1, 5].
                if (Vector2.Distance(m_startInputPos, inputPos) > 1f) { // deadzone
                    float offset = (inputPos.x - m_startInputPos.x);
                    m_multiTouchRotY = (m_multiTouchPrevRotY + offset * m_multiTouchRotRate * m_multiTouchY);
                    float heightOffset = (inputPos.y - m_startInputPos.y);
                    m_multiTouchHeightIdeal = (m_multiTouchPrevHeight + heightOffset * m_multiTouchRotRate * m_multiTouchX);
                    m_multiTouchHeightIdeal = Mathf.Clamp(m_multiTouchHeightIdeal, -1f, 5f);
                }
            }
            else if (Input.GetMouseButtonUp(1)) {
                m_multiTouchPrevRotY = m_multiTouchRotY;
                m_multiTouchPrevHeight = m_multiTouchHeightIdeal;
                m_multiTouchWaitToResetCamera = m_multiTouchWaitToResetCameraDuration;
                m_multiToouchWaitingToResetCamera = true;
            }
        }
    }

    void CheckToResetMultiTouchLook() {
        if (m_multiToouchWaitingToResetCamera) {
            m_multiTouchWaitToResetCamera -= Time.deltaTime;

            // The reset fires when the countdown drops below zero or when a reset was flagged this
            // frame; setting m_blendingToInitial lets Update hand control back once the yaws
            // match.
            if (m_multiTouchWaitToResetCamera < 0f || m_multiTouchReset) {
                m_multiToouchWaitingToResetCamera = false;
                m_multiTouchPrevRotY = 0f;
                m_multiTouchPrevHeight = 0f;
                m_multiTouchRotY = 0f;
                m_multiTouchHeightIdeal = 0f;
                m_canRotate = true;
                m_blendingToInitial = true;
            }
        }
    }
}
