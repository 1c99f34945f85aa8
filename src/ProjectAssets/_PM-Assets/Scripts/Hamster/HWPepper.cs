/*
 * Drives a constantly running hamster through three states: Normal, OnFire and Flung. In Normal
 * and OnFire, Update calls UpdateMovement, which eases speed and turn rate toward the targets
 * ChangeState sets and steers by accelerometer tilt or the Left/Right buttons. OnFire counts down
 * m_timeLeft, which ActivatePepper refills and EnemyKilled extends, and drops back to Normal when
 * it runs out. Flung only spins the body until it hits the fairway material more than 0.1 s into
 * the state. Each state change also switches the animation and the follow camera mode.
 */
using UnityEngine;

public class HWPepper : MonoBehaviour 
{
	public GameObject	m_target;
	public Transform	m_backAttach;
	public GameObject	m_fire;

	public float		m_runTime			= 10f;
	public float		m_normalRunSpeed	= 30f;
	public float		m_fireRunSpeed		= 50f;
	public float		m_normalTurnAccel	= 100f;
	public float		m_fireTurnAccel		= 125f;
	public float		m_enemyKillTimeToAdd = 1f;
	public float		m_speedBlend		= 0.5f;
	
	/// <summary>
	/// Reference right axis for tilt steering; it is rebuilt from its previous value each time
	/// OnFire starts with touch input, not reset to (1,0,0).
	/// </summary>
	Vector3				m_startXVec			= new Vector3(1,0,0);
	/// <summary>
	/// Euler angles that UpdateMovement adds yaw to and writes back as the rotation; ChangeState
	/// resyncs it from the transform so turning continues from the current heading.
	/// </summary>
	Vector3				m_currRot			= Vector3.zero;
	
	float				m_timeLeft;
	float				m_speedVelocity;
	float				m_currentSpeed;
	float				m_desiredSpeed;
	float				m_turnAccelVelocity;
	float				m_currentTurnAccel;
	float				m_desiredTurnAccel;
	
	GameObject			m_instantiatedHamsterFire;
	
	Vector3				m_startYVec;
	Vector3				m_startZVec;

	Quaternion			m_runRotation;
	
	HamsterState		m_state;
	float				m_stateTimer;
	
	enum				HamsterState
	{
		Normal,
		OnFire,
		Flung
	};
	
	void Start()
	{	
		//Always runs - it's a hamster.
		m_target.animation.Play ("Sprint");
		ChangeState (HamsterState.Normal);
	}
	
	void Update()
	{
		//Get state times.
		m_stateTimer += Time.deltaTime;
		
		//Update the current state.
		switch (m_state)
		{
		case HamsterState.OnFire:
			//Time check.
			m_timeLeft -= Time.deltaTime;
			
			if (m_timeLeft < 0)
			{
				//Burns out.
				ChangeState (HamsterState.Normal);
			}
			
			//Update moving around.
			UpdateMovement();
			break;
		case HamsterState.Normal:			
			//Update moving around.
			UpdateMovement();
			break;
		case HamsterState.Flung:
			//Roll around.
			transform.RotateAroundLocal (transform.right, Time.deltaTime * 5f);
			break;
		}
	}
	
	//Public functions.
	public void ActivatePepper()
	{
		//Fire it up.
		if (m_state == HamsterState.OnFire)
		{
			// Refilling the timer alone skips the effect, sound and tilt calibration, which
			// already ran on entry.
			m_timeLeft = m_runTime;
		}
		else
			ChangeState (HamsterState.OnFire);
	}
	
	public bool OnFire()
	{
		return m_state == HamsterState.OnFire;
	}
	
	public void SetFlung()
	{
		ChangeState (HamsterState.Flung);
	}
	
	public void EnemyKilled()
	{
		// Works in any state, but outside OnFire it has no effect, because entering OnFire
		// overwrites m_timeLeft with m_runTime.
		m_timeLeft += m_enemyKillTimeToAdd;
	}

	//State updates.
	void ChangeState(HamsterState state)
	{
		m_state = state;
		m_stateTimer = 0;
		switch (state)
		{
		case HamsterState.Normal:
			
			//Stop the fire if it's there.
			if (m_instantiatedHamsterFire != null)
			{
				// The effect stays parented to the hamster and is only stopped, so the next
				// ignition can replay it.
				m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Stop();
			}
			
			
			//Set speed and turn accel.
			m_desiredSpeed = m_normalRunSpeed;
			m_desiredTurnAccel = m_normalTurnAccel;
			m_currRot = transform.eulerAngles;
			
			//Set animation.
			m_target.animation.CrossFade("Sprint", 0.5f);
			
			//Change the camera to moving.
			HWFollowCamera.GetInstance().SetMoving();
			break;
		case HamsterState.OnFire:
			
			//Set time.
			m_timeLeft = m_runTime;
			
			//Set speed and turn accel.
			m_desiredSpeed = m_fireRunSpeed;
			m_desiredTurnAccel = m_fireTurnAccel;
			m_currRot = rigidbody.transform.eulerAngles;
			
			if (HWManager.GetInstance().UseTouch())
			{
				//Record the start up vector.
				m_startYVec = Input.acceleration.normalized;
				// Builds an orthogonal frame from the current acceleration reading: Z is
				// perpendicular to it and the old X, then X is recomputed perpendicular to both,
				// so later tilt is measured against how the device was held.
				m_startZVec = Vector3.Cross(m_startYVec, m_startXVec).normalized;
				m_startXVec = Vector3.Cross(m_startZVec, m_startYVec);
			}
			
			//Start the running sound.
			GetComponent<AudioClipPlayer>().PlaySound ("Running_Loop");
			
			
			//Set animation.
			m_target.animation.CrossFade("Sprint", 0.5f);
			// The first ignition spawns the effect 0.7 above the hamster, facing backward and
			// parented so it follows. Later ignitions replay it.
			if (m_instantiatedHamsterFire == null)
			{
				Vector3 effectPos = transform.position;
				effectPos.y += 0.7f;
				m_instantiatedHamsterFire = Instantiate (m_fire, effectPos, Quaternion.identity) as GameObject;
				m_instantiatedHamsterFire.transform.forward = -transform.forward;
				m_instantiatedHamsterFire.transform.parent = gameObject.transform;
			}
			else
			{
				m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Play();
			}
			
			HWFollowCamera.GetInstance().SetMoving();
			break;
		case HamsterState.Flung:
			m_target.animation.CrossFade("Flying_Idle", 0.5f);
			HWFollowCamera.GetInstance().SetFlung();
			break;
		}
	}
	
	//Update moving around.
	void UpdateMovement()
	{
		//Get velocity.
		Vector3 accel = Vector3.zero;
		
		//Get speeds.
		m_currentSpeed = Mathf.SmoothDamp (m_currentSpeed, m_desiredSpeed, ref m_speedVelocity, m_speedBlend);
		m_currentTurnAccel = Mathf.SmoothDamp (m_currentTurnAccel, m_desiredTurnAccel, ref m_turnAccelVelocity, m_speedBlend);
		
		if (HWManager.GetInstance().UseTouch())
		{
			//Use the accelerometer.
			float dist = Vector3.Dot(Input.acceleration, m_startXVec);
			// A lean of 0.15 along X gives a full turn. For example, 0.075 gives 0.5, or half of
			// m_currentTurnAccel.
			dist = dist / 0.15f;
			dist = Mathf.Clamp (dist, -1, 1);
			
			//Turning.
			accel.x = dist * m_currentTurnAccel;
			accel.y = 0;
		}
		else
		{
			accel.y = 0;
			// Left wins if both buttons are held. If neither is held, accel.x stays zero and the
			// heading holds.
			if (Input.GetButton ("Left"))
				accel.x = -m_currentTurnAccel;
			else if (Input.GetButton ("Right"))
				accel.x = m_currentTurnAccel;
		}
		
		//Apply the turn.
		m_currRot.y += accel.x * Time.deltaTime;
		Quaternion q = Quaternion.Euler(m_currRot.x, m_currRot.y, m_currRot.z);
		transform.rotation = q;
		
		//Set velocity.
		Vector3 fwdSpeed = transform.forward * m_currentSpeed;
		// Only the horizontal part is replaced, so the rigidbody's vertical velocity, such as
		// falling, is kept.
		rigidbody.velocity = new Vector3 (fwdSpeed.x, rigidbody.velocity.y, fwdSpeed.z);
	}
	
	void OnCollisionEnter(Collision colInfo)
	{	
		if (m_state == HamsterState.Flung)
		{
			//Only if greater.
			if (m_stateTimer > 0.1f)
			{
				// Reading collider.material yields an instanced copy, which is why " (Instance)"
				// is part of the compared name.
				if (colInfo.gameObject.collider.material.name == "Fairway (Instance)")
				{
					// The hamster faces its direction of travel and aligns to the ground before
					// running resumes.
					transform.forward = rigidbody.velocity.normalized;
					GetComponent<GroundClamp>().AlignToGroundNormal();
					m_currRot = transform.eulerAngles;
					ChangeState (HamsterState.Normal);
				}
				else
				{
					//Play the ball animation.
					m_target.animation.CrossFade("ball", 0.2f);
				}
			}
		}
	}
}
