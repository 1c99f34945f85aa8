/*
 * Runs the hamster's parachute descent as a state machine that goes NoParachute, Parachute,
 * ParachutePreRelease, ParachuteRelease, and can jump to Collided on a collision or the teleport
 * trigger. Update advances the per-frame timers and the keyboard movement. FixedUpdate applies
 * accelerometer tilt forces while the parachute is open. ChangeState runs each state's entry work,
 * such as spawning the parachute and wind, sounds, animations, drag and screen autorotation, and
 * only then stores the new state. A static instance and the static parachuting flag expose this to
 * other code, and KillParachuteObjects freezes the whole machine.
 */
using UnityEngine;

public class Parachute : MonoBehaviour
{	
	public Texture m_Btn;									// 상용하지 않는 변수 이다 ?	( The variable is that it does not use it? )
	public Transform m_attachPoint;							// <- parachuteAttachPoint	( <-parachuteAttachpoint )
	public GameObject m_parachuteObj;
	public GameObject m_windParticles;
	/// <summary>
	/// Set true by BeginParachute and false by Start and ResetParachute.
	/// </summary>
	public static bool m_isParachuting = false;
	public float m_downSpeed = 2.0f;
	public float m_parachuteReleaseSpeed = 20.0f;
	public float m_hamsterRot = 90.0f;
	/// <summary>
	/// Refreshed every Update from GameManager.IsUsingParachute and used only to decide when the
	/// parachute opens.
	/// </summary>
	private bool m_parachuteEnabled;
	private Camera m_currentCamera;
	private Transform m_hamster;							// hamsterTrasform or hamsterSkin	( Hamstertrasform OR Hamsterskin )
	private GameObject m_instantiatedParachute;
	private GameObject m_instantiatedWind;
	
	// FOR DRAGGING
	private float m_airDrag = 5.0f;
	/// <summary>
	/// Drag applied on opening; Update then eases m_airDrag from this value toward 5.0 with
	/// SmoothDamp, using m_airDragVelocity as its running state and m_airDragBlend as the smoothing
	/// time in seconds.
	/// </summary>
	private float m_airDragOpen = 10.0f;
	private float m_airDragVelocity;
	private float m_airDragBlend = 0.2f;
	
	// FOR FREEFALL
	private float m_freeFallSpeed = 3.0f;
	
	// FOR MOVEMENT
	private float m_moveSpeed = 10.0f;
	
	// FOR CANON SELECTION
	private GameObject m_cannon;
	
	// FOR STATES
	private enum HamsterState
	{
		NoParachute,
		Parachute,
		ParachutePreRelease,
		ParachuteRelease,
		Collided
	}

	private HamsterState m_state;
	// FOR STATES^
	
	// FOR TIMING
	private float m_timer = 5.0f;
	private float m_animTimer = 0.75f;

	private HamsterTracker m_tracker;
	private AudioClipPlayer m_audioClipPlayer;

	/// <summary>
	/// Assigned in Awake, so the last Parachute to wake is the one GetInstance returns.
	/// </summary>
	private static Parachute m_instance;

	private Vector3 m_startAcc;
	/// <summary>
	/// m_startYVec, m_startZVec and m_startXVec form a basis taken from the accelerometer when the
	/// parachute opens with touch input. The tilt forces in FixedUpdate are measured against this
	/// basis.
	/// </summary>
	private Vector3 m_startYVec;
	private Vector3 m_startZVec;
	private Vector3 m_startXVec = new Vector3(1.0f, 0.0f, 0.0f);
	public float m_leftRightSpeed = 5.0f;
	public float m_fwdBkwdSpeed = 5.0f;

	public float m_tiltMoveForce = 40.0f;
	public float m_maxVelocity = 10.0f;

	/// <summary>
	/// Reset by every ChangeState and grown in Update, so it holds the time spent in the current
	/// state.
	/// </summary>
	private float m_stateTime;
	/// <summary>
	/// Once set, Update returns at once; FixedUpdate still runs, but it has no case for Collided.
	/// </summary>
	private bool m_forceKilled;
	/// <summary>
	/// Counts down in NoParachute whether or not the parachute is enabled, so after 1.5 s the
	/// parachute opens on the first frame it becomes enabled.
	/// </summary>
	private float m_openTimer = 1.5f;
	
	// ADD GET HAMSTER
	public GameObject GetHamsterObject()
	{
		return this.gameObject;
	}
	
	public static Parachute GetInstance()
	{
		return m_instance;
	}
	
	/// <summary>
	/// Turns off landscape autorotation; ChangeState turns it back on after release or a collision.
	/// </summary>
	public void BeginParachute()
	{
		m_isParachuting = true;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
	}

	/// <summary>
	/// Passing through ChangeState records the achievement time if the parachute was open and turns
	/// the follow camera off for this object.
	/// </summary>
	public void ResetParachute()
	{
		m_timer = 5f;
		m_isParachuting = false;
		ChangeState (HamsterState.NoParachute);
	}
	
	private void Awake()
	{
		m_instance = this;
		// With a skin equipped, the parachute attaches to the skin's own attach point instead of
		// the inspector one.
		if (GameManager.m_hasHamsterSkinEquipped) {
			HamsterModelObjects newObjects = GameManager.GetInstance ().GetHamsterSkin ().GetComponent<HamsterModelObjects>();
			m_attachPoint = newObjects.parachuteAttachPoint;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		m_state = HamsterState.NoParachute;
		m_isParachuting = false;
		m_hamster = transform.FindChild ("Hamster");
		
		if (GameManager.m_hasHamsterSkinEquipped)
		{
			// The skin transform replaces the "Hamster" child, so the animation calls in
			// ChangeState drive the skin.
			m_hamster = GameManager.GetInstance().GetHamsterSkin ().transform;
		}
		
		m_tracker = GetComponent<HamsterTracker>();
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if( m_forceKilled ) {
			return;
		}

		m_parachuteEnabled = GameManager.GetInstance().IsUsingParachute();
		
		m_stateTime += Time.deltaTime;
		
		switch (m_state)
		{
		case HamsterState.NoParachute:
			m_openTimer -= Time.deltaTime;
			// Example: the parachute is enabled 0.4 s after start, the timer still holds 1.1, so
			// opening waits about 1.1 s more.
			if (m_openTimer < 0 && m_parachuteEnabled) {
				m_tracker.SetToBall ();
				HUD.GetInstance().ParachuteButtonEnabled( false );
				m_openTimer = 1.5f;
				ChangeState (HamsterState.Parachute);
			}
			break;
		case HamsterState.Parachute:
			
			// VERTICAL MOVEMENT
			transform.position += Vector3.down * m_downSpeed * Time.deltaTime;
			// Keeps the hamster facing the direction the follow camera looks.
			transform.rotation = Quaternion.LookRotation (FollowCamera.GetInstance().transform.forward);
			
			// CHANGE STATE
			m_timer -= Time.deltaTime;
			// m_timer starts at 5, so the parachute stays open for 5 s before the detach
			// animation.
			if (m_timer < 0)
			{
				ChangeState (HamsterState.ParachutePreRelease);
			}
			
			// SEE IF ANIMATION IS DONE
			if (!m_instantiatedParachute.animation.isPlaying)
			{
				// Once the "Open" animation finishes, the parachute loops "Idle" for the rest of
				// the descent.
				m_instantiatedParachute.animation.Blend("Idle");
				m_instantiatedParachute.animation.Play("Idle", PlayMode.StopAll);
				m_instantiatedParachute.animation.wrapMode = WrapMode.Loop;
			}
			
			// CHANGING DRAG
			m_airDrag = Mathf.SmoothDamp(m_airDrag, 5.0f, ref m_airDragVelocity, m_airDragBlend);
			// Example: on opening the drag is 10, and with a 0.2 s smoothing time it sinks to
			// about 5 within roughly a second.
			transform.rigidbody.drag = m_airDrag;

			// Keyboard path only; touch steering is done with forces in FixedUpdate. Forward and
			// Backward move along the camera's up axis at m_moveSpeed, 10 units per second.
			if (!GameManager.GetInstance().UseTouch()) {
				if (FollowCamera.GetInstance().InParachutePosition()) {
					if (Input.GetButton ("Forward")) {
						transform.position += m_currentCamera.transform.up * m_moveSpeed * Time.deltaTime;
					}
					
					if (Input.GetButton ("Backward")) {
						transform.position -= m_currentCamera.transform.up * m_moveSpeed * Time.deltaTime;
					}
					
					if (Input.GetButton ("Left")) {
						transform.position -= m_currentCamera.transform.right * m_moveSpeed * Time.deltaTime;
					}
					
					if (Input.GetButton ("Right")) {
						transform.position += m_currentCamera.transform.right * m_moveSpeed * Time.deltaTime;
					}
				}
			}
			
			break;
		
		// THIS WILL JUST BE DONE WHEN GOING INTO RELEASE
		case HamsterState.ParachutePreRelease:
			
			// THIS IS FOR THE PARACHUTE RELEASING
			m_instantiatedParachute.animation.Blend("Detach");
			m_instantiatedParachute.animation.Play ("Detach", PlayMode.StopAll);
			// Holds the detach animation for m_animTimer, 0.75 s, before free fall.
			m_animTimer -= Time.deltaTime;
			
			// UPDATE
			if (m_animTimer < 0)
			{
				ChangeState (HamsterState.ParachuteRelease);
			}
			
			break;
		
		// HAMSTER JUST RELEASED
		// THIS IS THE FREE FALL
		case HamsterState.ParachuteRelease:
			
			// SEPARATE PARACHUTE FROM HAMSTER
			if (m_instantiatedParachute != null)
			{
				// Pushes the detached parachute sideways at 20 units per second until the Destroy
				// call with a 2 s delay, made on entering this state, removes it.
				m_instantiatedParachute.transform.parent = null;
				m_instantiatedParachute.transform.position += transform.right * m_parachuteReleaseSpeed * Time.deltaTime;
			}
			
			// The wind effect follows the hamster during free fall.
			m_instantiatedWind.transform.position = transform.position;
			
			// FREE FALL HAMSTER
			transform.RotateAroundLocal(transform.right, Time.deltaTime * m_freeFallSpeed);
			
			// GRAVITY ON
			rigidbody.useGravity = true;
			
			break;
		}
	}
	
	private void FixedUpdate()
	{
		switch (m_state)
		{
		case HamsterState.Parachute:
			// Keeps the open delay full while descending, so it always starts at 1.5 s after a
			// reset.
			m_openTimer = 1.5f;
			if (GameManager.GetInstance().UseTouch() && FollowCamera.GetInstance().InParachutePosition()) {
				Vector3 xVector, newForces;
				Vector3 linVelocity;
				
				//X 축은 프로그램에서 실행할때 이경우 OK...
				xVector = Input.acceleration;
				newForces = Vector3.zero;
				
				// Example: the basis is taken flat with acceleration (0,0,-1), which gives X
				// (1,0,0) and Z (0,-1,0). A tilt to (0.5,0,-0.87) then gives x = 0.5 × 5 = 2.5, a
				// relative acceleration of 2.5 × 40 = 100.
				newForces.x = Vector3.Dot(xVector, m_startXVec) * m_leftRightSpeed;
				newForces.y = -Vector3.Dot(xVector, m_startZVec) * m_fwdBkwdSpeed;


				//강제로 좌우로 밀어준다.
				rigidbody.AddRelativeForce(newForces * m_tiltMoveForce, ForceMode.Acceleration);

				//한계값 능가하지못하도록 제한
				linVelocity = rigidbody.velocity;
				// Only horizontal speed is capped. Example: (8,-3,8) has a horizontal magnitude of
				// 11.3, more than 10, so it becomes (7.07,-3,7.07).
				linVelocity.y = 0; //Y축은 제한에서 제외시킨다.

				if(linVelocity.magnitude > m_maxVelocity) {
					linVelocity.Normalize();
					linVelocity *= m_maxVelocity;
					linVelocity.y = rigidbody.velocity.y; //Y축의 움직임은 그대로 적용
					rigidbody.velocity = linVelocity;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Any collision destroys the parachute and wind, but the state changes only while the
	/// parachute is in use.
	/// </summary>
	private void OnCollisionEnter(Collision colInfo)
	{
		if (m_instantiatedWind != null) {
			Destroy (m_instantiatedWind);
		}
		
		if (m_instantiatedParachute != null) {
			Destroy (m_instantiatedParachute);
		}

		if (GameManager.GetInstance().IsUsingParachute()) {
			ChangeState(HamsterState.Collided);
		}
	}

	private void OnTriggerEnter(Collider colInfo) {
		// Matches the trigger by object name only.
		if (colInfo.gameObject.name == "TeleportPipeTrigger") {
			if (m_instantiatedWind != null) {
				Destroy (m_instantiatedWind);
			}
			
			if (m_instantiatedParachute != null) {
				Destroy (m_instantiatedParachute);
			}
			if( GameManager.GetInstance().IsUsingParachute()) {
				ChangeState(HamsterState.Collided);
			}
		}
	}

	/// <summary>
	/// Entry work runs before m_state is assigned, so the check below still sees the previous
	/// state, and entering the current state again repeats its entry work.
	/// </summary>
	private void ChangeState(HamsterState state)
	{
		// CHECK STATE & STAT MANAGEMENT
		if (m_state == HamsterState.Parachute && state != HamsterState.Parachute)
		{
			// Reports the seconds spent with the parachute open, once per exit from Parachute.
			AchievementManager.GetInstance().AddAchievementProgress("ParachuteTime", m_stateTime);
		}
		m_stateTime = 0;
		
		switch (state)
		{
		case HamsterState.NoParachute:
			GameManager.GetInstance().EnableFollowCam( gameObject, false );
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			break;
		case HamsterState.Parachute:
			// BEGIN
			if (GameManager.GetInstance().UseTouch() ) {
				// Takes the current tilt as "up" and builds Z and a corrected X that are
				// perpendicular to it. The corrected X stays in m_startXVec for the next opening.
				m_startYVec = Input.acceleration.normalized;
				m_startZVec = Vector3.Cross (m_startYVec, m_startXVec).normalized;
				m_startXVec = Vector3.Cross (m_startZVec, m_startYVec);
			}
			
			m_currentCamera = GameManager.GetInstance().GetCurrentCamera();
			
			// HAMSTER ANIMATION
			m_hamster.animation.wrapMode = WrapMode.Loop;
			
			// AUDIO
			m_audioClipPlayer.PlaySound("ParachuteRelease_Once");
			m_audioClipPlayer.PlaySound("ParachuteFlap_Loop");

			m_hamster.animation.Blend("ball");
			m_hamster.animation.Play("ball", PlayMode.StopAll);
			
			// CHANGING DRAG
			m_airDrag = m_airDragOpen;
			
			// INSTANTIATE PARACHUTE
			m_instantiatedParachute = Instantiate(m_parachuteObj, m_attachPoint.position, m_attachPoint.transform.rotation) as GameObject;
			// Parenting to the attach point makes the parachute move with the hamster until
			// release unparents it.
			m_instantiatedParachute.transform.parent = m_attachPoint.transform;
			
			// MAKE PARACHUTE OPEN
			m_instantiatedParachute.animation.Play("Open");
			
			HamsterTracker.GetInstance ().DisableSwipeSpin ();

			break;
		case HamsterState.ParachuteRelease:
			// Unparented and reset to zero rotation so the parachute drifts on its own in world
			// space.
			m_instantiatedParachute.transform.parent = null;
			
			// SET ROTATION TO ZERO
			m_instantiatedParachute.transform.rotation = Quaternion.Euler(Vector3.zero);
			
			// DESTROY PARACHUTE
			Destroy (m_instantiatedParachute, 2.0f);
			
			// AUDIO
			m_audioClipPlayer.StopSound("ParachuteFlap_Loop");
			m_audioClipPlayer.PlaySound("ParachuteDetach_Once");
			m_audioClipPlayer.PlaySound("Falling_Once");
			m_audioClipPlayer.PlaySound("Flying_Loop");
			
			// CHANGE HAMSTER ANIMATION
			m_hamster.animation.Blend("Flying_Idle");
			m_hamster.animation.Play("Flying_Idle", PlayMode.StopAll);
			
			// CHANGE DRAG
			transform.rigidbody.drag = 1.0f;
			// The wind is spawned 50 units below and then placed at the hamster at once; Update
			// keeps it there.
			Vector3 tempPos = transform.position;
			tempPos.y -= 50.0f;
			
			m_instantiatedWind = Instantiate(m_windParticles, tempPos, m_windParticles.transform.rotation) as GameObject;
			m_instantiatedWind.transform.position = transform.position;
			
			// HAMSTER TRACKER
			HamsterTracker.m_isFlying = true;
			
			// SCREEN
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			break;
		case HamsterState.Collided:
			// CHANGE DRAG
			transform.rigidbody.drag = 0.0f;
			// Zero drag and ball mode return the hamster to normal rolling physics.
			HamsterTracker.GetInstance().SetToBall();
			
			// AUDIO
			m_audioClipPlayer.StopSound("Falling_Once");
			m_audioClipPlayer.StopSound("Flying_Loop");
			
			// DESTROY STUFF
			Destroy (m_instantiatedParachute);
			Destroy (m_instantiatedWind);
			
			// SCREEN
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			break;
		}
		// Assigned last so the checks and entry work above see the old state.
		m_state = state;
	}
	
	public void DetachParachute()
	{
		// Removes only the parachute object; the state, sounds and wind are left as they are.
		if (m_instantiatedParachute != null) {
			Destroy (m_instantiatedParachute);
		}
	}
	
	/// <summary>
	/// Sets Collided directly instead of through ChangeState, so the Collided entry work does not
	/// run. It also stops Update for good.
	/// </summary>
	public void KillParachuteObjects()
	{
		m_forceKilled = true;
		m_state = HamsterState.Collided;
		m_audioClipPlayer.StopSound("ParachuteFlap_Loop");
		m_audioClipPlayer.StopSound("Flying_Loop");

		if( m_instantiatedParachute != null ) {
			Destroy( m_instantiatedParachute );
		}
		// The wind is looked up by its clone name rather than through m_instantiatedWind.
		GameObject windParticleRef = GameObject.Find("ParachuteWind(Clone)");
		if( windParticleRef != null ) {
			Destroy( windParticleRef );
		}
	}
}
