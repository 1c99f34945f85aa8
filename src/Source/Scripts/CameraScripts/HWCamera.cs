using UnityEngine;

public class HWCamera : MonoBehaviour
{
	public GameObject m_attachObject;
	
	public float m_angleToEdge = 25.0f;
	public float m_maxEdgeAngle = 40.0f;
	
	public float m_minRotateRate = 1.2f;
	public float m_maxRotateRate = 0.4f;
	public float m_normalRotateRate = 0.2f;
	public float m_edgeRotRate;
	
	Vector3 m_finalPos = Vector3.zero;
	Vector3 m_lookAtPos = Vector3.zero;
	
	Vector3 m_currentVelocity = Vector3.zero;
	
	public float m_offsetDist;
	public Vector3 m_offset;
	public Vector3 m_targetOffset;

	public float m_puttingOffsetDist;
	public Vector3 m_puttingOffset;
	public Vector3 m_puttingTargetOffset;

	bool m_useCannonOffsets = true;

	float m_angBetween;
	
	enum HWCameraState
	{
		Uninitialized,
		Normal,
		EdgeStuck,
		DoneAiming,
		BlendFromFollow
	}
	
	HWCameraState m_state;
	
	Vector3 m_desiredAttachFwd = Vector3.zero;
	
	static HWCamera m_instance = null;
	
	public static HWCamera GetInstance()
	{
		return m_instance; 
	}
	
	public void SetDesiredFwd(Vector3 desiredFwd)
	{
		m_desiredAttachFwd = desiredFwd;
		m_desiredAttachFwd.Normalize();
		
		//Pair down the velocity if the camera hasn't started yet
		if(m_state == HWCameraState.Uninitialized)
		{
			m_currentVelocity = Vector3.zero;
			Debug.Log("HWCamera Done");
			m_state = HWCameraState.DoneAiming;
		}
	}

	public bool IsUsingCannon()
	{
		return m_useCannonOffsets;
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
	
	public void SnapTransform(Vector3 newPos, Vector3 newFwd)
	{
		transform.position = newPos;
		transform.forward = newFwd;
		m_currentVelocity = Vector3.zero;
	}
	
	public void SetAttachObject(GameObject attachObj, bool useCannonOffsets)
	{
		m_attachObject = attachObj;
		m_useCannonOffsets = useCannonOffsets;
		CalculateCameraPosition ();
		transform.position = m_finalPos;
	}
	
	public void StartAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		Debug.Log("HWCamera Normal");
		m_state = HWCameraState.Normal;
	}
	
	public void DoneAiming()
	{
		m_desiredAttachFwd = m_attachObject.transform.forward;
		Debug.Log("HWCamera Done");
		m_state = HWCameraState.DoneAiming;
	}
	
	public void BlendFromFollow(Vector3 fwd)
	{
		m_desiredAttachFwd = fwd;
		Debug.Log("HWCamera Blend");
		m_state = HWCameraState.BlendFromFollow;
	}
	
	public void InitializePosition()
	{
		Start();
	}
	
	void Awake()
	{
		m_instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		if(m_attachObject == null)
		{
			SetAttachObject(HWHamster.GetInstance().gameObject, false);
		}
		
		CalculateCameraPosition ();
		CalculateLookAtPosition();
		transform.position = m_finalPos;
		transform.LookAt (m_lookAtPos, m_attachObject.transform.up);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_attachObject == null)
		{
			SetAttachObject(HWHamster.GetInstance().gameObject, false);
		}

		UpdateCameraPositions();
	}

	void UpdateCameraPositions()
	{
		CalculateCameraPosition ();
		CalculateLookAtPosition();
		
		switch(m_state)
		{
		case HWCameraState.Normal:
			//Move normally
			transform.position = Vector3.SmoothDamp(transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate);
			break;
		case HWCameraState.EdgeStuck:
			//Determine the rate we should follow to lag efficiently
			m_edgeRotRate = Mathf.Lerp(m_minRotateRate, m_maxRotateRate, (m_angBetween - m_angleToEdge) / (m_maxEdgeAngle - m_angleToEdge));
			
			//Rotate with the normal angle
			transform.position = Vector3.SmoothDamp(transform.position, m_finalPos, ref m_currentVelocity, m_edgeRotRate);
			break;
		case HWCameraState.DoneAiming:
		case HWCameraState.BlendFromFollow:
			//Move the ball from normal and edge movement to not aiming until we 'reach' the next point
			transform.position = Vector3.SmoothDamp(transform.position, m_finalPos, ref m_currentVelocity, m_normalRotateRate);
			
			//If we have 'reached', move back to normal state
			//This can be null if the prince ball isn't on, so make sure it exists
			if(m_attachObject != null && Vector3.Distance(transform.position, m_finalPos) < 0.01f)
			{
				Debug.Log ("HWCamera Normal");
				m_state = HWCameraState.Normal;
			}
			break;
		}

		transform.LookAt (m_lookAtPos, m_state == HWCameraState.BlendFromFollow ? -Physics.gravity.normalized : m_attachObject.transform.up);
	}
	
	void CalculateCameraPosition()
	{
		Vector3 fwd = m_attachObject.transform.forward;
		
		switch(m_state)
		{
		case HWCameraState.Normal:
			//Calculate forward normal
			Vector3 realativeVec = Vector3.Project(transform.forward, m_attachObject.transform.up);
			fwd = transform.forward - realativeVec;
			fwd.Normalize ();
			
			//Determine our angle from the desired position
			m_angBetween = Vector3.Angle(transform.forward, m_desiredAttachFwd);
			
			//If we are outside of our defined edge angle, we need to make the camera settle
			if(m_angBetween > m_angleToEdge)
			{
				//Reset the overall velocity while we're at this edge
				m_currentVelocity = Vector3.zero;
				Debug.Log ("HWCamera Edge");
				m_state = HWCameraState.EdgeStuck;
			}
			break;
		case HWCameraState.EdgeStuck:
			//Determine our angle from the desired position
			m_angBetween = Vector3.Angle(transform.forward, m_desiredAttachFwd);
			
			//If we are back in the zone, move back to normal state
			if(m_attachObject != null && m_angBetween <= m_angleToEdge)
			{
				Debug.Log ("HWCamera Normal");
				m_state = HWCameraState.Normal;
			}
			break;
		case HWCameraState.DoneAiming:
			break;
		case HWCameraState.BlendFromFollow:
			fwd = m_desiredAttachFwd;
			break;
		}
		
		m_finalPos = m_attachObject.transform.position - (fwd * (m_useCannonOffsets ? m_offsetDist : m_puttingOffsetDist));
		m_finalPos += m_attachObject.transform.right * (m_useCannonOffsets ? m_offset.x : m_puttingOffset.x);
		m_finalPos += m_attachObject.transform.up * (m_useCannonOffsets ? m_offset.y : m_puttingOffset.y);
	}
	
	void CalculateLookAtPosition()
	{
		m_lookAtPos = m_attachObject.transform.position;
		
		m_lookAtPos += m_attachObject.transform.right * (m_useCannonOffsets ? m_targetOffset.x : m_puttingTargetOffset.x);
		m_lookAtPos += m_attachObject.transform.up * (m_useCannonOffsets ? m_targetOffset.y : m_puttingTargetOffset.y);
	}
	
	//Pushes the camera in if there is geometry in between it and the ball
	void DepenCamera()
	{
		Ray camToBallRay = new Ray(m_lookAtPos, m_finalPos - m_lookAtPos);
		RaycastHit camToBallHit = new RaycastHit();
		
		float dist = (m_useCannonOffsets ? m_offsetDist : m_puttingOffsetDist) + 0.5f;
		
		if(Physics.Raycast(camToBallRay, out camToBallHit, dist, 1 << 8))
		{
			m_finalPos = camToBallHit.point + (camToBallHit.normal * 1);
		}
	}
}
