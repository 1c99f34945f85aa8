/////////////////////////////////////////////////////////////////////////////
////                   Goatorcycle Enemy Controller
////
//// This class controls the enemy goat motorcycle from spawning to attack 
//// patterns, to movement direction, etc.
////
//// Prefab : Goatorcycle
/////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System.Collections;

//Enemy goat controller
public class GoatorcycleEnemy : MonoBehaviour 
{
	//wheels
	public GameObject m_wheel;					//front wheel
	public GameObject m_goatorcycle;			//motorcycle

	//particles & effects
	public ParticleSystem m_treads;				//particles effects played on wheels when moving
	public ParticleSystem m_dustkick;			//dust player under the wheels
	public ParticleSystem m_eatingParticles;    //eat particles around mouth
	public GameObject m_knockEffectPrefab; 		//knock prefab

	//audio
	public AudioSource m_engineAudio;			//engine audio source

	//position references
	public Transform m_forwardPosition;			//front-most facing position
	public Transform m_backwardPosition;		//backward-facingest position
	public Transform m_midPosition;				//center most position
	public Transform m_islandLandPos;			//pos for the hamster to land (going to island)
	public Transform m_OffIslandPos;			//position for the hamster to land (leaving island)

	private AudioClipPlayer m_audioClipPlayer;	//refernce to clip player

    //speed variables
    public float m_slowMoveSpeed = .75f;		//moving in a straight line non-attack speed
    public float m_fastMoveSpeed = 2;			//attacking speed

    public float m_slowWheelMoveSpeed = 10;     //wheel turn speed when moving slow
    public float m_fastWheelMoveSpeed = 20;     //wheel turn speed when moving fast

	//floats
    private float m_moveSpeed;					//used to store speed transform is changed by (slow or fast moveSpeed)
    public float m_rotateSpeed = 2f;			//rotation turn speed
	private float m_hamsterDistance;     		//distance to hamster target block

    //vectors: storage dictory used to move/rotate/position our vehicle for diff. attack patterns
	private Vector3 m_desiredPos = Vector3.zero;  //block destination
	private Vector3 m_currVelocity = Vector3.zero;
	private Vector3 m_desiredFwd = Vector3.zero;
	private Vector3 m_origFwd = Vector3.zero;
	private Vector3 m_homeFwd = Vector3.zero;
	private Vector3 m_currentNormalFwd = Vector3.zero;

	//GameObjects
	private GameObject m_hamster;

	//bools
    private bool m_turnAround = false;
    private bool m_hitHamster = false;
	private bool m_waitingForFarPosition = false;

	//timers & times
	private float m_stateTime = 0;
	private float m_idleWaitTime = 10f;
    private float m_currentWaitTime = 10f;
    private float m_rotTime = 0f;
	private float m_rotRate = 150f;

	// Ramming speed
	public float m_smoothTime = 1.0f;							// Smooth transition
	public float m_knockForce = 100f;                           // amount to apply force to player on contact 
	public float m_shootAngle = 45f;							// hamster impact angle...knock back angle (magic angle)
	private float m_startHitDist = 25f;							// Start ramming when this far from Hamster's collider.
	private float m_minRammingDist = 5f;						// Stop ramming when this close to Hamster's collider.
	public float m_fastMod = .25f;

	// Tilt variables
	public float m_maxLeanAngle = 20f;							// The max angle we want to lean the Goat in the direction of the hamster.
	public float m_leanTime = 10f;
    private Quaternion m_desiredTiltRotation = Quaternion.Euler(Vector3.zero);
    private Quaternion m_startTiltRotation = Quaternion.Euler(Vector3.zero);
	private Vector3 m_lastPos = Vector3.zero;
	float m_velocity;
	float m_angleBetweenGoatAndHamster;
	float m_halfTotalDistToHamster;

	//goatorcycle state object
	private GoatState m_currentState;

	//goatorcycle movement object
	private MovePosition m_moveState;
	/// <summary>
	/// IN_FRONT means no tilt until the first charge sets a direction.
	/// </summary>
	private TiltDirection m_ramTiltDir = TiltDirection.IN_FRONT;
	private Vector3 m_ramStartPos = Vector3.zero;

	//GOATORCYLE STATE
    private enum GoatState
    {
        TURN_AROUND,
		BAH_EAT,
        FAST_FORWARD,
        HEAD_BUTTING,
        SLOW_FORWARD,
        MOVE_FORWARD,
        ROTATING_TO_TARGET,
        ROTATING_TO_HOME,
        ROTATING_TO_ORIGINAL,
		MOVING_TO_ORIGINAL
    };

	//MOVEMENT STATE
    private enum MovePosition
    {
        START,
        MID,
        FORWARD,
        BACKWARD,
        HAMSTER
    }

	//TURN STATE
    private enum TiltDirection
    {
        RIGHT,
        LEFT,
        IN_FRONT
    }

	//Singleton Pattern Instance
	private static GoatorcycleEnemy m_instance = null;
	void Awake(){
		// The last Awake wins. GetInstance returns null before any Awake runs.
		m_instance = this;
	}

    // Use this for initialization
	void Start () 
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();	// Audio clip component

		m_homeFwd = this.transform.forward;						//spawned facing angle (facing the way we want home)
		m_currentState = GoatState.SLOW_FORWARD;				//Start Goat in "Slow forward" State

		m_currentNormalFwd = m_homeFwd;
		m_desiredPos = m_forwardPosition.position;
		m_moveState = MovePosition.START;						//Set first state so he doesn't go to the end of the line

		m_audioClipPlayer.PlaySound("Engine_Loop");				//Start the engine sounds
        m_eatingParticles.Stop();								//make sure we don't play eat particles at start
	}

    //FreakOut
    public void FreakOut(GameObject target) 
	{
        // Only stores the target. The chase starts in Update once the hamster is truly at rest and
        // farther than m_startHitDist.
        m_hamster = target;													//GET hamster....CHEESY?!!
        HamsterTracker.GetInstance().HaltCompletion();						//flip things in hamster to tell him not to do end game animations
    }

	//Calm Down
    public void CalmDown() 
	{
        // Must run before m_hamster is cleared below.
        EventCamera.GetInstance().m_target = m_hamster;						//EventCamera target resets to original(old) hamster position
        EventCamera.GetInstance().m_remainStatic = false;					//reset for camera panning updating
        HamsterTracker.GetInstance().AllowCompletion();						//flip things to enalbe EndGame animations
        m_hitHamster = false;												//hamster shouldn't get hit
        m_hamster = null;													//Set hamster to null
        ChangeState(GoatState.ROTATING_TO_HOME);							//Set the goat state to "Rotating back home"
	}
	
	//Update Method
	void Update () 
	{
		// Determine the velocity the goatorcycle is moving at
		m_velocity = Vector3.Distance(m_lastPos,transform.position) / Time.deltaTime;		
		// Pitch is velocity / 5 clamped to 1–2: 5 m/s or slower plays at 1, 7.5 m/s at 1.5, 10 m/s
		// and up at 2.
		float sfxMod = m_velocity / 5f;													
		m_engineAudio.pitch = Mathf.Clamp(sfxMod,1f,2f);									// We stop animating after 20 m/s, and it looks weird simply clamping at 20m/s, so clamp to 5m/s and change pitch/volume instead
		
		// Update m_lastPos at the end so we still have the last position to calculate velocity from.
		m_lastPos = this.transform.position;

		//Check if the Hamster is at rest (move to new state.
		if (m_hamster != null && HamsterTracker.GetInstance().TrulyAtRest() && m_currentState != GoatState.HEAD_BUTTING && (m_currentState != GoatState.FAST_FORWARD) && (m_currentState != GoatState.TURN_AROUND) && (m_currentState != GoatState.ROTATING_TO_TARGET) && !m_turnAround)
		{
			// Only runs while a target is set, the hamster has settled, and no charge, turn or
			// headbutt is underway, so a charge is never retargeted midway.
			m_hamsterDistance = Vector3.Distance(m_hamster.transform.position, this.transform.position);
			bool hamsterIsBehind = CheckIfBehind(m_hamster.transform.position);

			// Leaves eating first so its particles stop; the state may be overwritten again below.
			if (m_currentState == GoatState.BAH_EAT)
			{
				ChangeState(GoatState.SLOW_FORWARD);
			}

			// Closer than m_startHitDist the goat keeps patrolling, and m_waitingForFarPosition
			// makes its next turns skip eating.
			if (m_hamsterDistance > m_startHitDist)
			{
				// Get the direction to the hamster
				Vector3 toHamster = m_hamster.transform.position - this.transform.position;
				toHamster.Normalize();

				// Get the perpendicular direction, and normalize
				Vector3 toEventCamOffset = Vector3.Cross( toHamster, Vector3.up );
                // toHamster can have a y part, so the cross product may not be unit length.
                toEventCamOffset.Normalize();

				// Set the camera position to be 20 meters past the hamster (away from the goat) and 15 meters to the side
                Vector3 desiredEventCameraPosition = m_hamster.transform.position + toHamster * 20f + toEventCamOffset * 15f;
				// Raise the camera above the hamster
				desiredEventCameraPosition.y = m_hamster.transform.position.y + 10;
				// Example: goat at the origin, hamster at (0,0,30). toHamster is (0,0,1) and the
				// side offset (-1,0,0), so the camera sits at (-15, y+10, 50).
				GameManager.GetInstance().SwitchToEventCamera(this.gameObject, desiredEventCameraPosition, true);

				//based on where goat is choose new state (will go into update state below)
				if(hamsterIsBehind)
				{
					ChangeState(GoatState.ROTATING_TO_TARGET);
				}
				else
				{
					ChangeState(GoatState.FAST_FORWARD);
				}
				m_waitingForFarPosition = false;
			}
			else //Otherwise it is not far away, wait till super far away to chase
			{
				m_waitingForFarPosition = true;
			}
		}
		//State Machine inside a switch statement
		m_stateTime += Time.deltaTime;
		
		switch (m_currentState)
		{
			case GoatState.TURN_AROUND:
				UpdateRotation();
				break;
			case GoatState.BAH_EAT:		//wait for the wait timer to elapse then start moving again
                // m_currentWaitTime resets only when it runs out, so an eat interrupted by a chase
                // resumes the leftover time next time.
                m_currentWaitTime -= Time.deltaTime;
				if (m_currentWaitTime < 0f)
				{
					m_currentWaitTime = m_idleWaitTime;
					ChangeState(GoatState.SLOW_FORWARD);
				}
				break;
			case GoatState.ROTATING_TO_TARGET:
				UpdateRotation();
				break;
            case GoatState.ROTATING_TO_HOME:
                UpdateRotation();
                break;
			case GoatState.ROTATING_TO_ORIGINAL:
                UpdateRotation(); 
				break;
			case GoatState.SLOW_FORWARD:
				UpdateMovement();
				break;
			case GoatState.FAST_FORWARD:
				// Movement waits 1.5 s after entering the state, and also while a hit is pending
				// until the hamster comes to rest.
				if(m_hitHamster && m_hamster != null && HamsterTracker.GetInstance().IsAtRest())
				{
					m_hitHamster = false;
				}
				if (!m_hitHamster && m_stateTime > 1.5f)
				{
					UpdateMovement();
				}
				break;
			case GoatState.HEAD_BUTTING:
				// When the headbutt clip ends, the hit flag is cleared so the branch below can
				// start another charge once the hamster settles.
				if (!m_goatorcycle.animation.isPlaying)
				{
					m_goatorcycle.animation.CrossFade("Idle", .5f);
					m_hitHamster = false;
				}
				// This is the distance to the hamster position captured when the charge began, not
				// to the live hamster.
				m_hamsterDistance = Vector3.Distance(this.transform.position, m_desiredPos);
				if (m_moveState == MovePosition.HAMSTER && m_hamsterDistance > m_minRammingDist)
				{
					UpdateMovement();
				}

				// If the hamster is destroyed, return home
				if (m_hamster == null)
				{
					ChangeState(GoatState.ROTATING_TO_HOME);
				}
				else if (m_hamster != null && HamsterTracker.GetInstance().TrulyAtRest() && !m_hitHamster)
				{
					ChangeState(GoatState.FAST_FORWARD);
				}
				break;
			case GoatState.MOVING_TO_ORIGINAL:
				UpdateMovement();
				break;
		}
    }
	
	
	// Changes the Goatorcycle's current state
	// SetParam:	_state - The new state we want the Goatorcycle to be in
	// Returns:		n/a
	private void ChangeState(GoatState state)
	{
		// Resetting here makes the rotation slerp and the 1.5 s charge delay count from entry into
		// the new state.
		m_stateTime = 0f;

		switch (state)
		{
		    case GoatState.BAH_EAT:
				//particle changes
                m_eatingParticles.Play();						//start eating particles (puff around mouth)
                m_dustkick.Stop();                         		// stop dust kicking
				//animation changes
                m_goatorcycle.transform.animation.CrossFade("EatBahhh", .5f);	//change animatin state to BAH-EAT
                break;
			case GoatState.SLOW_FORWARD:
				//particle changes
                m_eatingParticles.Stop();						//stop eating
                m_dustkick.Play();								//play dust 
                m_treads.Play();								//play treads
				//animation changes
                m_goatorcycle.transform.animation.CrossFade("SlowForward", .5f); 	//play slow forward animation state
			    break;
			case GoatState.FAST_FORWARD:
				//particle changes
                m_eatingParticles.Stop();						//stop eating
                m_dustkick.Play();								//play dust stirr
				//animation changes
                m_goatorcycle.transform.animation.CrossFade("FastForward", .5f);		//chang animation state to FAST_FORWARD
				
				//Check which direction hamster is in, and appropriately tilt the goat toward it
				m_ramTiltDir = CheckDirection(m_hamster.transform.position);
				// Requires m_hamster to be non-null. Every path into this state passes a non-null
				// check first.
				m_startTiltRotation = this.transform.rotation;

				// Get the amount we want to tilt the goat towards the hamster
				Vector3 toHamster = m_hamster.transform.position - this.transform.position;				
                m_angleBetweenGoatAndHamster = Vector3.Angle(this.transform.forward,toHamster);
				// Equals min(angle, m_maxLeanAngle) for non-negative angles: 12 degrees leans 12,
				// 60 degrees leans 20.
				float angleModifier = m_maxLeanAngle * Mathf.Clamp01(m_angleBetweenGoatAndHamster/m_maxLeanAngle);

				//Lean the goat this amount toward the hamster
				switch(m_ramTiltDir)
				{
					// IN_FRONT leaves m_desiredTiltRotation unchanged. UpdateMovement skips
					// tilting in that case, so the stale value is not used.
					case TiltDirection.LEFT:
						m_desiredTiltRotation = Quaternion.Euler(m_startTiltRotation.eulerAngles.x,
                                 m_startTiltRotation.eulerAngles.y,
                                 m_startTiltRotation.eulerAngles.z + angleModifier );
						break;
					case TiltDirection.RIGHT:
						m_desiredTiltRotation = Quaternion.Euler(m_startTiltRotation.eulerAngles.x,
                                 m_startTiltRotation.eulerAngles.y,
                                 m_startTiltRotation.eulerAngles.z - angleModifier );
						break;
				}

				m_treads.Play();												   //play treads going really fast (dust);
				m_desiredPos = m_hamster.transform.position;					   //set the desired position to hamster position

				m_moveState = MovePosition.HAMSTER;								   //move state is hamster
				m_ramStartPos = this.transform.position;						   //ram start position
				// Tilt timing is based on half the straight-line distance at charge start. For 40
				// units the lean peaks after 20.
				m_halfTotalDistToHamster = 0.5f*Vector3.Magnitude(toHamster);	   //half way position to the hmazter
				break;
			case GoatState.HEAD_BUTTING:
				//animation changeds
				m_goatorcycle.transform.animation.CrossFade("HeadButt", .5f);	    //change animation state
				m_hitHamster = true;												//hit hamstment (started to hit hamster flag)

				StartCoroutine(DelayHit());											//do a delayed hit based on animation time
				break;
			case GoatState.TURN_AROUND:
				//particle play
                m_eatingParticles.Stop();								//stop eating
                m_treads.Stop();										//stop tread particles

				//set rotation direction stuff
				m_goatorcycle.transform.animation.CrossFade("Idle", .5f);	//start idle
				// Heading is flattened to the horizontal. m_rotTime is angle over 150 deg/s, so a
				// 180 degree turn takes 1.2 s.
				m_currentNormalFwd = -m_currentNormalFwd;				//"flip" the forward direction vector
				m_desiredFwd = m_currentNormalFwd;						//make this the desired forward position
				m_desiredFwd.y = 0;										//make sure not going offf the block
				m_desiredFwd.Normalize();								//Normalize

				m_origFwd = this.transform.forward;						//get goat's current forward position
				m_origFwd.y = 0;										//make sure not going offf the block
				m_origFwd.Normalize();                                  //Normalize

				float angleTo = Vector3.Angle(m_origFwd, m_desiredFwd);	//angle to the desired forward positioned (so we rotated the right amount)
				m_rotTime = angleTo / m_rotRate;						//set Rotation Time to how long it should take to rotate back
				break;
			case GoatState.ROTATING_TO_TARGET:
				//particle play
                m_eatingParticles.Stop();								//Stop eat particles
                m_treads.Stop();										//Stop treads

				//goat movement stuff
				m_goatorcycle.transform.animation.CrossFade("Idle", .5f);    //start idle
				m_currentNormalFwd = -m_currentNormalFwd;				//"flip" forward direction vector
				m_desiredFwd = m_currentNormalFwd;						//make this the desired forward position
				m_desiredFwd.y = 0;										//make sure not going offf the block
				m_desiredFwd.Normalize();								//Normalize

				m_origFwd = this.transform.forward;						//get goat's current forward position
				m_origFwd.y = 0;										//make sure not going offf the block
				m_origFwd.Normalize();									//Normalize

				angleTo = Vector3.Angle(m_origFwd, m_desiredFwd);		//angle to the desired forward positioned (so we rotated the right amount)
                m_rotTime = angleTo / m_rotRate;						//set Rotation Time to how long it should take to rotate back

                //in case of normalizing issues, double flip
                if (m_rotTime < 1f)
                {
                    // A flip is kept only if it is at least 150 degrees from the current heading
                    // (m_rotTime >= 1 s at 150 deg/s). Otherwise the unflipped axis is the target,
                    // while m_rotTime keeps the value computed for the flipped one.
                    m_currentNormalFwd = -m_currentNormalFwd;
                    m_desiredFwd = m_currentNormalFwd;
                    m_desiredFwd.y = 0;
                    m_desiredFwd.Normalize();
                }

				break;
            case GoatState.ROTATING_TO_HOME:
				//player stuff
                m_treads.Stop();
				//movement stuff
                m_goatorcycle.transform.animation.CrossFade("Idle", .5f);   //start idle animatiokn
				
				//set home position to front most position
                m_desiredPos = m_forwardPosition.position;

                // Faces the forward waypoint itself rather than m_homeFwd, and leaves
                // m_currentNormalFwd unchanged.
                m_desiredFwd = m_desiredPos - this.transform.position; //normalize to desired forward position
                m_desiredFwd.y = 0;										//make sure not going offf the block
                m_desiredFwd.Normalize();								//Normalize

                m_origFwd = this.transform.forward;						//get goat's current forward position
                m_origFwd.y = 0;										//make sure not going offf the block
                m_origFwd.Normalize();

                angleTo = Vector3.Angle(m_origFwd, m_desiredFwd);		//angle to the desired forward positioned (so we rotated the right amount)
                m_rotTime = angleTo / m_rotRate;						//set Rotation Time to how long it should take to rotate back
                break;
            case GoatState.ROTATING_TO_ORIGINAL:
				//player stuff
                m_dustkick.Stop();
                m_treads.Stop();
				//movement stuff
                m_goatorcycle.transform.animation.CrossFade("Idle", .5f);   //start idle animatiokn

                // Facing away from the spawn heading means the next TURN_AROUND flips back to
                // m_homeFwd.
                m_currentNormalFwd = -m_homeFwd;						//get back home forward direction

                m_desiredFwd = m_currentNormalFwd;
                m_desiredFwd.y = 0;										//make sure not going offf the block
                m_desiredFwd.Normalize();

                m_origFwd = this.transform.forward;						//get goat's current forward position
                m_origFwd.y = 0;										//make sure not going offf the block
                m_origFwd.Normalize();

                angleTo = Vector3.Angle(m_origFwd, m_desiredFwd);		//angle to the desired forward positioned (so we rotated the right amount)
                m_rotTime = angleTo / m_rotRate;						//set Rotation Time to how long it should take to rotate back
                break;
		}

		// Assigned last, so the case code above runs before the new state is visible.
		m_currentState = state;
	}
	
	// Updates the rotation for the goat based on its state
	// SetParam:	n/a
	// Returns:		n/a
	private void UpdateRotation()
	{
		// Vector3.Slerp clamps t to 1, so the heading holds at m_desiredFwd until m_stateTime
		// passes m_rotTime. A zero angle gives m_rotTime 0, and the state ends on the first
		// update.
		this.transform.forward = Vector3.Slerp(m_origFwd, m_desiredFwd, m_stateTime / m_rotTime);
		if (m_stateTime > m_rotTime)
				{
					switch(m_currentState)
					{
						case GoatState.TURN_AROUND:
							if(m_waitingForFarPosition)
							{
								ChangeState(GoatState.SLOW_FORWARD);
							}
							else
							{
								ChangeState(GoatState.BAH_EAT);
							}
							break;
						case GoatState.ROTATING_TO_TARGET:
							ChangeState(GoatState.FAST_FORWARD);
						break;	
						case GoatState.ROTATING_TO_HOME:
							// Drives MOVING_TO_ORIGINAL to the forward waypoint; arriving there
							// leads to ROTATING_TO_ORIGINAL.
							m_desiredPos = m_forwardPosition.position;		//get back home position
							m_moveState = MovePosition.FORWARD;

							ChangeState(GoatState.MOVING_TO_ORIGINAL);
						break;	
						case GoatState.ROTATING_TO_ORIGINAL:
							if(m_waitingForFarPosition)
							{
								ChangeState(GoatState.SLOW_FORWARD);
							}
							else
							{
								ChangeState(GoatState.BAH_EAT);
							}
							break;
					}
				}
	}
	
	// Updates movement for the goatorcycle for SLOW_FORWARD, FAST_FORWARD, HEAD_BUTTING, AND MOVING_TO_ORIGINAL
	// SetParam:	n/a
	// Returns:		n/a	
	private void UpdateMovement()
	{		
		GetComponent<GroundClamp>().m_continuous = true;			 			//ground clamp on
		float speedMod = 1f;  													//change speed movement
        m_moveSpeed = m_slowMoveSpeed;											//change move speed to slow move speed
		
		if (m_moveState == MovePosition.HAMSTER)								//go toward moving hamster
        {
            // Flattened every frame so the charge never heads up or down toward the hamster.
            m_desiredPos.y = transform.position.y;								//Set Y position to our Y position (don't want to head towards hamster vertically)

			speedMod = m_fastMod;												//start speed changer to fast mod (faster to hit hamster)
            m_moveSpeed = m_fastMoveSpeed;										//move speed change

			if(m_ramTiltDir != TiltDirection.IN_FRONT)
			{
				Vector3 distFromStart = this.transform.position - m_ramStartPos;
				float distSqMag = distFromStart.magnitude;

				// Tilt peaks at the halfway point and returns after it. With half = 20, having
				// travelled 10 gives SmoothStep(0.5) = 0.5, half the lean. The Min caps the return
				// at 1, so past the full distance the goat holds its start rotation. The whole
				// rotation is set, so heading stays that of the ram start.
				if(distSqMag < m_halfTotalDistToHamster) //halfway
				{
					float distPercent = distSqMag / m_halfTotalDistToHamster;
					// From start to half to full (0-1.0)
					this.transform.rotation = Quaternion.Lerp( m_startTiltRotation, m_desiredTiltRotation, Mathf.SmoothStep(0.0f,1.0f,distPercent) );
				}
				else // Otherwise, interpolate from the goat back to its NORMAL position
				{
					float distPercent = Mathf.Min((distSqMag - m_halfTotalDistToHamster) / m_halfTotalDistToHamster, 1.0f);
					// From half to end to full (0-1.0)
					this.transform.rotation = Quaternion.Lerp( m_desiredTiltRotation, m_startTiltRotation, Mathf.SmoothStep(0.0f,1.0f,distPercent) );
				}
			}
        }

		// Moves a fraction deltaTime * speed of the remaining gap each frame. At 60 fps and 0.75
		// that is 1.25%, so the target is only approached, never reached exactly; the distance
		// thresholds below handle that.
		this.transform.position = Vector3.Lerp(this.transform.position, m_desiredPos, Time.deltaTime * m_moveSpeed);	//adjust transform position

		Vector3 tempPos = m_desiredPos;														//temp pos to adjust height ()
		tempPos.y = this.transform.position.y;												//reset height to current height

		//hit hamster when close distance between locations
		if (m_moveState == MovePosition.HAMSTER && m_currentState == GoatState.FAST_FORWARD && Vector3.Distance(this.transform.position, tempPos) < 20f)
		{
            ChangeState(GoatState.HEAD_BUTTING);
		}

		//if close to next position change the next one to go to
		if (Vector3.Distance(this.transform.position, tempPos) < 1.5f)
		{
			// Each case assigns the next waypoint, so the state check below sees the waypoint
			// about to be driven to, not the one just reached. Arriving at mid sets FORWARD, so
			// the goat eats at the mid point; arriving at forward or backward turns it around.
			switch (m_moveState)
			{
				case MovePosition.START:
					m_desiredPos = m_backwardPosition.position;
					m_moveState = MovePosition.BACKWARD;
					break;
				case MovePosition.BACKWARD:
					m_desiredPos = m_midPosition.position;
					m_moveState = MovePosition.MID;
					break;
				case MovePosition.FORWARD:
					m_desiredPos = m_backwardPosition.position;
                    m_moveState = MovePosition.BACKWARD;
					break;
				case MovePosition.MID:
					m_desiredPos = m_forwardPosition.position;
					m_moveState = MovePosition.FORWARD;
					break;
				case MovePosition.HAMSTER:
					break;
				default:
					break;
			}
			// Clamping is turned back on at the next UpdateMovement call, so it stays off while
			// rotating or eating.
			GetComponent<GroundClamp>().m_continuous = false;							//turn off ground clamp
			
			//state stuff
           if ( m_moveState == MovePosition.FORWARD && m_currentState != GoatState.MOVING_TO_ORIGINAL)
            {
                 ChangeState(GoatState.BAH_EAT);
			}
			else if (m_currentState == GoatState.MOVING_TO_ORIGINAL)
            {
                ChangeState(GoatState.ROTATING_TO_ORIGINAL);
            }
			else
			{
				 ChangeState(GoatState.TURN_AROUND);
			}
		}
		
	}

	// Wait until the animation has acutally played that shows the goat ram the hamster,
	// then send the hamster.
	// SetParam:	n/a
	// Returns:		IEnumerator
	private IEnumerator DelayHit()
	{
        // Lets the headbutt animation reach its contact frame before the hamster is launched.
        yield return new WaitForSeconds(.5f);					//delay before we knock hit the hampster

        // Uses the tracker's instance rather than m_hamster, so the launch happens even if
        // CalmDown cleared m_hamster during the wait.
        GameObject hamster = HamsterTracker.GetInstance().gameObject;							//reference the hamster
        // Zero drag keeps the flight close to the ballistic path computed below.
        hamster.rigidbody.drag = 0;																//set hamster drag to 0
    
		if (CheckIfBehind(m_islandLandPos.position))											//invert calculation base on direction we're chasing e.g. front is down island/behind is off island
		{
            // If the island landing point lies behind the goat, the hamster is sent to the
            // off-island point instead.
            hamster.rigidbody.velocity = BallisticVel(m_OffIslandPos, m_shootAngle);
        }
        else
        {
			hamster.rigidbody.velocity = BallisticVel(m_islandLandPos, m_shootAngle);
        }

        // Orients the effect along the launch direction.
        Quaternion rot = Quaternion.LookRotation(hamster.rigidbody.velocity);
        GameObject spawnedMetalEffect = Instantiate(m_knockEffectPrefab, hamster.transform.position, rot) as GameObject;			//play particle effects on hamster
        Destroy(spawnedMetalEffect, 5.0f);														//destroy particle effects
		m_audioClipPlayer.PlaySound("Hit_Once");												//ahh....sfx
        hamster.GetComponent<HamsterTracker>().SetToCrabFlung();							    //hamster in flung mode
	}
	
	// Check if an object is behind the Goatorcycle
	// SetParam:	otherObjectPos - The position of the object we're checking if it's behind or not
	// Returns:		Is the object behind the goatorcylce? (True or False)
    private bool CheckIfBehind(Vector3 otherObjectPos)
    {
        Vector3 dirToTarget = transform.InverseTransformPoint(otherObjectPos);

        // A point exactly level with the goat (z == 0) counts as not behind.
        if (dirToTarget.z < 0)
        {
            print("Object is behind");
            return true; // Object is behind
        }

        if (dirToTarget.z > 0)
        {
            print("Object is in front");
            return false; // Object is in front
        }
        return false;
    }
	
	// Figure out if an object is to the left of the goatorcycle or not
	// SetParam:	otherObjectPos - The position of the object we're checking if it's behind or not
	// Returns:		Occurance of enumeration	
    private TiltDirection CheckDirection(Vector3 otherObjectPos)
    {
        Vector3 dirToTarget = transform.InverseTransformPoint(otherObjectPos);

        // x exactly 0 gives IN_FRONT, which disables the ram tilt.
        if (dirToTarget.x < 0)
        {
            print("Object is left");
            return TiltDirection.LEFT; // Object is to the left
        }

        if (dirToTarget.x > 0)
        {
            print("Object is to the right");
            return TiltDirection.RIGHT; // Object is to the right
        }
		print ("Object is directly in front");
        return TiltDirection.IN_FRONT; // Object is in front
    }

	// Calculate the velocity needed to move from the goatorycle to the target at angle
	// SetParam:	target - the destination we want to hit
	//				angle  - the angle of descent to the target
	// Returns:		velocity object
    private Vector3 BallisticVel(Transform target, float angle)
    {
        // Requires angle strictly between 0 and 90 degrees, where sin(2a) and tan(a) are non-zero.
        // Distance is measured from the goat, not the hamster. At 45 degrees, a flat 10 units and
        // height 0 give about sqrt(10 * 9.81) ≈ 9.9; 2 units higher adds 2 / tan(45) to the
        // distance, about 10.85.
        Vector3 dir = target.position - transform.position;			// target getting hit
        float height = dir.y;                                       // height diff getting hit
        dir.y = 0;                                                  // retain previous height
        float dist = dir.magnitude;                                 // target distance
        float a = angle * Mathf.Deg2Rad;                            // convert to radians
        // Makes dir point up at the launch angle before it is normalized.
        dir.y = dist * Mathf.Tan(a);                                // set elevation
        dist += height / Mathf.Tan(a);                              // project positions

        // initial speed
        float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
        return vel * dir.normalized;                                // magnitude of trajectory speed
    }

    // GET references
    public static GoatorcycleEnemy GetInstance() { return m_instance; }
}
