/*
 * Places and aims a camera behind an attached object, using either the cannon or the putting
 * offsets. Each frame, CalculateCameraPosition picks the horizontal direction to offset along and
 * may switch state. CalculateLookAtPosition builds the point to look at. UpdateCameraPositions
 * then eases the camera toward the result with SmoothDamp, at a rate that depends on the state.
 * SetDesiredFwd, StartAiming, DoneAiming and BlendFromFollow set the forward used for the edge
 * test, and the last three also set the state.
 */
using UnityEngine;

public class AimCamera : MonoBehaviour 
{
    public GameObject m_attachObject;

    // use cannon position and offset
    public float m_offsetDist;   // distance from object
    public Vector3 m_offset;
    public Vector3 m_targetOffset;

    // use putting position and offset
    public float m_puttingOffsetDist; // distance from object
    public Vector3 m_puttingOffset;
    public Vector3 m_puttingTargetOffset;
   
    /// <summary>
    /// Angles are in degrees between the camera's forward and m_desiredAttachFwd. The rates are
    /// SmoothDamp smooth times in seconds, so smaller catches up faster. EdgeStuck slides from
    /// m_minRotateRate at m_angleToEdge to m_maxRotateRate at m_maxEdgeAngle.
    /// </summary>
    public float m_angleToEdge = 25.0f;
    public float m_maxEdgeAngle = 40.0f;
    public float m_minRotateRate = 1.2f;
    public float m_maxRotateRate = 0.4f;
    public float m_normalRotateRate = 0.2f;
    public float m_edgeRotRate;

    Vector3 m_finalPos = Vector3.zero;
    Vector3 m_lookAtPos = Vector3.zero;
    Vector3 m_currentVelocity = Vector3.zero;
    float m_angBetween;
    bool m_useCannonOffsets = true;

    Vector3 m_desiredAttachFwd = Vector3.zero;

    /// <summary>
    /// Starts as Uninitialized, the enum's default. UpdateCameraPositions has no case for it, so
    /// the camera only turns to look and does not move until a state-setting method runs.
    /// </summary>
    private AimCameraState m_state;
    private enum AimCameraState
    {
        Uninitialized,
        Normal,
        EdgeStuck,
        DoneAiming,
        BlendFromFollow
    }
    private static AimCamera m_instance = null;
    public static AimCamera GetInstance() { return m_instance; }

    /// <summary>
    /// Stores the normalized target forward for the edge test. Only from Uninitialized does it also
    /// change state, to DoneAiming, which eases the camera in and then hands over to Normal.
    /// </summary>
    public void SetDesiredFwd(Vector3 desiredFwd)
    {
        m_desiredAttachFwd = desiredFwd;
        m_desiredAttachFwd.Normalize();

        if (m_state == AimCameraState.Uninitialized)
        {
            m_currentVelocity = Vector3.zero;
            m_state = AimCameraState.DoneAiming;
        }
    }

    public bool IsUsingCannon()
    {
        return m_useCannonOffsets;
    }

    public void UpdatePositionInstant()
    {
        CalculateCameraPosition();
        this.transform.position = m_finalPos;
    }

    public float GetMaxEdgeAngle()
    {
        return m_maxEdgeAngle;
    }
    
    public void SnapTransform(Vector3 newPos, Vector3 newFwd)
    {
        this.transform.position = newPos;
        this.transform.forward = newFwd;
    }

    public void SetAttachObject(GameObject attachObj, bool useCannonOffsets)
    {
        m_attachObject = attachObj;
        m_useCannonOffsets = useCannonOffsets;

        CalculateCameraPosition();
        this.transform.position = m_finalPos;
    }

    public void StartAiming()
    {
        m_desiredAttachFwd = m_attachObject.transform.forward;
        m_state = AimCameraState.Normal;
    }
    public void DoneAiming()
    {
        m_desiredAttachFwd = m_attachObject.transform.forward;
        m_state = AimCameraState.DoneAiming;
    }
    public void BlendFromFollow(Vector3 fwd)
    {
        m_desiredAttachFwd = fwd;
        m_state = AimCameraState.BlendFromFollow;
    }

    public void InitializePosition()
    {
        Start();
    }
	// Use this for initialization
    void Awake ()
    {
        m_instance = this;
	}

	// Use this for initialization
	void Start ()
    {
        if (GameManager.GetInstance().IsTitleScreen())
        {
            m_offsetDist = 8;
            m_offset = new Vector3(0, 4, 0);
            m_targetOffset = new Vector3(0, 1, 0);
        }
	
        if (m_attachObject == null)
        {
            return;
        }
        CalculateCameraPosition();
        CalculateLookAtPosition();
        this.transform.position = m_finalPos;
        this.transform.LookAt(m_lookAtPos, m_attachObject.transform.up);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_attachObject == null)
        {
            return;
        }

        UpdateCameraPositions();
	}

    void UpdateCameraPositions()
    {
        CalculateCameraPosition();
        CalculateLookAtPosition();

        switch(m_state)
        {
            case AimCameraState.Normal:
                this.transform.position = Vector3.SmoothDamp(this.transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate);
                break;
            case AimCameraState.EdgeStuck:
                // Mathf.Lerp clamps its factor to 0..1. With the defaults, 25 degrees gives 1.2,
                // 32.5 gives a factor of (32.5-25)/(40-25)=0.5 and so 0.8, and 40 or more gives
                // 0.4: the further past the edge, the faster the swing back.
                m_edgeRotRate = Mathf.Lerp(m_minRotateRate, m_maxRotateRate, (m_angBetween - m_angleToEdge) / (m_maxEdgeAngle - m_angleToEdge));
                this.transform.position = Vector3.SmoothDamp(this.transform.position, m_finalPos, ref m_currentVelocity, m_edgeRotRate);
                break;
            case AimCameraState.DoneAiming:
            case AimCameraState.BlendFromFollow:
                this.transform.position = Vector3.SmoothDamp(this.transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate);
                if (m_attachObject != null && Vector3.Distance(this.transform.position, m_finalPos) < 0.01f)
                {
                    m_state = AimCameraState.Normal;
                }
                break;
        }
        
        // While blending from the follow camera, up is world up, opposite to gravity; in every
        // other state it is the attached object's up.
        this.transform.LookAt(m_lookAtPos, m_state == AimCameraState.BlendFromFollow ? -Physics.gravity.normalized : m_attachObject.transform.up);
    }

    void CalculateCameraPosition()
    {
        // Default offset direction is the object's forward, used unchanged by EdgeStuck,
        // DoneAiming and Uninitialized, so those states pull the camera directly behind the
        // object.
        Vector3 fwdForOffset = m_attachObject.transform.forward;

        switch(m_state)
        {
            case AimCameraState.Normal:
                // project this onto the attach up
                Vector3 projToUp = Vector3.Project(this.transform.forward, m_attachObject.transform.up);
                fwdForOffset = this.transform.forward - projToUp;
                fwdForOffset.Normalize();

                m_angBetween = Vector3.Angle(this.transform.forward, m_desiredAttachFwd);
                // Past m_angleToEdge the camera is swung behind the object in EdgeStuck, and it
                // comes back to Normal once the angle is within the limit again.
                if (m_angBetween > m_angleToEdge)
                {
                    m_currentVelocity = Vector3.zero;
                    m_state = AimCameraState.EdgeStuck;
                }
                break;
            case AimCameraState.EdgeStuck:
                m_angBetween = Vector3.Angle(this.transform.forward, m_desiredAttachFwd);
                // fall back out
                if (m_attachObject != null && m_angBetween <= m_angleToEdge)
                {
                    m_state = AimCameraState.Normal;
                }
                break;
            case AimCameraState.DoneAiming:
                break;
            case AimCameraState.BlendFromFollow:
                fwdForOffset = m_desiredAttachFwd; 
                break;
        }

        // offset the cam position
        m_finalPos = m_attachObject.transform.position - fwdForOffset * (m_useCannonOffsets ? m_offsetDist : m_puttingOffsetDist);
        m_finalPos += m_attachObject.transform.right * (m_useCannonOffsets ? m_offset.x : m_puttingOffset.x);
        m_finalPos += m_attachObject.transform.up * (m_useCannonOffsets ? m_offset.y : m_puttingOffset.y);
    }

    void CalculateLookAtPosition()
    {
        if (m_attachObject == null)
        {
            return;
        }
        m_lookAtPos = m_attachObject.transform.position;
        m_lookAtPos += m_attachObject.transform.right * (m_useCannonOffsets ? m_targetOffset.x : m_puttingTargetOffset.x);
        m_lookAtPos += m_attachObject.transform.up * (m_useCannonOffsets ? m_targetOffset.y : m_puttingTargetOffset.y);
    }

    void DepenCamera()
    {
        Ray cameraRay = new Ray(m_lookAtPos, m_finalPos - m_lookAtPos);
        RaycastHit hit;
        hit = new RaycastHit();

        int layerMask = 1 << 8;

        if (Physics.Raycast(cameraRay, out hit, (m_useCannonOffsets ? m_offsetDist : m_puttingOffsetDist) + 0.5f, layerMask))
        {
                    m_finalPos = hit.point + hit.normal * 1.0f;
        }
    }
}
