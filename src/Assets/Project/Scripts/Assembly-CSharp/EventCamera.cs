using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Single active instance: each Awake overwrites the shared reference, so the last object to wake
/// is the one GetInstance returns, and it is null before any Awake runs.
/// </summary>
public class EventCamera : MonoBehaviour 
{
    // Target Settings
    public GameObject m_target; 			// The gameobject which the camera is following.
    public float m_minVelocityToSwitchToFollow = 20.0f;		// Speed threshold for the event camera to start the play a follow the projectile. 

    // Camera Settings
    private Vector3 m_initialPos = Vector3.zero;	// The position of where the camera starts filming.

    public float m_followDistOffset = 8.0f;		// Distance from the target that this camere will focus on.
    public float m_additionalHeight = 2.0f;		// Additional height on top of the target's position, to get a better looking shot.

    private Vector3 m_desiredPos = Vector3.zero;
    private Vector3 m_desiredFwd = Vector3.zero;
    private Vector3 m_currentVelocity = Vector3.zero;		// Rate of change of position, used for calculating smash damp.
    private Vector3 m_currentRotVelocity = Vector3.zero; 	// Rate of change of rotation, used for calculating smooth damp.
    public float m_followSmoothTime = 1.0f;
    private float m_smoothRotRate = 0.3f;
    public float m_orbitRate = 0.0f;				// Adjustment rate of the orbit.

    public bool m_isOrbit = false;					// If true, event camera will orbit instead of watching.

    public bool m_remainStatic = false;				// If true, event camera will never switch to follow behavior.

    // Priority
    private int m_currentPriority = 0;				// The event camera with the highest priority will be the one filming, put on hold the other cameras.
    private GameObject m_currentZone;

    // Static Instance
    private CameraBehavior m_state = CameraBehavior.STATIC;
    private static EventCamera m_instance = null;

    private bool m_rotateBehindCannon;
    private float m_blendTime;
    private Vector3 m_oldPos;
    private Quaternion m_oldRot;
    private Quaternion m_newRot;

	public static EventCamera GetInstance()
	{
		return m_instance;
	}

    public int GetCurrentPriority() { return m_currentPriority; }
    public GameObject GetCurrentZone() { return m_currentZone; }

    /// <summary>
    /// Clears the zone along with the priority, so a later activation of any priority can take
    /// over.
    /// </summary>
    public void ResetPriority() { m_currentPriority = 0; m_currentZone = null; }
	
	// This activates the event camera and let the camera focus the target.
	public void ActivateEventCamera(GameObject target, Vector3 initialPos, bool remainStatic, int priority = 0, GameObject zone = null)
	{
		// The target must not be null here, because ChangeState reads its position right away.
		m_target = target;
		m_initialPos = initialPos;
		m_remainStatic = remainStatic;
        m_currentPriority = priority;
        m_currentZone = zone;

		// Orbit never changes state on its own, so remainStatic has no effect when m_isOrbit is
		// set.
		if(m_isOrbit)
		{
			ChangeState(CameraBehavior.ORBIT);
		}
		else
		{
			ChangeState(CameraBehavior.STATIC);
		}
	}
	
	public GameObject GetTarget()
	{
        return m_target;
    }

	void Awake () 
	{
        m_instance = this;
    }

	// Use this for initialization
	void Start () 
	{
    }
	
	// Update is called once per frame
	void Update () 
	{
		UpdateState();
	}

	void UpdateState()
	{
		if(m_target == null)
		{
			return;
		}
		
		switch(m_state)
		{
		case CameraBehavior.STATIC:
			// While blending, the rotation set below replaces this LookAt in the same frame.
			transform.LookAt(m_target.transform.position);

            if (m_rotateBehindCannon)
            {
                m_blendTime += Time.deltaTime;
                const float BlendDuration = 1.0f;
                // Lerp and Slerp clamp t to 1, so the pose holds at the aim camera until the frame
                // where t passes 1, about one second in, triggers the switch.
                float t = m_blendTime / BlendDuration;
                transform.position = Vector3.Lerp(m_oldPos, AimCamera.GetInstance().transform.position, t);
                transform.rotation = Quaternion.Slerp(m_oldRot, m_newRot, t);

                if (t > 1.0f)
                {
                    GameManager.GetInstance().InstantSwitchToAimCam();
                    m_blendTime = 0;
                    m_rotateBehindCannon = false;
                }
            }

			// Entering follow snaps the camera back to m_initialPos and zeroes both damping
			// velocities.
			if( m_remainStatic == false ) 
			{
				if(m_target.rigidbody != null)
				{
					if(m_target.rigidbody.velocity.magnitude < m_minVelocityToSwitchToFollow)
					{
						ChangeState(CameraBehavior.MOVING_TOWARDS_TARGET);
					}
				}
				else
				{
					// A target without a rigidbody switches to follow on the first update.
					ChangeState(CameraBehavior.MOVING_TOWARDS_TARGET);
				}
			}
			break;
		case CameraBehavior.MOVING_TOWARDS_TARGET:
			if(m_target.rigidbody != null)
			{
				// At or below 0.1 speed the camera holds its current pose.
				if(m_target.rigidbody.velocity.magnitude > 0.1f)
				{
					// Keeps the camera on its current side of the target. For example, a target at
					// (0,0,0), a camera at (0,0,10), height 2 and offset 8 give a desired position
					// of (0,2,8).
					Vector3 dirFromTarget = transform.position - m_target.transform.position;
					dirFromTarget.Normalize();
					
					Vector3 targetPosPlusHeight = m_target.transform.position;
					targetPosPlusHeight.y += m_additionalHeight;
					
					// Calculation  for camera zoom 
					m_desiredPos = targetPosPlusHeight + dirFromTarget * m_followDistOffset;
					
					transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_currentVelocity, m_followSmoothTime);
					
					// Calculation for camera look at, the current projectile
					m_desiredFwd = targetPosPlusHeight - transform.position;
					m_desiredFwd.Normalize();
					
					transform.forward = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_currentRotVelocity, m_smoothRotRate);
				}
			}
			else
			{
				Vector3 dirFromTarget = transform.position - m_target.transform.position;
				dirFromTarget.Normalize();
				
				Vector3 targetPosPlusHeight = m_target.transform.position;
				targetPosPlusHeight.y += m_additionalHeight;
				
				m_desiredPos = targetPosPlusHeight + dirFromTarget * m_followDistOffset;
				
				transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_currentVelocity, m_followSmoothTime);
				
				m_desiredFwd = targetPosPlusHeight - transform.position;
				m_desiredFwd.Normalize();
				
				transform.forward = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_currentRotVelocity, m_smoothRotRate);
			}
			break;
		case CameraBehavior.ORBIT:
			// Calculation for orbiting.
			transform.RotateAround(m_target.transform.position, Vector3.up, m_orbitRate * Time.deltaTime * Mathf.Rad2Deg);
			transform.LookAt(m_target.transform.position);
			break;
		}
	}

    // This changes the camera state.
    void ChangeState(CameraBehavior newState)
    {
        m_state = newState;

        switch (m_state)
        {
            case CameraBehavior.STATIC:
                transform.position = m_initialPos;
                Vector3 targetDirection = m_target.transform.position - transform.position;
                targetDirection.Normalize();
                transform.forward = targetDirection;
                m_currentVelocity = Vector3.zero;
                m_currentRotVelocity = Vector3.zero;
                break;
            case CameraBehavior.MOVING_TOWARDS_TARGET:
                transform.position = m_initialPos;
                Vector3 targetDirection2 = m_target.transform.position - transform.position;
                targetDirection2.Normalize();
                transform.forward = targetDirection2;
                m_currentVelocity = Vector3.zero;
                m_currentRotVelocity = Vector3.zero;
                break;
            case CameraBehavior.ORBIT:
                transform.position = m_initialPos;
                break;
        }
    }

    /// <summary>
    /// The start pose and the end rotation are captured now, but the blend begins one second later.
    /// The end position is read every frame.
    /// </summary>
    public void RotateBehindCannon(bool val)
    {
        m_oldPos = transform.position;
        m_oldRot = transform.rotation;
        m_newRot = AimCamera.GetInstance().transform.rotation;

        StartCoroutine(WaitForMove());
    }

    IEnumerator WaitForMove()
    {
        yield return new WaitForSeconds(1);
        m_rotateBehindCannon = true;
    }

    /// <summary>
    /// The order of these values is not used anywhere, only their names.
    /// </summary>
    enum CameraBehavior
    {
        STATIC,
        MOVING_TOWARDS_TARGET,
        ORBIT
    };
}
