/*
 * A singleton chase camera is registered in Awake for other scripts to reach through GetInstance.
 * In the Moving state it smooth-damps its position, forward and up toward a spot behind and above
 * the hamster. WatchGhost or a target without EPHamster switches it to WatchingGhost, where it
 * drifts to its last ideal point and may turn to the ghost. A separate FOV state machine widens
 * the view and shortens the follow distance with the hamster's boost stack. UpdateInstant snaps to
 * the follow pose with no smoothing.
 */
using UnityEngine;

public class EPFollowCamera : MonoBehaviour 
{
	//Public
	public ParticleSystem m_speedWindPrefab;

	private static EPFollowCamera m_instance = null;
	public static EPFollowCamera GetInstance()
	{
		return m_instance;
	}
	
	/// <summary>
	/// The Moving state fills this with the hamster when it is empty, and WatchGhost replaces it
	/// with a ghost object.
	/// </summary>
	public	GameObject	m_target			=	null;
	
	//Follow stuff
	public	float		m_followDist	=	7.0f;
	public	float		m_followHeight	=	6.0f;
	public	float		m_lookAheadDist	=	7.0f;
	public	float		m_lookAtHeight	=	5.0f;
	
	public	float		m_moveSmooth	=	0.5f;
	public	float		m_rotSmooth		=	0.1f;
	public	float		m_upSmooth		=	0.5f;

	//FOV 
	public	float		m_stackFOV					= 10.0f;
	public	float		m_overshootFOVBlend			= 0.1f;
	public	float		m_desiredFOVBlend			= 0.4f;

	public	float		m_stackPullInDist			= 1.0f;

	public	float		m_stackWindRate				= 30.0f;

	//Private
	private	float		m_velocityFOV				= 0.0f;
	private	float		m_initialFOV				= 0.0f;
	/// <summary>
	/// Shortens the follow distance while boosted, easing toward boost stack times
	/// m_stackPullInDist.
	/// </summary>
	private	float		m_desiredPullInDist			= 0.0f;
	private	float		m_velocityPullIn			= 0.0f;

	private bool		m_canMove					= true;
	private bool		m_canLook					= true;

	public void BoostCamFOV()
	{
		m_boostState = BoostFOV.OverShoot;
		
		//Add particle effect
		Vector3 spawnPos		= m_target.transform.position + (m_target.transform.up * 3.0f);
		// The wind effect spawns 3 units above the target along its up axis and faces the camera.
		// It is parented to the camera and scheduled for removal half a second after its duration.
		Quaternion	spawnRot	= Quaternion.LookRotation(transform.position - spawnPos);
		ParticleSystem bIt		= Instantiate(m_speedWindPrefab, spawnPos, spawnRot) as ParticleSystem;
		bIt.transform.parent	= this.transform;
		Destroy(bIt, bIt.duration + 0.5f);
	}
	public void SetCanMove(bool canMove)
	{
		m_canMove = canMove;
	}
	public void WatchGhost(GameObject ghost, bool canLook = false)
	{
		m_target = ghost;
		m_canLook = canLook;
		
		// Shifts the resting point 30 units back along the camera's view, so WatchingGhost pulls
		// away from the death spot while smoothing toward m_idealPos.
		m_idealPos	-= transform.forward * 30.0f;

		m_moveSmooth = 0.5f;
	
		m_state = CameraState.WatchingGhost;
	}

	void Awake()
	{
		m_instance = this;
		m_initialFOV = camera.fieldOfView;
	}
	
	Vector3		m_idealPos			= Vector3.zero;
	Vector3		m_camMoveVelocity	= Vector3.zero;
	Vector3		m_camRotVelocity	= Vector3.zero;
	Vector3		m_idealFwd			= Vector3.zero;
	Vector3		m_camUpVelocity		= Vector3.zero;
	Vector3		m_idealUp			= Vector3.up;
	Vector3		m_camUp				= Vector3.up;
	void Start(){}
	void Update()
	{
		switch(m_state)
		{
		case CameraState.Moving:
			{
				if(m_target == null)
				{
					if(EPHamster.GetInstance() != null)
					{
						m_target = EPHamster.GetInstance().gameObject;
					}
					else
					{
						return;
					}
				}
				else
				{
					EPHamster inst = m_target.GetComponent<EPHamster>();
					// A target without EPHamster, such as an assigned ghost, stops the follow
					// logic and hands over to WatchingGhost.
					if(inst == null)
					{
						m_state = CameraState.WatchingGhost;
						break;
					}
				}
				
				//Position
				m_idealPos	= m_target.transform.position - m_target.transform.forward * (m_followDist - m_desiredPullInDist);
				m_idealPos	+= m_target.transform.up * m_followHeight;
				
				// With defaults and no boost, m_idealPos sits 7 units behind and 6 above the
				// target. When m_canMove is false the camera holds its position and roll but still
				// turns toward the look point.
				if(m_canMove)
				{
					transform.position = Vector3.SmoothDamp(
						transform.position, m_idealPos, ref m_camMoveVelocity, m_moveSmooth);
				}
				
				//Rotation
				Vector3 ahead	= m_target.transform.forward * m_lookAheadDist;
				Vector3 lookAt	= m_target.transform.position + ahead;
				// The look point lies m_lookAheadDist ahead of the target and m_lookAtHeight
				// higher in world Y.
				lookAt.y		+= m_lookAtHeight;
				
				m_idealFwd	= lookAt - transform.position;
				m_idealFwd.Normalize();
				
				transform.forward = Vector3.SmoothDamp(
					transform.forward, m_idealFwd, ref m_camRotVelocity, m_rotSmooth);
				
				if(m_canMove)
				{
					m_idealUp	= m_target.transform.up;
					m_camUp		= Vector3.SmoothDamp(m_camUp, m_idealUp, ref m_camUpVelocity, m_upSmooth);
				}
				// Building the rotation from the smoothed forward and up lets the camera's roll
				// follow the target's up axis.
				transform.LookAt(transform.position + transform.forward, m_camUp);
			}
			break;
		case CameraState.WatchingGhost:
			{
				if(m_target == null)
				{
					return;
				}
				
				//Camera
				if(m_canMove)
				{
					transform.position = Vector3.SmoothDamp(
						transform.position, m_idealPos, ref m_camMoveVelocity, m_moveSmooth);
				}
				
				//Rotation
				if(m_canLook)
				{
					// Rotation changes only if WatchGhost allowed looking; otherwise the camera
					// keeps its last orientation.
					Vector3 lookAt	= m_target.transform.position;
					m_idealFwd		= lookAt - transform.position;
					m_idealFwd.Normalize();
					
					transform.forward = Vector3.SmoothDamp(
						transform.forward, m_idealFwd, ref m_camRotVelocity, m_rotSmooth);
					
					if(m_canMove)
					{
						m_idealUp	= m_target.transform.up;
						m_camUp		= Vector3.SmoothDamp(m_camUp, m_idealUp, ref m_camUpVelocity, m_upSmooth);
					}
					transform.LookAt(transform.position + transform.forward, m_camUp);
				}
				
			}
			break;
		}
		
		//FOV
		switch(m_boostState)
		{
		case BoostFOV.OverShoot:
			// Overshoot aims four stacks wider than the current stack: initial 60, stack 2 and
			// m_stackFOV 10 give 120. Within 1 degree of that it drops to Desired, which settles
			// on 60 + 2 × 10 = 80.
			m_desiredFOV = m_initialFOV + ((EPHamster.GetInstance().GetBoostStack() + 4) * m_stackFOV);
			camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, 
												  m_desiredFOV, 
												  ref m_velocityFOV, m_overshootFOVBlend);
			m_desiredPullInDist = Mathf.SmoothDamp(m_desiredPullInDist, 
				EPHamster.GetInstance().GetBoostStack() * m_stackPullInDist, ref m_velocityPullIn, m_overshootFOVBlend);
			
			//Check to change
			if(Mathf.Abs(camera.fieldOfView - m_desiredFOV) < 1.0f)
			{
				m_boostState = BoostFOV.Desired;
			}
			break;
		case BoostFOV.Desired:
			m_desiredFOV = m_initialFOV + (EPHamster.GetInstance().GetBoostStack() * m_stackFOV);
			camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, 
												  m_desiredFOV, 
												  ref m_velocityFOV, m_desiredFOVBlend);
			m_desiredPullInDist = Mathf.SmoothDamp(m_desiredPullInDist, 
				EPHamster.GetInstance().GetBoostStack() * m_stackPullInDist, ref m_velocityPullIn, m_desiredFOVBlend);
			break;
		}
	}
	public void UpdateInstant()
	{
		// Zeroing the SmoothDamp velocities keeps leftover momentum from carrying into the
		// smoothed frames after the snap.
		m_camMoveVelocity	= Vector3.zero;
		m_camRotVelocity	= Vector3.zero;
		m_camUpVelocity		= Vector3.zero;
		//Validate
		if(m_target == null)
		{
			if(EPHamster.GetInstance() != null)
			{
				m_target = EPHamster.GetInstance().gameObject;
			}
			else
			{
				return;
			}
		}

		//Position
		m_idealPos	= m_target.transform.position - m_target.transform.forward * (m_followDist - m_desiredPullInDist);
		m_idealPos	+= m_target.transform.up * m_followHeight;
		
		transform.position = m_idealPos;
		
		//Rotation
		Vector3 forward		= m_target.transform.forward;
		// This look-ahead uses the target's unit forward with its vertical part cut to a fifth,
		// not m_lookAheadDist.
		forward.y			*= 0.2f;
		Vector3 lookAt		= m_target.transform.position + forward;
		lookAt.y			+= m_lookAtHeight;
		
		m_idealFwd	= lookAt - transform.position;
		m_idealFwd.Normalize();
		
		transform.forward = m_idealFwd;
		
		// Up snaps to the last stored ideal up rather than reading the target's up again.
		m_camUp	= m_idealUp;

		transform.LookAt(transform.position + transform.forward, m_camUp);
	}
	
	//State
	private enum CameraState
	{
		Moving,
		WatchingGhost,
	};
	/// <summary>
	/// Defaults to Moving; in this class only WatchGhost and the missing-EPHamster check change it.
	/// </summary>
	private CameraState m_state;
	
	//FOV
	private float m_desiredFOV = 60.0f;
	private enum BoostFOV 
	{
		OverShoot,
		Desired
	};
	/// <summary>
	/// Starts in Desired, so the FOV tracks the stack without overshoot until BoostCamFOV is
	/// called.
	/// </summary>
	private BoostFOV	m_boostState = BoostFOV.Desired;
}
