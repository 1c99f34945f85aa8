using UnityEngine;

public class VAimCannon : MonoBehaviour 
{
	public GameObject		m_hamsterBallPrefab;
	public GameObject		m_muzzleBurstEffectPrefab;
	public GameObject		m_shotArcIndicator;

	public GameObject		m_cannonBasePrefab;

	public Animation 		m_cannonAnim;
	public GameObject 		m_cannonFireAnimEffect;
	private GameObject 		m_hamsterSkin;

	public Transform		m_firePos;
	public float			m_minFireDist;
	public float			m_maxFireDist		= 50.0f;

	public float			m_minFireVelocity 	= 15.0f;
	public float			m_maxFireVelocity 	= 45.0f;
	public float			m_timeToMaxForce 	= 1.0f;
	public float			m_waitAtMaxTime 	= 0.5f;

	public float			m_arcRotSpeed 		= 20.0f;
	public float			m_touchSampleDistRot	= 5.0f;		// How far in front of the camera to cast our swipe touch ray for updating the left-right rotation
	public float			m_touchSampleDistPitch	= 7.0f;		// How far in front of the camera to cast our swipe touch ray for updating the up-down rotation
															// Must be higher than touch sample dist rotate because we are rotating up/down on the base of the cannon which has offset from the camera to the origin

	public float			m_maxPitchAngle		= 60.0f;	// This is the max pitch angle downwards when looking at cannon base forward forward.  If you look up at the cannon base up, you will be able to pitch to the same pitch max above base forward
	public float			m_minPitchAngle		= 10.0f;	// This is the min pitch angle downwards when looking at cannon base forward forward.  If you look up at the cannon base up, you will be able to pitch to the same pitch min above base forward

	private GameObject 		m_cannonBase;
	private Animation 		m_cannonBaseMeshAnim;
	private GroundClamp 	m_baseClamp;			// Clamp the cannon base to the ground

	private ParticleSystem	m_buttonGlowEffect;		// Particle effect for the lit up tennis ball pressure button
	private ParticleSystem	m_buttonChargeEffect;	// Particle effect for the charge particles gathering around the tennis ball cannon pressure button
	private ParticleSystem	m_sleepyZEffect;		// Particle effect for the Zs above the exhausted hamster's head

	private AudioClipPlayer m_audioClipPlayer;

	private enum FireState
	{
		Idle,
		Locked
	};

	private enum RotateState
	{
		Idle,
		Rotating,
		Locked
	};
	private RotateState		m_rotateState			= RotateState.Locked;
	private int				m_rotateTouchIdx		= -1;			// Which touch index controls the rotation of the cannon

	private Vector3			m_minRotFwd				= Vector3.zero;	// The max forward the camera can easily look rotating left (because of marginal std clamps in GroundClamp)
	private Vector3			m_maxRotFwd				= Vector3.zero;	// The max forward the camera can easily look rotating right (because of marginal std clamps in GroundClamp)
	private Vector3			m_minPitchFwd			= Vector3.zero;	// The min pitch forward vector the camera can look.  Calculated from m_minPitchAngle.
	private Vector3			m_maxPitchFwd			= Vector3.zero;	// The max pitch forward vector the camera can look.  Calculated from m_maxPitchAngle.

	private float			m_angleDiffToPlaySound	= 3.0f;			// How much we have to rotate the cannon to play the 'smooth turning' sound again
	private Vector3			m_soundFwd				= Vector3.zero;	// What forward we last noted when the sound was last played, so we know when to play again for turning, based on difference
	private Vector3			m_desiredBaseFwd		= Vector3.zero;	// Desired direction to look from cannon base
	private Vector3			m_desiredFwd			= Vector3.zero;	// Desired direction to look from cannon (take into account pitch)
	private bool			m_inverted				= false;		// Flipped the controls?
	private Vector2			m_touchOffset			= Vector2.zero;	// Offset from the initial touch down, so the cannon doesn't 'jerk' to what the finger is touching on the first frame

	private enum ArcState
	{
		SHOWN,			// Fully visible
		FADING_IN,		// Fading in visibility
		FADING_OUT,		// Fading out visibility
		HIDDEN			// Not visible
	};
	private ArcState		m_arcState				= ArcState.HIDDEN;	// Current visiblity state
	private float			m_arcFadeTime			= 0.0f;				// Current time, starting when the arc fade in/out state was changed, so we can fade in the arc over time

	private FireState	m_fireState	 = FireState.Locked;

	/// <summary>
	/// These are static because instance field initializers below use them as array sizes, and C#
	/// does not allow them to read instance fields.
	/// </summary>
	private static int		m_numArcSamples		= 200;
	private static int		m_numIndicatorObj	= 5;

	private Vector3[]		m_arcPositionsMin	= new Vector3[m_numArcSamples];
	private Vector3[]		m_arcPositionsMax	= new Vector3[m_numArcSamples];
	private GameObject[]	m_arcShotIndicatorObj = new GameObject[m_numIndicatorObj];

	private float			m_idleTime					= 0.0f;
	private bool			m_playedHamsterSleeping		= false;

	public GameObject GetCannonBase()
    {
        return m_cannonBase;
    }

	void Awake()
	{
		m_audioClipPlayer = this.GetComponent<AudioClipPlayer>();

		m_cannonBase = (GameObject)GameObject.Instantiate(m_cannonBasePrefab, this.transform.position, this.transform.rotation);
		// The cannon becomes a child of its base, so base yaw carries the cannon and the cannon's
		// own LookAt only adds pitch.
		this.transform.parent = m_cannonBase.transform;

		m_baseClamp = m_cannonBase.GetComponent<GroundClamp>();

		//Keep track of arc circle for shot
		for (int i = 0; i < m_numIndicatorObj; i++)
		{
			m_arcShotIndicatorObj[i] = (GameObject)GameObject.Instantiate(m_shotArcIndicator, this.transform.position, this.transform.rotation);
			// The spin grows with the index: 0, 20, 40, 60 and 80 for the default m_arcRotSpeed of
			// 20.
			m_arcShotIndicatorObj[i].GetComponent<Rotator>().SetRotSpeed( m_arcShotIndicatorObj[i].transform.forward * ((float)i) * m_arcRotSpeed);
		}		

		// The arcs come from m_firePos's pose now, and the indicator placement below depends on
		// them.
		CalculateShotArcs();	// Initial calc of shot arcs, will not change during play, ok
		for (int i = 0; i < m_numIndicatorObj; i++)
		{
			// The indices used are 1, 4, 7, 10 and 13, so m_numIndicatorObj * 3 - 2 must stay
			// below m_numArcSamples. At speed 45 these points lie 2.25 to 29.25 units out, before
			// the default max arc starts to drop at i=23.
			m_arcShotIndicatorObj[i].transform.position = m_arcPositionsMax[ i*3 + 1];
			// Indicators are positioned only here, after the arcs exist. After this they follow
			// the aim as children of m_firePos.
			m_arcShotIndicatorObj[i].transform.parent = m_firePos;
		}

		//Grab the ambient particle effect on the cannon button
		m_buttonGlowEffect = GameObject.Find("ButtonGlow").GetComponent<ParticleSystem>();

		//Grab the effect that plays to charge the shot
		m_buttonChargeEffect = GameObject.Find("ChargeParticle").GetComponent<ParticleSystem>();

		//Grab the effect zs that appear above the hamster's head when exhausted.
		m_sleepyZEffect = GameObject.Find("SleepyZs").GetComponent<ParticleSystem>();

		// Each object found above must exist and be active at Awake, or these calls throw.
		m_buttonGlowEffect.Play();
		m_buttonChargeEffect.Stop();
		m_sleepyZEffect.Stop();

		m_cannonBaseMeshAnim = GameObject.Find("VMCannonBase").GetComponent<Animation>();

		//Mirror the cannon if the settings are right or not
		if (PlayerPrefsX.GetBool("MirrorHorizontal", true))
		{
			// A negative x scale mirrors the base mesh.
			m_cannonBaseMeshAnim.transform.localScale = new Vector3(-3.0f, 3.0f, 3.0f);
		}
		else
		{
			m_cannonBaseMeshAnim.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
		}

		// Once lets the clip finish and stop, so the base stays in its end pose.
		m_cannonBaseMeshAnim["Off"].wrapMode = WrapMode.Once;
		m_cannonBaseMeshAnim["On"].wrapMode = WrapMode.Once;

		m_cannonBaseMeshAnim.Play("Off");

		//Set up cannon ball animation
		m_cannonAnim["Fire"].wrapMode = WrapMode.Once;
		m_cannonAnim["Idle"].wrapMode = WrapMode.Loop;
		m_cannonAnim.CrossFade("Idle");

	}

	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		//process touch
		ProcessInput();

		UpdateRotateState();		// Call every frame e.g. to check if reached max rotation angle
		UpdateFireState();
		UpdateArcState();			// fading in/fading out, etc. of arc

		//Add is idle timer here so that we don't override it when touching (since when you're hitting the button constantly you're not idle), 
		//like other classes usually do.
		//It's a little rediculous to have to put timers on like so many different classes, but at least it keeps the logic completely separate
		//from every other class that exists.
		if (IsIdle())
		{
			m_idleTime += Time.deltaTime;
			
			// The flag makes the sleep sound and Zs start once per idle spell. The wake-up branch
			// below clears it.
			if ( m_idleTime > 10.0f && !m_playedHamsterSleeping)
			{
				m_playedHamsterSleeping = true;

				m_audioClipPlayer.PlaySound("HamsterSleep_Loop");

				//Show the Z effect above the hamster's head to indicate that it's done its job for the day and needs to lie down.
				m_sleepyZEffect.Play();
				
				//hide the shot arc path
				HideArc();
				
			}
			
		}
		else if (!IsLocked() && !IsIdle())	// Not locked, and not idle, so active
		{
			// Mixed states, such as rotate Idle with fire Locked right after a shot, are neither
			// idle nor locked. They land here and reset the idle timer.
			if (m_playedHamsterSleeping)
			{
				m_audioClipPlayer.StopSound("HamsterSleep_Loop");
				m_audioClipPlayer.PlaySound("HamsterWakeUp_Once");
				m_sleepyZEffect.Stop();
				m_playedHamsterSleeping = false;

				//Show the shot arc again since we are ready to go
				ShowArc();
			}

			//Reset the idle timer since it isn't idle anymore.
			m_idleTime = 0.0f;
			
		}

	}

	// Set the hamster skin so the hamster visuals are correct
	public void 	SetHamsterSkin(GameObject hamster)
	{
		m_hamsterSkin = hamster;
	}

	// Handle player touch.  LockCannon -1 rotate, -1 fire = Exit.  Otherwise, Idle -> Rotate & Idle->Fire as appropriate.  Rotating->Idle once drag ends
	private void 	ProcessInput()
	{
		// This runs every frame while locked. HideArc does nothing once the arc is fading out or
		// hidden.
		if (IsLocked())
		{
			// This will exit input handling when VM not in foreground, but not ideal (i.e. arc should still exit even if VM backgrounded...)
			HideArc();  
			return;
		}

		bool touchDown	= false;
		bool touching	= false;
		bool touchUp	= false;
		Vector3 touchPos = Vector3.zero;


		if (VAimCamera.GetInstance().gameObject.activeInHierarchy)	// Make sure VM is foreground before accepting user input.  Not sure why needed
		{				
			if (VMManager.GetInstance().UseTouch() )
			{
				if (Input.touchCount > 0)
				{
					// Without multi-touch only the first touch is read.
					int touchLimit = VMManager.GetInstance().UseMultiTouch() ? Input.touchCount : 1;
                    
                    for (int i = 0; i < touchLimit; ++i)
                    {
                        Touch touch = Input.GetTouch(i);
                        touchPos = touch.position;
                        // The flags are reset for each touch so one finger's phase never leaks
                        // into the next.
                        touchDown = false;
                        touching = false;
                        touchUp = false;

                        switch (touch.phase)
                        {
                            case TouchPhase.Began:
                                touchDown = true;
                                break;
                            case TouchPhase.Stationary:
                            case TouchPhase.Moved:
                                touching = true;
                                break;
                            case TouchPhase.Canceled:
                            case TouchPhase.Ended:
                                touchUp = true;
                                break;
                        }

						//Let's see if we can rotate the turret
						if (touchDown && m_rotateState == RotateState.Idle )
						{
							// A touch that starts on the base begins rotating in this frame. The
							// update below then sees neither touching nor touchUp for it, so the
							// first move happens next frame.
							InputCheckRotate(touchPos, touch.fingerId);
						}
						
						//Rotate the cannon
						if (touch.fingerId == m_rotateTouchIdx && m_rotateState == RotateState.Rotating)
						{
							// Only the finger that started the drag steers. Other fingers can
							// still fire.
							InputUpdateRotate(touchPos, touching, touchUp);
						}	

						//Can we fire the cannon?
						if (touchDown && m_fireState == FireState.Idle)
						{
							InputCheckFire(touchPos, touch.fingerId );
						}
                    }
				}
				else	// If touches ended while rotating, such as when I call and press the camera reset button, exit rotation state, and allow me to press the cannon into firing
				{
					// With no touches at all there is no Ended phase to end the drag, so rotating
					// is ended here.
					if (m_rotateState == RotateState.Rotating)
					{
						ChangeRotateState(RotateState.Idle);
					}
				}

			}
			else	// Mouse fake - not copied from above, may need to update
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (m_rotateState == RotateState.Idle )
					{
						InputCheckRotate(Input.mousePosition, 0);
					}

					if (m_fireState == FireState.Idle)
					{
						InputCheckFire(Input.mousePosition, 0);
					}
				}
				else if (Input.GetMouseButton(0))	// Down and still down
				{
					if (m_rotateState == RotateState.Rotating)
					{
						InputUpdateRotate(Input.mousePosition, true, false);
					}
				}
				else if (Input.GetMouseButtonUp(0))
				{
					if (m_rotateState == RotateState.Rotating)
					{
						ChangeRotateState(RotateState.Idle);
					}	
				}

			}
		}

	}

	private void 	InputCheckRotate(Vector3 touchPos, int touchIndex)
	{
		Ray ray = VAimCamera.GetInstance().gameObject.camera.ScreenPointToRay(touchPos);
		RaycastHit hitInfo = new RaycastHit();
		// Only colliders on this one layer bit can start a rotation. The fire check uses a
		// different bit.
		int aimCannonBaseMask = ( 1<<24 );
		if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, aimCannonBaseMask) )
		{
			Plane dragPlane = new Plane();
			// The ray starts at the hit base object and runs along the cannon's backward
			// direction, because InputUpdateRotate aims the cannon away from the finger.
			Ray dragRay = new Ray(hitInfo.transform.position, -transform.forward);
			float rayDist = 0;

			// Set plane for xz rotation so we know that we are holding the cannon appropriate distance along the ray to calc turn
			dragPlane.SetNormalAndPosition(VAimCamera.GetInstance().transform.forward, VAimCamera.GetInstance().transform.position + VAimCamera.GetInstance().transform.forward * m_touchSampleDistRot);
			dragPlane.Raycast(dragRay, out rayDist); 
			Vector3 yAxisTargetRotateOrigin = dragRay.origin + dragRay.direction * rayDist;
			Vector3 rotateScreenPos = VAimCamera.GetInstance().camera.WorldToScreenPoint(yAxisTargetRotateOrigin);

			dragPlane.SetNormalAndPosition(VAimCamera.GetInstance().transform.forward, VAimCamera.GetInstance().transform.position + VAimCamera.GetInstance().transform.forward * m_touchSampleDistPitch);
			dragPlane.Raycast(dragRay, out rayDist); 
			Vector3 xAxisTargetRotateOrigin = dragRay.origin + dragRay.direction * rayDist;			
			Vector3 pitchScreenPos = VAimCamera.GetInstance().camera.WorldToScreenPoint(xAxisTargetRotateOrigin);

			// This offset is the screen gap between the finger and where the cannon's backward ray
			// meets each sample plane. Adding it to later touches keeps the first drag frame from
			// jumping. X is taken from the rotate plane and y from the pitch plane to match the
			// depths used in InputUpdateRotate.
			m_touchOffset.x = rotateScreenPos.x - touchPos.x;
			m_touchOffset.y = pitchScreenPos.y - touchPos.y;

			m_rotateTouchIdx = touchIndex;
			ChangeRotateState(RotateState.Rotating);
		}
	}

	private void 	InputUpdateRotate(Vector3 touchPos, bool touching, bool touchUp)
	{
		if (touching)
		{
			// Look yourself
			{
				// Rotate around XZ axis first (looking left and right
				touchPos.x += m_touchOffset.x;
				touchPos.y += m_touchOffset.y;

				// For ScreenToWorldPoint, z is the distance in front of the camera, so this picks
				// the rotate sample plane.
				touchPos.z = m_touchSampleDistRot;
				Vector3 worldPoint	= VAimCamera.GetInstance().camera.ScreenToWorldPoint(touchPos);
				// The vector runs from the touch point to the base, so the base faces away from
				// the finger. Removing the part along base up leaves a heading in the base's own
				// plane.
				Vector3 start2TouchVec	= (m_cannonBase.gameObject.transform.position - worldPoint);
				Vector3 projOnNormal		= Vector3.Project(start2TouchVec, m_cannonBase.transform.up);	// Will remove the y component, and is the height above the cannon base in meters

				m_desiredBaseFwd		= start2TouchVec - projOnNormal;
				if (m_inverted)
				{
					m_desiredBaseFwd *= -1.0f;
				}
				m_desiredBaseFwd.Normalize();

				m_cannonBase.transform.forward = m_desiredBaseFwd;
				m_baseClamp.AlignToGroundNormal();

				// Calcuate left and right limits, and clamp if we have rotated past
				m_minRotFwd = Quaternion.AngleAxis(-VAimCamera.GetInstance().GetMaxEdgeAngle(), m_cannonBase.transform.up) * VAimCamera.GetInstance().transform.forward;
				m_minRotFwd.Normalize();

				m_maxRotFwd = Quaternion.AngleAxis(VAimCamera.GetInstance().GetMaxEdgeAngle(), m_cannonBase.transform.up) * VAimCamera.GetInstance().transform.forward;
				m_maxRotFwd.Normalize();

				// The camera gets the unclamped heading, before the left/right clamp below changes
				// the base.
				VAimCamera.GetInstance().SetDesiredFwd(m_inverted ? m_desiredBaseFwd * -1.0f : m_desiredBaseFwd);	// Left how I was just setting m_desiredBaseFwd to be the same direction as the vm camera

				// Both limits are the camera forward turned by the camera's max edge angle about
				// base up. If the min limit lies on the base's right side, the base has turned
				// past it and is snapped back onto it.
				if ( Vector3.Dot(m_cannonBase.transform.right, m_minRotFwd) > 0 )	// It's more rotation to the left than we have clamps for, so rotate to max
				{
					m_cannonBase.transform.LookAt(m_cannonBase.transform.position + m_minRotFwd, m_cannonBase.transform.up);
					m_baseClamp.AlignToGroundNormal();		// Force to ground
				}
				else if ( Vector3.Dot(m_cannonBase.transform.right, m_maxRotFwd) < 0 )	// If dot product is neg, it's > 90 degrees from earlier rotation point.
				{
					m_cannonBase.transform.LookAt(m_cannonBase.transform.position+m_maxRotFwd, m_cannonBase.transform.up);
					m_baseClamp.AlignToGroundNormal();		// Force to ground
				}

			}

			// Look up and down (pitch)
			{
				// Pitch limits are built from the base forward after the yaw clamp, so they are
				// always relative to the final base heading.
				m_desiredBaseFwd = m_cannonBase.transform.forward;	// Save since will mess with in ensuing lines, although isn't really necessary, since just redoing calc from touchPos every frame
				m_minPitchFwd	= Quaternion.AngleAxis(m_minPitchAngle, m_cannonBase.transform.right) * m_cannonBase.transform.forward;	// Positive angle = init vec x axis stays same, y and z swap, so a little above you (you can look up until cannon is parallel with ground)
				m_minPitchFwd.Normalize(); 
				m_maxPitchFwd	= Quaternion.AngleAxis(-m_maxPitchAngle, m_cannonBase.transform.right) * m_cannonBase.transform.forward;	// Negative angle = init vec x axis stays same, y and z swap and y will be negative, so you will point down

				m_maxPitchFwd.Normalize(); 

				// Rotate up/down on the second axis, but only based on the position of the cannon's local x axis relative to the world, so that if the cannon is on its side, i.e. where it's local x axis points up or down, you will be rotating around up and down, rather than left and right.
				touchPos.z = m_touchSampleDistPitch;
				Vector3 worldPoint	= VAimCamera.GetInstance().camera.ScreenToWorldPoint(touchPos);
				Vector3 start2TouchVec	= (m_cannonBase.gameObject.transform.position - worldPoint);
				Vector3 projOnNormal	= Vector3.Project(start2TouchVec, m_cannonBase.transform.right);	// Will remove the x component, why above I did the same but with the y, camera right and up add to the world up (i.e. depending on wiether cannon upside down or not, will rotate around base x axis or base y axis)  Removing component of vector not perpindicular to axis, which is the same as projecting camera vector onto base fwd and removing component, so in effect changing plane basis for the camera vector
				m_desiredFwd		= start2TouchVec - projOnNormal;

				m_desiredFwd.Normalize();

				// Using base up as the up vector keeps the cannon's roll tied to the base while
				// only its pitch changes.
				transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);	// Just rotate the cannon up/down (a relative amount)

				// Clamp up/down based on both the cannon base and cannon orientation
				if (Vector3.Dot(transform.up, m_minPitchFwd) > 0)	// More pitch up than we can look, so clamp to max (early on in rotation, positive angle to rotate by)
				{			
					m_desiredFwd = m_minPitchFwd;
					transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);	
				}
				else if (Vector3.Dot(transform.up, m_maxPitchFwd) < 0)					// If dot product is neg, it's > 90 degrees from earlier rotation point.
				{
					m_desiredFwd = m_maxPitchFwd;
					transform.LookAt(transform.position + m_desiredFwd, m_cannonBase.transform.up);	
				}
			}
		}
		else if (touchUp)
		{
			// End rotate
			ChangeRotateState(RotateState.Idle);
		}
	}

	private void 	InputCheckFire(Vector3 touchPos, int touchIndex)
	{
		Ray ray = VAimCamera.GetInstance().gameObject.camera.ScreenPointToRay(touchPos);
		RaycastHit hitInfo = new RaycastHit();

		//aim here so that we can only fire the cannon become the similar layers during the cutscene and the actual aiming mode.
		int aimCannonMask = ( 1<<25 );	// Cannon plane only, since intensive to make multiple planes on iphone
		// The shot fires on the first touch-down that hits this layer. There is no hold or charge
		// step.
		if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, aimCannonMask))
		{
			FireCannon();
		}
	}

	private void	UpdateRotateState()
	{
		switch (m_rotateState)
		{
			case RotateState.Idle:
			{

				break;
			}
			case RotateState.Rotating:
			{	
				// Periodically play cannon turn sound while dragging.  Can update to use one sound and modulate histeris
				if (Vector3.Angle(m_soundFwd, transform.forward) > m_angleDiffToPlaySound)
				{
					// The angle uses the cannon's forward, which includes pitch, so pitching also
					// plays the sound.
					m_soundFwd = transform.forward;
					m_audioClipPlayer.PlaySound("MoveCannon_Once");
				}
				break;
			}
			case RotateState.Locked:
			{
				break;
			}
		}
	}


	private void ChangeRotateState(RotateState newState)
	{
		m_rotateState = newState;
		switch (m_rotateState)
		{
			case RotateState.Idle:
			{
				//Let the camera know that we're not aiming anymore
				VAimCamera.GetInstance().DoneAiming();
				// Starting the sound reference from the current aim means the turn sound plays
				// again only after a new 3° change.
				m_soundFwd = transform.forward;
				m_rotateTouchIdx = -1;		// Done dragging, so this will catch any valid touch to rotate the cannon again later, until we get fire (this line also stops track of previous rotate ids)
				break;
			}
			case RotateState.Rotating:
			{
				//Let the camera know that we are aiming
				VAimCamera.GetInstance().StartAiming();
				break;
			}
			case RotateState.Locked:
			{
				m_rotateTouchIdx = -1;
				break;
			}
		}
	}

	public void	LockCannon()
	{	
		ChangeRotateState(RotateState.Locked);
		ChangeFireState(FireState.Locked);
	}

	public void SetToIdle()
	{
		ChangeRotateState(RotateState.Idle);
		ChangeFireState(FireState.Idle);
	}

	private void 	UpdateFireState()
	{
		switch (m_fireState)
		{
			case FireState.Idle:
			{
				// Fire plays once. When it and Idle have both stopped, this blends back to the
				// looping Idle.
				if (!m_cannonAnim.IsPlaying("Fire") && !m_cannonAnim.IsPlaying("Idle"))
				{
					m_cannonAnim.CrossFade("Idle", 0.15f);
				}
				break;
			}
			case FireState.Locked:
			{
				if (!m_cannonAnim.IsPlaying("Fire") && !m_cannonAnim.IsPlaying("Idle"))
				{
					m_cannonAnim.CrossFade("Idle", 0.15f);	// Since this gets hit on app quit or if I reset to earth view after level 4, need to get out of the fire anim
				}
				break;
			}
		}
	}

	private void 	ChangeFireState(FireState newState)
	{
		m_fireState = newState;
		switch (m_fireState)
		{
			case FireState.Idle:
			{
				break;
			}
			case FireState.Locked:
			{
				break;
			}
		}

	}

	// Handle arc fade in and fade out.
	void UpdateArcState()
	{
		switch (m_arcState)
		{
			case ArcState.FADING_IN:
			{
				m_arcFadeTime += Time.deltaTime;
				// The fade takes 1 s and alpha ends at 0.8. The state switches on the first frame
				// past 1 s.
				float arcFadePosn = m_arcFadeTime / 1.0f;
				Color matCol = Color.white;
				matCol.a = Mathf.Clamp01( Mathf.Lerp(0.0f, 0.8f, arcFadePosn));

				for (int i = 0; i < m_numIndicatorObj; i++)
				{
					MeshRenderer cylRenderer = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
					if (cylRenderer != null)
					{
						cylRenderer.material.SetColor("_Color", matCol);
					}					
				}

				if (arcFadePosn > 1.0f)
				{
					m_arcState = ArcState.SHOWN;
				}
				break;
			}
			case ArcState.FADING_OUT:
			{
				m_arcFadeTime += Time.deltaTime;
				float arcFadePosn = m_arcFadeTime / 1.0f;
				Color matCol = Color.white;
				matCol.a = Mathf.Clamp01( Mathf.Lerp(0.8f, 0.0f, arcFadePosn));

				for (int i = 0; i < m_numIndicatorObj; i++)
				{
					MeshRenderer cylRenderer = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
					if (cylRenderer != null)
					{
						cylRenderer.material.SetColor("_Color", matCol);
					}					
				}

				if (arcFadePosn > 1.0f)
				{
					m_arcState = ArcState.HIDDEN;
				}

				break;
			}
			case ArcState.SHOWN:	
			{
				break;
			}
			case ArcState.HIDDEN:	
			{
				break;
			}
		}
	}

	void ShowArc()
	{
		// Calling this while already fading in or shown does not restart the timer.
		if (m_arcState != ArcState.FADING_IN &&  m_arcState != ArcState.SHOWN) 
		{
			m_arcFadeTime = 0.0f;
			m_arcState = ArcState.FADING_IN;
		}
	}

	void ShowArcInstant()
	{
		Color matCol = Color.white;
		matCol.a = 0.8f;
		for (int i = 0; i < m_numIndicatorObj; i++)
		{
			MeshRenderer cylRenderer = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
			if (cylRenderer != null)
			{
				cylRenderer.material.SetColor("_Color", matCol);
			}					
		}

		m_arcFadeTime = 0.0f;		// No timer
		m_arcState = ArcState.SHOWN;
	}

	void HideArc()
	{
		if (m_arcState != ArcState.FADING_OUT && m_arcState != ArcState.HIDDEN)
		{
			m_arcFadeTime = 0.0f;
			m_arcState = ArcState.FADING_OUT;
		}
	}

	void HideArcInstant()
	{
		Color matCol = Color.white;
		matCol.a = 0.0f;
		for (int i = 0; i < m_numIndicatorObj; i++)
		{
			MeshRenderer cylRenderer = m_arcShotIndicatorObj[i].GetComponentInChildren<MeshRenderer>();
			if (cylRenderer != null)
			{
				cylRenderer.material.SetColor("_Color", matCol);
			}					
		}

		m_arcFadeTime = 0.0f;		// No timer
		m_arcState = ArcState.HIDDEN;
	}

	private void FireCannon()
	{
		m_audioClipPlayer.StopSound("ChargingShot_Once");

		float chargeFactor = 1.0f;

		// With chargeFactor 1 this is m_maxFireDist, 50 by default.
		float fireDist = m_minFireDist + chargeFactor * (m_maxFireDist - m_minFireDist);

		GameObject hamsterObj = (GameObject)GameObject.Instantiate(m_hamsterBallPrefab, m_firePos.transform.position, this.transform.rotation);

		hamsterObj.GetComponent<VHamsterTracker>().SetLinearTravelDistance(fireDist);

		// When a skin is set, child 0 is replaced by a copy of the skin at the ball's centre with
		// no local rotation.
		if (m_hamsterSkin != null)
		{
			//outerball
			GameObject.Destroy(hamsterObj.transform.GetChild(0).gameObject);
			
			GameObject instHamster = (GameObject)GameObject.Instantiate(m_hamsterSkin);
			instHamster.transform.parent = hamsterObj.transform;
			instHamster.transform.localPosition = Vector3.zero;
			instHamster.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		float firingMag = m_minFireVelocity + chargeFactor * (m_maxFireVelocity - m_minFireVelocity);
		// Scaling forward by the same value on all three axes equals forward * firingMag, 45 by
		// default.
		Vector3 firingForce = new Vector3(firingMag, firingMag, firingMag);

		//Set the arrow into motion based on where the aim camera's view is currently pointed.
		hamsterObj.rigidbody.velocity = Vector3.Scale(hamsterObj.transform.forward, firingForce);

		//Spawn the fire burst
		GameObject  fireBurstObj = (GameObject)GameObject.Instantiate(m_muzzleBurstEffectPrefab, m_firePos.transform.position, m_firePos.transform.rotation);
		GameObject.Destroy(fireBurstObj, 1.5f);
		
		
		m_cannonAnim.CrossFade("Fire");
		GameObject obj = (GameObject)GameObject.Instantiate(m_cannonFireAnimEffect, m_firePos.transform.position, m_firePos.transform.rotation);
		// The effect is removed once its blast clip has played.
		GameObject.Destroy(obj, obj.animation["blast"].length);

		m_audioClipPlayer.PlaySound("HeavyShot_Once");

		SetCanFire(false);
	}

	public void SetCanFire(bool canFire)
	{
		if (canFire)
		{
			gameObject.SetActive(true);
			m_cannonBase.SetActive(true);
			// A drag that is in progress survives re-arming. Only a non-rotating cannon is set to
			// Idle.
			if (m_rotateState != RotateState.Rotating)
			{
				ChangeRotateState(RotateState.Idle);
			}
			ChangeFireState(FireState.Idle);
			m_buttonChargeEffect.Stop();
			m_audioClipPlayer.StopSound("HamsterSleep_Loop");

			m_sleepyZEffect.Stop();


			m_playedHamsterSleeping = false;

			m_idleTime = 0.0f;

			// Arcs are recalculated from the current aim, but the indicators stay where Awake
			// placed them relative to m_firePos.
			CalculateShotArcs();
			ShowArc();
				
		}
		else
		{
			m_buttonChargeEffect.Stop();
			// Only firing is locked, so the player can keep turning while a shot is out.
			ChangeFireState(FireState.Locked);
			m_audioClipPlayer.StopSound("HamsterSleep_Loop");

			HideArc();
		}
	}

	public void LockCannonRotation(bool val)
	{
		if (val)
		{
			ChangeRotateState(RotateState.Locked);
		}
		else
		{
			ChangeRotateState(RotateState.Idle);
		}
		
	}

	public bool	IsIdle()
	{
		// Both state machines must agree. A mixed state is not idle.
		return (m_rotateState == RotateState.Idle && m_fireState == FireState.Idle);

	}

	public bool IsLocked()
	{
		return ( m_rotateState == RotateState.Locked && m_fireState == FireState.Locked);
	}



	private void CalculateShotArcs()
	{
		// 200 samples at 0.05 s each preview 10 s of flight. Each arc flies straight along
		// m_firePos forward until it is farther than its fire distance, and only after that is
		// gravity added.
		float tPerCalc = 0.05f;

		bool minStart = false;
		bool maxStart = false;

		//index values for when the arc is further than we can show the shot
		int minStartInd = 0;
		int maxStartInd = 0;
		for (int i = 0; i < m_numArcSamples; i++)
		{
			m_arcPositionsMin[i].x = m_firePos.transform.forward.x * m_minFireVelocity * (tPerCalc * i) + m_firePos.transform.position.x;
			m_arcPositionsMin[i].y = m_firePos.transform.forward.y * m_minFireVelocity * (tPerCalc * i) + m_firePos.transform.position.y;
			m_arcPositionsMin[i].z = m_firePos.transform.forward.z * m_minFireVelocity * (tPerCalc * i) + m_firePos.transform.position.z;
			
			
			m_arcPositionsMax[i].x = m_firePos.transform.forward.x * m_maxFireVelocity * (tPerCalc * i) + m_firePos.transform.position.x;
			m_arcPositionsMax[i].y = m_firePos.transform.forward.y * m_maxFireVelocity * (tPerCalc * i) + m_firePos.transform.position.y;
			m_arcPositionsMax[i].z = m_firePos.transform.forward.z * m_maxFireVelocity * (tPerCalc * i) + m_firePos.transform.position.z;

			// Min doesn't need to check for <=, because <= the dist the cannon will first hit, and will apply gravity
			if (!minStart && (Vector3.Distance(m_firePos.transform.position, m_arcPositionsMin[i]) > m_minFireDist) )
			{
				minStart = true;
				minStartInd	= i;
			}

			if (minStart)
			{
				
				// Gravity starts from the sample where the straight segment ended, not from the
				// shot's start, so each arc bends smoothly from that point. Example with gravity
				// (0,-9.81,0): at the default 45 speed and 50 distance the max arc crosses 50 at
				// i=23 (2.25 * 23 = 51.75). Ten samples later t = 0.5 s, which gives a drop of 0.5
				// * 9.81 * 0.25 ≈ 1.23.
				float timePointDelta = tPerCalc * (i - minStartInd);	// t^2 used by gravity
				Vector3 gravOffset = new Vector3(0.5f * Physics.gravity.x * timePointDelta * timePointDelta, 0.5f * Physics.gravity.y * timePointDelta * timePointDelta, 0.5f * Physics.gravity.z * timePointDelta * timePointDelta);
				m_arcPositionsMin[i] += gravOffset;
			}

			// The index is recorded once per arc. If the distance is never exceeded within the 200
			// samples, that arc stays a straight line.
			if (!maxStart && (Vector3.Distance(m_firePos.transform.position, m_arcPositionsMax[i]) > m_maxFireDist) )
			{
				maxStart = true;
				maxStartInd = i;
			}
			
			if (maxStart)
			{
				float timePointDelta = tPerCalc * (i - maxStartInd);	// t^2 used by gravity
				Vector3 gravOffset = new Vector3(0.5f * Physics.gravity.x * timePointDelta * timePointDelta, 0.5f * Physics.gravity.y * timePointDelta * timePointDelta, 0.5f * Physics.gravity.z * timePointDelta * timePointDelta);
				m_arcPositionsMax[i] += gravOffset;
			}
		}

	}

}
