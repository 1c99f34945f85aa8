/*
 * Places a camera behind an attach object at m_offsetDist, shifted by m_offset along the object's
 * right and up axes, and aims it at the object plus m_targetOffset. A private state drives each
 * frame: WaitingForStart only looks at the object; BlendToStart eases the camera to a stored start
 * pose and levels the object's pitch; Normal smooth-damps toward the computed position. When the
 * camera's forward strays past m_angleToEdge from the desired forward, EdgeStuck takes over with
 * an angle-dependent smoothing time. DoneAiming and BlendFromFollow settle onto the target and
 * then return to Normal.
 */
using UnityEngine;

public class TMAimCamera : MonoBehaviour {

	/// <summary>
	/// Angles in degrees: EdgeStuck begins above m_angleToEdge, and m_maxEdgeAngle is where its
	/// smoothing time reaches m_maxRotateRate.
	/// </summary>
	public float m_angleToEdge = 25.0f;
	public float m_maxEdgeAngle = 40.0f;
	public GameObject m_attachObject;
	public float m_offsetDist;
	public Vector3 m_offset;
	public Vector3 m_targetOffset;
	/// <summary>
	/// These rates are SmoothDamp smoothing times, so the larger "min" value is the slower follow.
	/// </summary>
	public float m_minRotateRate = 1.2f;
	public float m_maxRotateRate = 0.4f;
	public float m_edgeRotRate;
	public float m_normalRotateRate = 0.2f;
	private Quaternion m_startRot;
	private float	m_angBetween;
	private Quaternion	m_cannonStartRot;

	/// <summary>
	/// The first enum member is zero, so the camera starts in WaitingForStart.
	/// </summary>
	private AimCameraState m_state;
	
	private Vector3 m_finalPos = Vector3.zero;
	private Vector3 m_startPos = Vector3.zero;
	private Vector3 m_lookAtPos = Vector3.zero;
	private Vector3 m_currentVelocity = Vector3.zero;
	
	private Vector3 m_desiredAttachFwd = Vector3.zero;
	private static TMAimCamera m_instance = null;
	
	public static TMAimCamera GetInstance()
	{
		return m_instance;
	}

	public void SetDesiredFwd( Vector3 desiredFwd )
	{
		m_desiredAttachFwd = desiredFwd;
		m_desiredAttachFwd.Normalize();
		// Only leaving Uninitialized changes state here; otherwise just the target direction is
		// updated.
		if( m_state == AimCameraState.Uninitialized )
		{
			m_currentVelocity = new Vector3( 0,0,0 );
			m_state = AimCameraState.DoneAiming;
		}
	}

	public void UpdatePositionInstant()
	{
		CalculateCameraPosition();
		transform.position = m_finalPos;
	}

	public float GetMaxEdgeAngle()
	{
		return m_maxEdgeAngle;
	}

	public void SnapTransform( Vector3 newPos, Vector3 newFwd )
	{
		transform.position = newPos;
		transform.forward = newFwd;
	}

	public void SetAttachObject( GameObject attachObj )
	{
		m_attachObject = attachObj;
		CalculateCameraPosition();
	}

	public void StartAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		m_state = AimCameraState.Normal;
		Debug.Log("AIMCAMERA - NORMAL" );
	}
	
	public void DoneAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		m_state = AimCameraState.DoneAiming;
		Debug.Log("AIMCAMERA - DONE AIMING" );
	}

	public void BlendFromFollow( Vector3 fwd )
	{
		m_desiredAttachFwd = fwd;
		m_state = AimCameraState.BlendFromFollow;
		Debug.Log("AIMCAMERA - BLEND FROM FOLLOW" );
	}

	private enum AimCameraState
	{
		WaitingForStart,
		PositioningToStart,
		Uninitialized,
		Normal,
		EdgeStuck,
		DoneAiming,
		BlendFromFollow,
	}

	public void InitializePosition()
	{

	}
		
	void Awake()
	{
		m_instance = this;
		// Awake reads m_attachObject without a null check, so it must be assigned before the
		// object wakes.
		Vector3 fwd = m_attachObject.transform.forward;
		// Removes the part of the camera's forward along the object's up axis, so the start offset
		// is measured in the object's horizontal plane.
		Vector3 projVec = Vector3.Project( transform.forward, m_attachObject.transform.up );
		fwd = transform.forward - projVec;
		fwd.Normalize();

		m_startPos = m_attachObject.transform.position - fwd * m_offsetDist;
		m_startPos += m_attachObject.transform.right * m_offset.x;
		m_startPos += m_attachObject.transform.up * m_offset.y;
	}

	// Use this for initialization
	void Start () {
		if( m_attachObject == null )
		{
			return;
		}
		
		CalculateCameraPosition();
		CalculateLookAtPosition();

		transform.LookAt( m_lookAtPos, m_attachObject.transform.up );
	}

	// Update is called once per frame
	void Update () {
		if( m_attachObject == null )
		{
			return;
		}

		UpdateCameraPositions();
	}

	private void UpdateCameraPositions()
	{
		// WaitingForStart keeps the cached positions, so BlendToStart can still use the look-at
		// position from the last computed frame.
		if( m_state != AimCameraState.WaitingForStart )
		{
			CalculateCameraPosition();
			CalculateLookAtPosition();
		}

		switch( m_state )
		{
		case AimCameraState.WaitingForStart:
			transform.LookAt( m_attachObject.transform.position );
			break;
		case AimCameraState.Normal:
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate );
			break;
		case AimCameraState.PositioningToStart:
			transform.position = Vector3.SmoothDamp( transform.position, m_startPos, ref m_currentVelocity, m_normalRotateRate );
			// Slerping by a fraction of deltaTime each frame closes part of the gap every frame
			// without snapping.
			transform.rotation = Quaternion.Slerp( transform.rotation, m_startRot, Time.deltaTime * 3.0f );
			m_attachObject.transform.rotation = Quaternion.Slerp( m_attachObject.transform.rotation, m_cannonStartRot, Time.deltaTime * 2.0f );
			break;
		case AimCameraState.EdgeStuck:
			// Lerp clamps its factor: with 25 and 40, an angle of 32.5 gives 0.5 and a smoothing
			// time of 0.8, and angles past 40 stay at 0.4.
			m_edgeRotRate = Mathf.Lerp( m_minRotateRate, m_maxRotateRate, ( m_angBetween - m_angleToEdge ) / ( m_maxEdgeAngle - m_angleToEdge ) );
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_edgeRotRate );
			break;
		case AimCameraState.DoneAiming:
		case AimCameraState.BlendFromFollow:
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate );

			// Within 0.01 units the blend counts as done and normal following resumes.
			if( m_attachObject!= null && Vector3.Distance( transform.position, m_finalPos ) < 0.01f )
			{
				m_state = AimCameraState.Normal;
				Debug.Log("AIMCAMERA - NORMAL" );
			}
			break;
		default:
			break;
		}

		if( m_state != AimCameraState.WaitingForStart && m_state != AimCameraState.PositioningToStart )
		{
			// BlendFromFollow aims using world up opposite to gravity instead of the object's
			// tilted up axis.
			transform.LookAt( m_lookAtPos, m_state == AimCameraState.BlendFromFollow ? -Physics.gravity.normalized : m_attachObject.transform.up );
		}
	}

	// calculates the camera attach position in world space
	// based on its forward direction, up direction,
	// and attach object's position
	private void CalculateCameraPosition()
	{
		Vector3 fwd = m_attachObject.transform.forward;

		switch( m_state )
		{
		case AimCameraState.Normal:
		{
			Vector3 projVec = Vector3.Project( transform.forward, m_attachObject.transform.up );
			fwd = transform.forward - projVec;
			fwd.Normalize();

			m_angBetween = Vector3.Angle( transform.forward, m_desiredAttachFwd );
			if( m_angBetween > m_angleToEdge )
			{
				// Zeroing the velocity restarts the damping under the new smoothing time.
				m_currentVelocity = new Vector3(0,0,0);
				m_state = AimCameraState.EdgeStuck;
				Debug.Log("AIMCAMERA - EDGESTUCK" );
			}
			break;
		}
		case AimCameraState.EdgeStuck:
		{
			m_angBetween = Vector3.Angle( transform.forward, m_desiredAttachFwd );
			if( m_attachObject != null && m_angBetween <= m_angleToEdge )
			{
				m_state = AimCameraState.Normal;
				Debug.Log("AIMCAMERA - NORMAL" );
			}
			break;
		}
		case AimCameraState.DoneAiming:
			break;
		case AimCameraState.BlendFromFollow:
			// The direction from BlendFromFollow is used as given, without flattening.
			fwd = m_desiredAttachFwd;
			break;
		default:
			break;
		}

		// With the object at the origin, unrotated, fwd (0,0,1), m_offsetDist 10 and m_offset
		// (2,3), the result is (2,3,-10).
		m_finalPos = m_attachObject.transform.position - fwd * m_offsetDist;
		m_finalPos += m_attachObject.transform.right * m_offset.x;
		m_finalPos += m_attachObject.transform.up * m_offset.y;
	}

	private void CalculateLookAtPosition()
	{
		if( m_attachObject == null )
		{
			return;
		}

		m_lookAtPos = m_attachObject.transform.position;

		m_lookAtPos += m_attachObject.transform.right * m_targetOffset.x;
		m_lookAtPos += m_attachObject.transform.up * m_targetOffset.y;
	}

	// raycast from look at position to camera position
	// and adjust position to avoid intersection
	private void DepenCamera()
	{
		Ray ray = new Ray( m_lookAtPos, m_finalPos - m_lookAtPos );
		RaycastHit info;
		// Only colliders on layer 8 stop the ray.
		int mask = 1 << 8;

		if( Physics.Raycast( ray, out info, m_offsetDist + 0.5f, mask ) )
		{
			// On a hit, the camera moves to one unit off the surface along its normal.
			m_finalPos = info.point + info.normal * 1.0f;
		}
	}

	public void BlendToStart()
	{
		m_startRot = Quaternion.LookRotation( m_lookAtPos - m_startPos );
		
		// Keeps the object's yaw and roll and sets its pitch to zero.
		m_cannonStartRot = Quaternion.Euler( 0, m_attachObject.transform.eulerAngles.y, m_attachObject.transform.eulerAngles.z );

		m_state = AimCameraState.PositioningToStart;
	}
}
