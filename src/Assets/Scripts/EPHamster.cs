/*
 * Drives the player hamster through a four-state machine: it drops from a pipe as a ball, any
 * collision then starts an eating animation that spawns pepper and flame effects, and StartRun
 * switches it to running under tilt or button steering until an obstacle hit ends the run.
 * ActivateBoost stacks speed boosts up to a cap while a timer counts down inside UpdateMovement,
 * and EnableBoostEffects swaps visuals and smoothing time when a boost starts or ends. Update
 * advances timers, tests a death-zone flag that OnTriggerStay must keep setting, and moves the
 * hamster only while running. Death reports game over to EPManager and disables steering.
 */
using UnityEngine;

public class EPHamster : MonoBehaviour {

	/// <summary>
	/// Seconds left on the boost timer at which the fade-warning particle starts, once per boost
	/// hit.
	/// </summary>
	public float m_boostWarningWindow = 2f;
	/// <summary>
	/// Seconds the hamster may spend outside any RespawnZone trigger before it dies.
	/// </summary>
	public float m_timeToDie = 0.5f;

	/// <summary>
	/// Base run speed is interpolated between this and the maximum by EPManager's difficulty value,
	/// then boost is added.
	/// </summary>
	public float m_fireRunSpeedMin = 40f;
	public float m_fireRunSpeedMax = 120f;
	public GameObject m_target;
	public EPDeathCollider m_death;
	public Transform m_backAttach;
	public Transform m_mouthAttach;
	public GameObject m_pepperChunksEating;
	public GameObject m_pepperChunks;
	public GameObject m_freakOutParticle;
	public GameObject m_flameBurst;
	public GameObject m_fire;
	public GameObject m_boostShere;
	public ParticleSystem m_boostFadeWarning;
	public ParticleSystem m_ballgroundEffect;
	public float m_boostSpeed = 20f;
	public float m_boostDuration = 4f;
	public float m_fireTurnAccel = 2f;
	public float m_boostTurnAccel = 1.5f;
	public float m_enemyKillTimeToAdd = 1f;
	public float m_fireToBoostBlend = 0.2f;
	public float m_boostToFireBlend = 0.5f;
	public int m_maxBoostStack = 3;
	/// <summary>
	/// SmoothDamp smoothing time for speed; EnableBoostEffects sets it to the fire-to-boost or
	/// boost-to-fire value.
	/// </summary>
	public float m_currentSpeedBlend;
	float m_speedVelocity;
	float m_currentSpeed;
	float m_desiredSpeed;

	/// <summary>
	/// Tilt calibration axis; on entering OnFire with touch input it is rebuilt with m_startYVec
	/// and m_startZVec into an orthonormal basis.
	/// </summary>
	Vector3 m_startXVec = new Vector3(1, 0, 0);
	float m_turnAccelVelocity;
	
	GameObject m_instantiatedHamsterFire;

	Vector3 m_startYVec;
	Vector3 m_startZVec;

	HamsterState m_state;
	float m_stateTimer;
	AudioClipPlayer m_audioPlayer;
	EPGroundFollow m_groundFollow;

	enum HamsterState
	{
		PopPipe,
		EatingPepper,
		OnFire,
		BounceEnd
	}

	/// <summary>
	/// Set in Awake, so the most recently awakened hamster is the one returned.
	/// </summary>
	private static EPHamster m_instance = null;

	Vector3 m_boostCenter = Vector3.zero;

	bool m_canSteer = true;

	public static EPHamster GetInstance(){
		return m_instance;
	}

	/// <summary>
	/// Update keeps calling this on every frame once the death timer has passed, so the work here
	/// must tolerate repeats.
	/// </summary>
	public void DeadHamster(){

		EPManager.GetInstance().GameOver();
		m_canSteer = false;
		m_isDead = true;
	}

	/// <summary>
	/// Faces the hamster toward the source's parent and locks steering until ActivateBoost unlocks
	/// it; source must have a parent.
	/// </summary>
	public void PullToBoost(GameObject source){

		m_boostCenter = source.transform.parent.position;
		Vector3 dir = m_boostCenter - transform.position;
		dir.Normalize();
		transform.forward = dir;
		m_canSteer = false;
	}

	public int GetBoostStack (){
		return m_boostStack;
	}

	/// <summary>
	/// Example with m_boostSpeed 20 and cap 3: hits one to three give boosts of 20, 40, 60; a
	/// fourth hit keeps 60 but restarts the timer. Each hit picks the scream variant about 3% of
	/// the time.
	/// </summary>
	public void ActivateBoost(GameObject source){
		EPFollowCamera.GetInstance().BoostCamFOV ();
		if (Random.value < 0.03f) 
		{
			m_audioPlayer.PlaySound("BoostScream_Once");
		}
			else
		{
			m_audioPlayer.PlaySound("Boost_Once");
		}
		m_audioPlayer.PlaySound("BoostWheel_Once");

		// Effects are switched on only on the step up from an empty stack.
		if (m_boostStack == 0)
			EnableBoostEffects (true);

		if (m_boostStack < m_maxBoostStack) {
			m_boostStack++;
		}

		// Each hit restarts the full duration and lets the fade warning show again.
		m_boostTimer = m_boostDuration;
		m_warningShown = false;
		m_boostFadeWarning.Stop();
		// The new boost reaches m_desiredSpeed only when UpdateMovement recomputes it.
		m_currentBoost = m_boostSpeed * m_boostStack;

		Vector3 dir = source.transform.forward;
		dir.Normalize ();
		transform.forward = dir;

		m_canSteer = true;
	}

	public void StartRun(){
		ChangeState (HamsterState.OnFire);
	}

	public bool IsBoosted(){
		return m_boostTimer > 0;
	}

	public bool IsEatingPepper(){
		return m_state == HamsterState.EatingPepper;
	}

	// Use this for initialization
	void Awake () {
		// Skin attach points are taken here so they are set before any Start runs; Start repeats
		// this when swapping meshes.
		m_instance = this;
		m_boostShere.SetActive (false);
		m_ballgroundEffect.Stop ();

		if (GameManager.m_hasHamsterSkinEquipped) {
			HamsterModelObjects modelObjs = GameManager.GetInstance ().GetHamsterSkin ().GetComponent<HamsterModelObjects> ();
			m_mouthAttach = modelObjs.mouthAttachPoint;
			m_backAttach = modelObjs.backAttachPoint;
		}
	}

	Vector3 m_offWorldPos = new Vector3 (2000, 0, 0);
	void Start () {
		if(GameManager.m_hasHamsterSkinEquipped) {

			// Destroy takes effect later, so the default mesh is moved far away and detached first
			// to keep it out of view meanwhile.
			m_target.transform.position = m_offWorldPos;
			m_target.transform.parent = null;

			Destroy(m_target);

			HamsterModelObjects modelObjs = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>();
			m_mouthAttach = modelObjs.mouthAttachPoint;
			m_backAttach = modelObjs.backAttachPoint;

			// The skin mesh replaces m_target, so all later animation and roll calls act on it.
			m_target = modelObjs.hamsterMesh;
			m_target.transform.parent = gameObject.transform;
			m_target.transform.localPosition = Vector3.zero;
			m_target.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		// Turns off shadow casting on eye and cylinder parts; each lookup assumes a match that has
		// a renderer.
		Transform t = transform.FindTransformWithNameThatContains ("eyeballs");
		t.renderer.castShadows = false;
		t = transform.FindTransformWithNameThatContains ("l_b_eLid");
		t.renderer.castShadows = false;
		t = transform.FindTransformWithNameThatContains ("l_t_eLid");
		t.renderer.castShadows = false;
		
		t = transform.FindTransformWithNameThatContains ("r_b_eLid");
		t.renderer.castShadows = false;
		t = transform.FindTransformWithNameThatContains ("l_t_eLid");
		t.renderer.castShadows = false;
		t = transform.FindTransformWithNameThatContains ("pCylinder1");
		t.renderer.castShadows = false;

		m_audioPlayer = GetComponent<AudioClipPlayer> ();
		m_groundFollow = GetComponent<EPGroundFollow> ();
		ChangeState (HamsterState.PopPipe);
	}
	
	// Update is called once per frame
	void Update () {

		Debug.DrawLine (transform.position, m_boostCenter, Color.cyan);

		m_stateTimer += Time.deltaTime;

		//check if in death zone
		if(!m_isSafe){
			m_deathTimer += Time.deltaTime;
			if(m_deathTimer > m_timeToDie){
				
				// Camera and fall sound fire only on the first lethal frame; m_isDead is set by
				// DeadHamster.
				if(!m_isDead){
					EPFollowCamera.GetInstance().WatchGhost(GetInstance().gameObject,false);				
					EPFollowCamera.GetInstance().SetCanMove(false);
					
					m_audioPlayer.PlaySound("Fall_Once");
				}
				DeadHamster();
			}
		}else{
			m_deathTimer = 0;
		}
		m_isSafe = false;

		switch (m_state) {
		case HamsterState.PopPipe:
			break;
		case HamsterState.EatingPepper:
			break;
		case HamsterState.OnFire:
			UpdateMovement ();
			break;
		case HamsterState.BounceEnd:	
			break;
		}
	}
	
	/// <summary>
	/// Runs the entry actions of the new state and resets its timer.
	/// </summary>
	void ChangeState (HamsterState state) {

		m_state = state;
		m_stateTimer = 0;

		switch (state) {
		case HamsterState.PopPipe:
			m_target.animation.Play ("ball");
			rigidbody.useGravity =true;
			
			break;
		case HamsterState.EatingPepper:
			m_audioPlayer.PlaySound("EatFreakOut_Once");
			
			// Drops the body 0.4 units, stops physics motion and makes it kinematic facing world
			// +Z, so the eating animation plays in place.
			Vector3 myPosNew = transform.position;
				myPosNew.y -= 0.4f;
			transform.position = myPosNew;
			
			m_target.animation.Play("EatFreakOut");
			rigidbody.useGravity =false;
			
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			transform.LookAt(transform.position + Vector3.forward, Vector3.up);
			rigidbody.isKinematic = true;
			
			GameObject mouthChunks = Instantiate(m_pepperChunksEating,m_mouthAttach.position,Quaternion.identity) as GameObject;
			mouthChunks.transform.parent = m_mouthAttach;
			mouthChunks.transform.forward = transform.forward;
			
			GameObject pepperChunks = Instantiate(m_pepperChunks,m_mouthAttach.position,Quaternion.identity) as GameObject;
			pepperChunks.transform.parent = m_mouthAttach;
			pepperChunks.transform.forward = transform.forward;
			
			// Freak-out and flame effects spawn one unit behind the back attach point and stay
			// parented to it.
			Vector3 freakSpawn = m_backAttach.position + transform.TransformDirection(Vector3.back) * 1.0f;
			
			GameObject freakParticle = Instantiate(m_freakOutParticle,freakSpawn,Quaternion.identity) as GameObject;
			freakParticle.transform.parent = m_backAttach;
			
			GameObject flameBurst = Instantiate(m_flameBurst,freakSpawn,Quaternion.identity) as GameObject;
			flameBurst.transform.parent = m_backAttach;
			
			break;
		case HamsterState.OnFire:
			if(GameManager.GetInstance().UseTouch()){
				// The current accelerometer reading is taken as up; crossing it with the old X
				// axis and back gives a basis, so later tilt is measured relative to how the
				// device is held now.
				m_startYVec = Input.acceleration.normalized;	
				m_startZVec = Vector3.Cross(m_startYVec,m_startXVec).normalized;
				m_startXVec = Vector3.Cross(m_startZVec, m_startYVec);

			}

			m_target.animation.Play("Sprint");
			m_audioPlayer.PlaySound("Running_Loop");
			
			rigidbody.isKinematic = false;
			
			// Example: difficulty 0.5 gives Lerp(40, 120, 0.5) = 80, plus any boost.
			m_desiredSpeed = Mathf.Lerp(m_fireRunSpeedMin, m_fireRunSpeedMax, EPManager.GetInstance().GetDifficultySpeed()) + m_currentBoost;

			// The fire effect is created once, pointed backward and parented; later entries only
			// replay it.
			if(m_instantiatedHamsterFire == null){
				Vector3 fireSpawn = transform.position;
				fireSpawn.y += 0.7f;
				
				m_instantiatedHamsterFire = Instantiate(m_fire,fireSpawn, Quaternion.identity) as GameObject;
				m_instantiatedHamsterFire.transform.forward = -transform.forward;
				m_instantiatedHamsterFire.transform.parent = gameObject.transform;
			}else{
				m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Play();
			}
			
			break;

		case HamsterState.BounceEnd:
			// Unboosted hits knock the hamster back along the flattened contact normal and up
			// along the path piece's start connection, 15 each, free its constraints, and die
			// after one second.
			if(!IsBoosted()){
				
				if(rigidbody != null)
					rigidbody.velocity = Vector3.zero;

				// A purely vertical normal flattens to zero, leaving only the upward impulse.
				m_bounceDir.y = 0;
				m_bounceDir.Normalize();

				rigidbody.AddForce(m_bounceDir * 15,ForceMode.Impulse);

				rigidbody.AddForce(m_groundFollow.m_groundObject.GetComponent<EPPathPiece>().m_startConnection.up * 15,ForceMode.Impulse);

				rigidbody.useGravity = true;
				rigidbody.constraints = RigidbodyConstraints.None;
				
				Vector3 orbPos45 = m_target.transform.localPosition;
				orbPos45.y += 0.4f;
				m_target.transform.localPosition = orbPos45;

				m_target.animation.CrossFade("ball",0.25f);

				m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Stop();
				m_ballgroundEffect.Stop ();
				m_boostShere.SetActive(false);
				m_audioPlayer.StopSound("Running_Loop");
				
				EPFollowCamera.GetInstance().WatchGhost(GetInstance().gameObject,false);
				
				Invoke("DeadHamster",1.0f);
			}else{		
				// A boosted hit replaces the hamster with saw death chunks, dies at once and
				// deactivates this object.
				EPFollowCamera.GetInstance().WatchGhost(m_death.SpawnSawDeathChunks(),false);

				DeadHamster();
				gameObject.SetActive(false);
			}
			break;
		}
	}

	Vector3 m_bounceDir = Vector3.zero;

	void UpdateMovement(){

		//left and right turning
		Vector3 turn = new Vector3 ();

		if(GameManager.GetInstance().UseTouch()){
			float xDot = Vector3.Dot(Input.acceleration,m_startXVec);

			// The tilt component is scaled so 0.15 along the calibrated axis gives full turn, then
			// clamped; for example 0.075 gives half.
			xDot /= 0.15f;
			xDot = Mathf.Clamp(xDot,-1.0f,1.0f);

			turn.x = xDot * m_fireTurnAccel * (IsBoosted() ? m_boostTurnAccel : 1);

			turn.y = 0;
		}else{
			turn.y = 0;
			// Left wins when both buttons are held; neither leaves turn at zero.
			if(Input.GetButton ("Left")){
				turn.x = -m_fireTurnAccel * (IsBoosted() ? m_boostTurnAccel : 1);
			}else if(Input.GetButton ("Right")){
				turn.x = m_fireTurnAccel * (IsBoosted() ? m_boostTurnAccel : 1);
			}
		}

		if(m_boostTimer > 0){
			m_boostTimer -= Time.deltaTime;
			//rotate target around the right axis
			m_target.transform.RotateAround(transform.right,Time.deltaTime * Mathf.Lerp(20,70,Mathf.Clamp01(m_currentSpeed/m_fireRunSpeedMax)));


			if(m_boostTimer < m_boostWarningWindow && !m_warningShown){
				m_warningShown = true;
				m_boostFadeWarning.Play();
			}

			// Expiry clears the stack and boost so the next hit starts again at one.
			if(m_boostTimer <= 0){
				m_boostStack = 0;
				m_currentBoost = 0;

				EnableBoostEffects(false);
			}
		}

		m_desiredSpeed = Mathf.Lerp(m_fireRunSpeedMin, m_fireRunSpeedMax, EPManager.GetInstance().GetDifficultySpeed()) + m_currentBoost;

		// While boosted, speed jumps straight to the target; after expiry it eases down using the
		// boost-to-fire smoothing time.
		if(m_currentBoost != 0)
			m_currentSpeed = m_desiredSpeed;
		else
			m_currentSpeed = Mathf.SmoothDamp(m_currentSpeed,m_desiredSpeed,ref m_speedVelocity,m_currentSpeedBlend);

		float goppies = m_currentSpeed * Time.deltaTime;

		// Distance and ground checks stop after death, though movement continues.
		if(!m_isDead){
			EPManager.GetInstance().AddDistanceTraveled(goppies);
			m_groundFollow.CheckForGround();
		}

		//move forward
		Vector3 vel = transform.forward * m_currentSpeed * Time.deltaTime;
		
		transform.position +=vel;

		// Yaw about the hamster's own up axis, disabled by PullToBoost and by death.
		if(m_canSteer)
			transform.RotateAround(transform.up, turn.x  * Time.deltaTime);
	}

	bool m_warningShown = false;

	float m_deathTimer = 0;
	float m_boostTimer = 0;
	int m_boostStack = 0;
	float m_currentBoost = 0;

	void OnTriggerStay(Collider colInfo){
		if (colInfo.tag == "RespawnZone"){
			m_isSafe = true;
		}
	}

	/// <summary>
	/// From PopPipe any collision starts eating; while running, obstacles, cacti, or island sides
	/// hit while airborne end the run with the first contact's normal.
	/// </summary>
	void OnCollisionEnter(Collision colInfo){
		
			switch (m_state) {
			case HamsterState.PopPipe:
				ChangeState(HamsterState.EatingPepper);
				break;
			case HamsterState.OnFire:

				if (colInfo.gameObject.tag == "Obstacle" || colInfo.gameObject.tag == "Cactus" 
					|| (colInfo.gameObject.tag == "IslandSide" && m_groundFollow.IsAirborne ()))
				{
					ContactPoint pnt = colInfo.contacts[0];

					m_bounceDir = pnt.normal;

					ChangeState(HamsterState.BounceEnd);
				}
				break;
			case HamsterState.BounceEnd:
			
				break;
			}
	}

	private bool m_isSafe = false;
	private bool m_isDead = false;
	

	/// <summary>
	/// Turning on tightens speed smoothing, shows the ball pose, boost sphere and ground effect,
	/// and hides the fire; turning off reverses these.
	/// </summary>
	void EnableBoostEffects(bool isOn){
		if(isOn){
			
			m_currentSpeedBlend = m_fireToBoostBlend;
			
			m_target.animation.CrossFade("ball",0.25f);
			
			m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Stop();
			
			m_boostShere.SetActive(true);
			m_ballgroundEffect.Play ();

			m_audioPlayer.PlaySound("BoostWind_Loop");
		}else{
			
			m_currentSpeedBlend = m_boostToFireBlend;
			
			// Undoes the roll applied to the mesh during the boost.
			m_target.transform.rotation = transform.rotation;

			m_instantiatedHamsterFire.GetComponent<ParticleSystem>().Play();
			m_target.animation.CrossFade("Sprint",0.25f);
			m_boostShere.SetActive(false);
			m_ballgroundEffect.Stop ();

			m_audioPlayer.StopSound("BoostWind_Loop");
		}
	}
}
