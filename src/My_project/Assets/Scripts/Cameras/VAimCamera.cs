using UnityEngine;

public class VAimCamera : MonoBehaviour 
{
	private static VAimCamera m_instance = null;

	public static VAimCamera GetInstance()
	{
		return m_instance;
	}

	public GameObject m_attachObject;		// Object the camera is attached to.
	
	public float m_offsetDist;				// How far behind the camera is from the attachee.
	public Vector3 m_offset;				// The x & y offset the camera has from the attachee.
	public Vector3 m_targetOffset;			// Where the focus is relative to the attachee.
	
	public float m_angleToEdge = 25;		// How far off the hamster can face from ring forward.
	public float m_maxEdgeAngle = 40;		// Limit of hamster rotation from forward.
	public float m_minRotateRate = 1.2f;	// Quickest camera movement towards edge camera.
	public float m_maxRotateRate = 0.4f;	// Slowest camara movement towards edge camera.
	public float m_normalRotateRate = 0.2f;	// Normal rotate rate, and out of bounds bias.
	public float m_edgeRotRate;				// Current rotate rate.

	private float m_angBetween;				// Angle between the hamsters forward and ring forward.

	private enum AimCameraState
	{
		Uninitialized,
		Normal,
		EdgeStuck,
		DoneAiming,
		BlendFromFollow
	}

	private Vector3 m_finalPos = Vector3.zero;
	private Vector3 m_lookAtPos = Vector3.zero;
	private Vector3 m_currentVelocity = Vector3.zero;

	private Vector3 m_desiredAttachFwd = Vector3.zero;
	private AimCameraState m_state;

	// Sets what direction we want to be facing.
	public void SetDesiredFwd( Vector3 desiredFwd )
	{
		m_desiredAttachFwd = desiredFwd;
		m_desiredAttachFwd.Normalize();
		
		// If we're not moving, start attaching.
		if( m_state == AimCameraState.Uninitialized )
		{
			m_currentVelocity = Vector3.zero;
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
	
	public void SetAttachObject( GameObject attachObj)
	{
		m_attachObject = attachObj;
		CalculateCameraPosition();
		transform.position = m_finalPos;
	}
	
	public void StartAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		m_state = AimCameraState.Normal;
		Debug.Log ( "AIMCAMERA - NORMAL" );
	}

	public void DoneAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		m_state = AimCameraState.DoneAiming;
		Debug.Log ( "AIMCAMERA - DONE AIMING" );
	}
	
	public void BlendFromFollow( Vector3 fwd )
	{
		m_desiredAttachFwd = fwd;
		m_state = AimCameraState.BlendFromFollow;
		Debug.Log ( "AIMCAMERA - BLEND FROM FOLLOW" );
	}
	
	public void InitializePosition()
	{
		Start();
	}

	// Use this for initialization
	void Awake() 
	{
		m_instance = this;
	}

	void Start()
	{
		if( m_attachObject == null )
		{
			return;
		}
		
		CalculateCameraPosition();
		CalculateLookAtPosition();
		
		transform.position = m_finalPos;
		transform.LookAt( m_lookAtPos, m_attachObject.transform.up );
	}

	// Update is called once per frame
	void Update () 
	{
		if( m_attachObject == null )
		{
			return;			
		}

		UpdateCameraPositions();
	}
	
	void UpdateCameraPositions()
	{
		CalculateCameraPosition();
		CalculateLookAtPosition();
		
		switch( m_state )
		{
		case AimCameraState.Normal:
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate );
			break;
			
		case AimCameraState.EdgeStuck:
			m_edgeRotRate = Mathf.Lerp( m_minRotateRate, m_maxRotateRate, ( m_angBetween - m_angleToEdge ) / ( m_maxEdgeAngle - m_angleToEdge ) );
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_edgeRotRate );
			break;
			
		case AimCameraState.DoneAiming:
		case AimCameraState.BlendFromFollow:
			transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate );

			if( m_attachObject != null && Vector3.Distance( transform.position, m_finalPos ) < 0.01f )
			{
				m_state = AimCameraState.Normal;
				Debug.Log ( "AIMCAMERA - NORMAL" );
			}
			break;
		}
		
		transform.LookAt( m_lookAtPos, ( m_state == AimCameraState.BlendFromFollow ) ? ( -Physics.gravity.normalized ) : m_attachObject.transform.up );
	}

	// Calculates the position of the camera given the ring, hamster, and state. 
	void CalculateCameraPosition()
	{
		Vector3 atchFwd = m_attachObject.transform.forward;
		
		switch( m_state )
		{
		case AimCameraState.Normal:
			Vector3 projVec = Vector3.Project( transform.forward, m_attachObject.transform.up );
			atchFwd = transform.forward - projVec;
			atchFwd.Normalize();
			
			m_angBetween = Vector3.Angle( transform.forward, m_desiredAttachFwd );
			if (m_angBetween > m_angleToEdge)
			{
				m_currentVelocity = Vector3.zero;
				m_state = AimCameraState.EdgeStuck;
				Debug.Log ( "AIMCAMERA - EDGESTUCK" );
			}
			break;
		case AimCameraState.EdgeStuck:
			m_angBetween = Vector3.Angle( transform.forward, m_desiredAttachFwd );
			if( ( m_attachObject != null ) && m_angBetween <= m_angleToEdge )
			{
				m_state = AimCameraState.Normal;
				Debug.Log ( "AIMCAMERA - NORMAL" );
			}
			break;
		case AimCameraState.DoneAiming:
			break;
		case AimCameraState.BlendFromFollow:
			// If we're blending in from following, we want to use the forward we started with.
			atchFwd = m_desiredAttachFwd;
			break;
		}
		
		m_finalPos = m_attachObject.transform.position;
		m_finalPos -= ( atchFwd * m_offsetDist );
		
		// Add right offset.
		m_finalPos += ( m_attachObject.transform.right * m_offset.x );

		// Add up offset.
		m_finalPos += ( m_attachObject.transform.up * m_offset.y );
	}

	// Calculates where to focus the camera.
	void CalculateLookAtPosition()
	{
		if( m_attachObject == null )
		{
			return;
		}
		
		// Initially look right at the attachee so we are pointing right on it, but slightly off from our initial position.
		m_lookAtPos = m_attachObject.transform.position;

		// Add right offset.
		m_lookAtPos += ( m_attachObject.transform.right * m_targetOffset.x );

		// Add up offset.
		m_lookAtPos += ( m_attachObject.transform.up * m_targetOffset.y );
	}

	// Still on testing stage.
	void DepenCamera()
	{
		Ray camRay = new Ray( m_lookAtPos, ( m_finalPos - m_lookAtPos ) );
		RaycastHit hit = new RaycastHit();
		int worldLayer = 1 << 8;
		
		if( Physics.Raycast( camRay, out hit, m_offsetDist + 0.5f, worldLayer ) )
		{
			m_finalPos = hit.point + hit.normal;
		}
	}
}
