/*
 * Trails a rigidbody target, fetched from HWHamster in Start, with one camera whose instance Awake
 * stores for GetInstance. Update branches on the state set by SetMoving or SetFlung, and Moving is
 * the default because it is the first enum value. In Moving, UpdateCamPosition swings the camera
 * behind the target's horizontal velocity at a smoothed height, and the view aims ahead along that
 * velocity. In Flung, the camera hangs farther back and looks straight at the target.
 * UpdateInstant jumps to the Moving pose and clears the smoothing velocities.
 */
using UnityEngine;

public class HWFollowCamera : MonoBehaviour 
{
	
	public GameObject m_target;
	
	public enum CameraState
	{
		Moving,
		Flung
	}
	
	public float m_followDist = 10.0f;
	public float m_followHeight = 5.0f;
	public float m_lookAtHeight = 5.0f;
	
	//This information works only for the moving state
	Vector3 m_direction;
	Quaternion m_wantedRotation;
	/// <summary>
	/// Kept between frames, so when the target has no horizontal velocity the camera holds its last
	/// heading; it starts at 0, which is world +z.
	/// </summary>
	float m_wantedRotationAng = 0.0f;
	float m_wantedHeight;
	
	Quaternion m_currentRotation;
	float m_currentRotAngle = 0.0f;
	float m_currentHeight;
	
	Quaternion m_finalRotation;
	
	Vector3 m_idealPos = Vector3.zero;
	Vector3 m_idealFwd = Vector3.zero;
	
	Vector3 m_camVelocity = Vector3.zero;
	
	float m_camSmoothTime = 0.1f;
	float m_flungCamSmooth = 1.0f;
	
	float m_camHeightVelocity = 0.0f;

	public float m_initialRotRate = 0.1f;

	public float m_flungFollowDist = 20.0f;
	
	CameraState m_state;
	
	float m_rotDamp = 3.0f;
	
	Vector3 m_currentRotVelocity = Vector3.zero;
	
	static HWFollowCamera m_instance = null;
	
	public static HWFollowCamera GetInstance()
	{
		return m_instance; 
	}
	
	public void SetMoving()
	{
		ChangeState(CameraState.Moving);	
	}
	
	public void SetFlung()
	{
		ChangeState(CameraState.Flung);	
	}
	
	public void UpdateInstant()
	{
		//Get the ideal position
		UpdateCamPosition();
		transform.position = m_idealPos;
		
		// The look point leads the target by its velocity with the vertical part cut to a fifth:
		// velocity (4, 10, 0) gives an offset of (4, 2, 0) before m_lookAtHeight is added.
		Vector3 lookAtPos = m_target.rigidbody.velocity;
		
		//Damp the y
		lookAtPos.y *= 0.2f;
		lookAtPos = m_target.transform.position + lookAtPos;
		lookAtPos.y += m_lookAtHeight;
		
		//get the ideal forward
		m_idealFwd = lookAtPos - transform.position;
		m_idealFwd.Normalize ();
		
		transform.forward = m_idealFwd;
		// Looking along the current forward rebuilds the rotation with world up, which removes any
		// roll.
		transform.LookAt (transform.position + transform.forward);
		
		//Pair down velocities
		m_camVelocity = Vector3.zero;
		
		// All three velocities are zeroed so the next Update's SmoothDamp calls start from rest
		// instead of carrying old motion.
		m_camHeightVelocity = 0.0f;
		m_currentRotVelocity = Vector3.zero;
	}
	
	void Awake()
	{
		m_instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		m_target = HWHamster.GetInstance().gameObject;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(m_state)
		{
		case CameraState.Moving:
			//Follow behind the character
			UpdateCamPosition ();
			
			Vector3 lookAtPos = m_target.rigidbody.velocity;
			
			//Damp the y
			lookAtPos.y *= 0.2f;
			lookAtPos = m_target.transform.position + lookAtPos;
			lookAtPos.y += m_lookAtHeight;
			
			//get the ideal forward
			m_idealFwd = lookAtPos - transform.position;
			m_idealFwd.Normalize ();

			// Forward is damped as a vector, with m_initialRotRate as the smooth time in seconds.
			transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);
			
			transform.LookAt (transform.position + transform.forward);
			
			Debug.DrawLine(m_target.transform.position, lookAtPos, Color.magenta);
			
			break;
		case CameraState.Flung:
			//Follow behind the character
			Vector3 followVec = m_target.rigidbody.velocity.normalized;
			// followVec is not normalized again after y is cleared, so steeper flight pulls the
			// camera closer: direction (0.6, 0.8, 0) puts it 12 units back at the default 20.
			followVec.y = 0;
			m_idealPos = m_target.transform.position - (followVec * m_flungFollowDist);
			
			transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, m_flungCamSmooth);
			
			//get the ideal forward
			m_idealFwd = m_target.transform.position - transform.position;
			
			m_idealFwd.Normalize ();
			transform.forward = Vector3.SmoothDamp(transform.forward, m_idealFwd, ref m_currentRotVelocity, m_initialRotRate);
			
			transform.LookAt (transform.position + transform.forward);
			
			break;
		}
	}
	
	/// <summary>
	/// Only the state is stored; neither case does any extra work.
	/// </summary>
	void ChangeState(CameraState state)
	{
		m_state = state;
		
		switch(m_state)
		{
		case CameraState.Moving:
			break;
		case CameraState.Flung:
			break;
		}
	}
	
	void UpdateCamPosition()
	{
		Vector3 myPos = m_target.transform.position;
		
		//Base off of velocity
		m_direction = m_target.rigidbody.velocity;
		m_direction.y = 0;
		
		// The result is zero when the target is still or moving straight up or down, and the
		// heading update below is then skipped.
		m_direction.Normalize();
		
		//Do the rotation stuff
		if (m_direction != Vector3.zero)
		{
			m_wantedRotation = Quaternion.LookRotation(m_direction);
			m_wantedRotationAng = m_wantedRotation.eulerAngles.y;
		}
		
		//Set the height to wanted
		m_wantedHeight = myPos.y + m_followHeight;
		
		//---------------------------------------------
		
		//Set the current rotation based on the ball
		m_currentRotation = Quaternion.LookRotation(myPos - transform.position);
		// The current yaw is measured from the camera's position toward the target, not taken from
		// the camera's rotation.
		m_currentRotAngle = m_currentRotation.eulerAngles.y;
		
		//Set the current height to our height
		m_currentHeight = transform.position.y;
		
		//---------------------------------------------
		
		m_currentRotAngle = Mathf.LerpAngle(m_currentRotAngle, m_wantedRotationAng, m_rotDamp * Time.deltaTime);
		
		//Have the height smooth towards the wanted
		m_currentHeight = Mathf.SmoothDamp(m_currentHeight, m_wantedHeight, ref m_camHeightVelocity, m_camSmoothTime);
		
		//Apply our calcuations 
		m_finalRotation = Quaternion.Euler(0, m_currentRotAngle, 0);

		m_idealPos = myPos;
		// At yaw 90 the forward is (1, 0, 0), so with m_followDist 10 the camera sits 10 units on
		// the target's -x side.
		m_idealPos -= (m_finalRotation * Vector3.forward) * m_followDist;
		
		m_idealPos.y = m_currentHeight;
		
		// The transform is moved here as well, so callers that place the camera themselves
		// overwrite this step.
		transform.position = Vector3.SmoothDamp(transform.position, m_idealPos, ref m_camVelocity, m_camSmoothTime);
	}
}
