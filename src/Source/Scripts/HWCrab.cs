/*
 * A crab enemy that slides back and forth along a straight track found by raycasts, knocks the
 * hamster away on contact, bounces off other enemies, and explodes either at the end of its track
 * or when a burning hamster touches it. Start finds the track and picks a speed, then Update
 * drives a three-state machine in which ChangeState runs each state's entry work exactly once. The
 * explosion path waits for the spawned breakable effect to report activation before it spawns the
 * reward and deactivates the crab.
 */
using UnityEngine;

public class HWCrab : MonoBehaviour {
	public Transform m_startPosition = null;
	public Transform m_endPosition = null;
	
	public float m_knockForce = 25.0f;
	public float m_minMoveRate = 10.0f;
	public float m_maxMoveRate = 25.0f;
	public float m_maxReflectRate = 75.0f;
	
	/// <summary>
	/// Chosen at random in Start, raised by each reflection and capped at m_maxReflectRate.
	/// </summary>
	float m_moveRate;
	
	public GameObject m_deathParticleEffectPrefab = null;
	
	public GameObject m_treadObject = null;
	public GameObject m_crabObject = null;
	public EnemyDeathReward m_rewardObj = null;
	
	public GameObject m_explosionTransform = null;
	
	public GameObject m_treadKickupPrefab = null;
	public Transform m_treadLeftTransform = null;
	public Transform m_treadRightTransform = null;
	
	public GameObject m_knockEffectPrefab = null;
	
	enum CrabState
	{
		MOVING,
		REFLECTING,
		EXPLODING
	}
	
	CrabState m_crabState = CrabState.MOVING;
	float m_stateTime = 0.0f;
	
	GameObject m_hamster = null;
	
	AudioClipPlayer m_audioClipPlayer = null;
	
	GameObject m_treadParticle = null;
	
	GameObject m_breakableSystem = null;
	
	/// <summary>
	/// Last object the crab bounced off; the same object cannot trigger a second reflection until
	/// another one has.
	/// </summary>
	GameObject m_lastReflection = null;
	
	/// <summary>
	/// Cooldown flag that keeps a single contact from knocking the hamster more than once per
	/// second.
	/// </summary>
	bool m_hitHamster = false;
	
	/// <summary>
	/// Set only when a burning hamster kills the crab, so reaching the end of the track explodes it
	/// without a reward.
	/// </summary>
	bool m_shouldSpawnReward = false;
	
	public void ReflectCrab(GameObject reflectObj)
	{
		if(m_crabState == CrabState.MOVING)
		{
			if(m_lastReflection != reflectObj)
			{
				m_lastReflection = reflectObj;
				ChangeState(CrabState.REFLECTING);
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		CalculateStartEnd();
		
		// CalculateStartEnd must run first, because it moves the start and end transforms onto the
		// track ends.
		Vector3 pathDir = (m_endPosition.position - m_startPosition.position);
		
		//pick random place to begin and begin moving
		transform.position = m_startPosition.position + (pathDir * Random.Range (0.0f, 0.5f));

		m_moveRate = Random.Range(m_minMoveRate, m_maxMoveRate);
		
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		ChangeState(CrabState.MOVING);
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateState();
	}
	
	/// <summary>
	/// REFLECTING lasts a single frame: its work happens on entry in ChangeState, and the next
	/// update returns the crab to MOVING.
	/// </summary>
	void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		
		switch(m_crabState)
		{
			case CrabState.MOVING:
			{
				UpdateMovement();
				break;
			}
			case CrabState.REFLECTING:
			{
				ChangeState(CrabState.MOVING);
				break;
			}
			case CrabState.EXPLODING:
			{
				//wait until the explosion is completed
				if(m_breakableSystem != null &&
					m_breakableSystem.GetComponent<BreakableEmitter>().GetActivated() == true)
				{
					SpawnReward();
					
					//deactive me
					gameObject.SetActive(false);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Once EXPLODING is set, every later call is ignored, so a reflection or a second kill cannot
	/// restart the crab.
	/// </summary>
	void ChangeState (CrabState newState)
	{
		//Cant change state if we are exploding
		if(m_crabState != CrabState.EXPLODING)
		{
			m_crabState = newState;
			
			//reset the timer
			m_stateTime = 0.0f;
			
			//Do per-state stuff
			switch(newState)
			{
				case CrabState.MOVING:
				{
					// The tread particle is created once and parented to the left tread; later
					// returns to MOVING only restart the existing system.
					if(m_treadParticle == null)
					{
						m_treadParticle = GameObject.Instantiate(m_treadKickupPrefab, m_treadLeftTransform.position, m_treadLeftTransform.rotation) as GameObject;
						m_treadParticle.transform.position = m_treadLeftTransform.position;
						m_treadParticle.transform.rotation = m_treadLeftTransform.rotation;
						//make the particles move with the treads
						m_treadParticle.transform.parent = m_treadLeftTransform;
					}
					else
					{
						m_treadParticle.GetComponent<ParticleSystem>().Play();
					}
					
					m_audioClipPlayer.PlaySound("CrabTread_Loop");
					m_audioClipPlayer.PlaySound("CrabEngineIdle_Loop");
					
					m_treadObject.GetComponent<AnimateUV>().SetShouldAnimate(true);
					
					break;
				}
				case CrabState.REFLECTING:
				{
					// Direction from the obstacle to the crab, flattened to the ground plane so
					// the crab only turns around its vertical axis.
					Vector3 dir = transform.position - m_lastReflection.transform.position;
					
					Vector3 newForward = transform.forward;
					newForward.x = dir.x;
					newForward.y = 0;
					newForward.z = dir.z;
					
					Quaternion faceRot = Quaternion.LookRotation(newForward);
					// With a flat forward, pitch and roll are zero, so this adds 90 degrees of
					// yaw; the crab's -right axis then points away from the obstacle, which is the
					// axis the ray below uses.
					faceRot.eulerAngles += new Vector3(faceRot.eulerAngles.x, 90.0f, faceRot.eulerAngles.z);
					transform.rotation = faceRot;
					
					int ejectLayerMask = 1 << 20;
					
					Ray r = new Ray(transform.position, -transform.right);
					RaycastHit rh = new RaycastHit();
					
					// Casting along -right against layer 20 finds a new track end on the far side;
					// if nothing is hit, the old end is kept.
					if(Physics.Raycast(r, out rh, Mathf.Infinity, ejectLayerMask) == true)
					{
						m_endPosition.position = rh.point; 
					}
					
					// Each bounce speeds the crab up by half, for example 20 goes to 30, 45, 67.5
					// and then stops at the default cap of 75.
					m_moveRate = m_moveRate * 1.5f;
					if(m_moveRate > m_maxReflectRate)
					{
						m_moveRate = m_maxReflectRate;
					}
					
					m_audioClipPlayer.PlaySound("CrabPinch_Once");
					
					break;
				}
				case CrabState.EXPLODING:
				{
					m_breakableSystem = GameObject.Instantiate(m_deathParticleEffectPrefab, m_explosionTransform.transform.position, m_explosionTransform.transform.rotation) as GameObject;
					Destroy(m_breakableSystem, 5.0f);
					break;
				}
			}
		}
	}
	
	void UpdateMovement()
	{
		Vector3 dir = (m_endPosition.position - transform.position);
		dir.Normalize ();
		
    	transform.position += dir * m_moveRate * Time.deltaTime;
		
		//See if we've made it to the end
		Vector3 myLoc = transform.position;
		Vector3 end = m_endPosition.position;
		// The end point's height is replaced with the crab's own, so only horizontal distance
		// counts toward arriving.
		end.y = myLoc.y;
		
    	if(Vector3.Distance (myLoc, end) < 1.0f)
    	{
			DestroyCrab ();
    	}
	}
	
	void SpawnReward()
	{
		//only spawn the reward if we were killed
		if ( m_shouldSpawnReward )
		{
			m_rewardObj.Activate();
		}
		
		Invoke("DelayCompletion", 1.0f);
	}
	
	void DelayCompletion()
	{
		Destroy (transform.root.gameObject);
	}
	
	public void DestroyCrab()
	{
		ChangeState(CrabState.EXPLODING);
	}
	
	void OnTriggerEnter(Collider col)
	{
		switch (col.tag)
		{
		case "Hamster":
            m_hamster = col.transform.root.gameObject;
			
			//Create our knocking particle
			GameObject knockParticle = GameObject.Instantiate (m_knockEffectPrefab, m_hamster.transform.position, Quaternion.identity) as GameObject;
			Destroy (knockParticle, 3.0f);
			
			{
				//check if we are flaming
				if(HWHamster.GetInstance().IsOnFire () == true)
				{
					//we killed him!
					
					//only spawn the reward
					m_shouldSpawnReward = true;
					
					HWHamster.GetInstance().EnemyKilled();
					
					DestroyCrab ();
				}
				else
				{
					//Normal collision
					
					if(m_hitHamster == false)
					{
						m_hitHamster = true;
						
						Invoke ("AllowHamsterHit", 1.0f);
						
						//do the knock
						Vector3 dir = m_hamster.transform.position - transform.position;
						dir.y = 0;
						dir.Normalize ();
						
						// Drag is cleared so the impulse below is not damped away; the push is
						// away from the crab with an equal upward part.
						m_hamster.rigidbody.drag = 0.0f;
						m_hamster.rigidbody.AddForce(dir * m_knockForce, ForceMode.Impulse);
						m_hamster.rigidbody.AddForce (Vector3.up * m_knockForce, ForceMode.Impulse);
						
						//make the hamster flung
						HWHamster.GetInstance().SetFlung ();
						
						m_audioClipPlayer.PlaySound("CrabSpinAttack_Once");
					}
				}
			}
			break;
		case "Enemy":
			//Try to reflect
			if(m_crabState == CrabState.MOVING)
			{
				if(m_lastReflection != col.gameObject)
				{
					m_lastReflection = col.gameObject;
					ChangeState(CrabState.REFLECTING);
				}
			}
			break;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(col.tag == "Hamster")
    	{
    		m_hamster = null;
    	}
	}
	
	void AllowHamsterHit()
	{
		m_hitHamster = false;
	}
	
	void CalculateStartEnd()
	{
		// A random yaw picks the direction of the track, then the crab is clamped to the ground
		// before the rays are cast.
		transform.rotation = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f);
		
		GetComponent<GroundClamp>().CheckForGround();
		
		int ejectLayerMask = 1 << 20;

		// Rays along +right and -right against layer 20 set the start and end points; a side that
		// hits nothing keeps its transform's old position.
		Ray r = new Ray(transform.position, transform.right);
        RaycastHit rh = new RaycastHit();

        if(Physics.Raycast(r, out rh, Mathf.Infinity, ejectLayerMask) == true)
        {
       		m_startPosition.position = rh.point; 
        }

        r = new Ray(transform.position, -transform.right);
        rh = new RaycastHit();

        if(Physics.Raycast(r, out rh, Mathf.Infinity, ejectLayerMask) == true)
        {
       		m_endPosition.position = rh.point;
        }
	}
}
