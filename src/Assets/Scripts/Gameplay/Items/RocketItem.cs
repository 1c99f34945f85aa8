/*
 * Runs the rocket boost as a state machine driven from Update. EnableRocketBoost(true) enters
 * SpawningRocket, which spawns a rocket behind m_rocketTransform and slides it in over about 0.7
 * s. Boosting then steers this object by tilt or buttons until m_inputWindow runs out, and a
 * collision in Boosting switches to Collided. ChangeState does the one-time work for each state,
 * including handing the rocket to RocketBehavior, and it works with the HamsterTracker,
 * GameManager and camera singletons.
 */
using UnityEngine;

public class RocketItem : MonoBehaviour
{
	public Transform m_rocketTransform;
	public GameObject m_rocketPrefab;
    public ParticleSystem m_warning;
	public float m_inputWindow = 7.0f;
	public float m_turnAccel = 2.0f;
	public float m_turnBankMax = 45.0f;
	public float m_normalSpeed = 30.0f;
	public float m_warningTime = 2.0f;

	/// <summary>
	/// The most recent Awake sets this; RocketBehavior reads m_normalSpeed through it.
	/// </summary>
	private static RocketItem m_instance;
	
	private float m_inputTime;
	/// <summary>
	/// These are the device axes for tilt steering. They are re-based on gravity each time Boosting
	/// starts.
	/// </summary>
	private Vector3 m_startXVec = new Vector3(1.0f, 0.0f, 0.0f);
	private Vector3 m_startYVec, m_startZVec;
	private float m_desiredSpeed;
	private float m_initialY;
	private float m_currentHorizontal, m_horizontalVelocity;
	private float m_currentTilt, m_tiltVelocity;
	private float m_currentPitch, m_pitchVelocity;
    private bool m_playedWarning;
	private bool m_canBoost = true;
	private Vector3 m_additionalRot = Vector3.zero;
	
	// BLEND
	private float m_turnBlend = 0.2f;
	
	// ROCKET
	private GameObject m_instantiatedRocket;
	private Vector3 m_rocketSpawnPos = Vector3.zero;
	private float m_rocketTime;
	
	// STATES
	private enum RocketState
	{
		Idle,
		SpawningRocket,
		Boosting,
		Collided
	}
	
	private RocketState m_state;
	
	public bool IsBoosting()
	{
		return m_state == RocketState.Boosting;
	}
	
	public bool CanBoost()
	{
		return m_canBoost;
	}
	
	public void EnableRocketBoost(bool val)
	{
		if (val) {
			// The rocket count is decremented and shown before the state check, so this also
			// happens when no boost can start.
			int rocketCount = GameManager.GetInstance().DecrementRocketCount ();
			
			if (HUD.GetInstance () != null) {
				HUD.GetInstance().SetGUIRocketText ("x" + rocketCount);
			}
			
			// m_canBoost is cleared on entering SpawningRocket, so a second call cannot spawn
			// another rocket while it stays false.
			if (!IsBoosting () && m_canBoost) {
				ChangeState (RocketState.SpawningRocket);
			}
		} else {
			// Entering Idle releases the rocket and resets the camera, so repeated disable calls
			// are filtered out.
			if (m_state != RocketState.Idle) {
				ChangeState (RocketState.Idle);
			}
		}
		
	}
	
	public static RocketItem GetInstance()
	{
		return m_instance;
	}
	
	private void Awake()
	{
		m_instance = this;
        m_warning.Stop();
	}
	
	// Use this for initialization
	private void Start()
	{
		m_canBoost = true;
	}
	
	// Update is called once per frame
	private void Update()
	{
		UpdateState ();
	}

	private void UpdateState()
	{
		switch (m_state)
		{
		case RocketState.Idle:
			break;
		case RocketState.SpawningRocket:
			// SPAWN THE ROCKET POINT FORWARD OF HAMSTER
			// LERP HIM TO THE ROCKET ITEM
			// THEN DESTROY HIM
			m_rocketTime += Time.deltaTime;
			// Squaring the time eases the rocket in. At 0.5 s the value is 0.25 / 0.5 = 0.5,
			// halfway, and it passes 1 at about 0.71 s.
			float tempRocketTime = m_rocketTime * m_rocketTime;

			float rocketValue = tempRocketTime / 0.5f;
			m_instantiatedRocket.transform.position = Vector3.Lerp (m_rocketSpawnPos, m_rocketTransform.position, rocketValue);
			if (rocketValue > 1.0f) {
				ChangeState (RocketState.Boosting);
			}
			break;
		case RocketState.Boosting:
			m_inputTime += Time.deltaTime;

            // The warning plays once, when m_warningTime seconds remain. With the defaults, that
            // is at 5 s of a 7 s window.
            if (m_inputTime > m_inputWindow - m_warningTime && !m_playedWarning)
            {
                m_playedWarning = true;
                m_warning.Play();
            }

			// UpdateMovement still runs in this frame after the switch to Idle.
			if (m_inputTime > m_inputWindow){
                ChangeState(RocketState.Idle);
			}
			
			UpdateMovement ();
			
			break;
		case RocketState.Collided:
			break;
		}
	}

	private void ChangeState(RocketState state)
	{
		m_state = state;
		switch (m_state)
		{
		case RocketState.Idle:
			m_warning.Stop();

			// IF THE REMAINING ANIMATION EXISTS, DESTROY IT
			if (m_instantiatedRocket != null){
				// FreakOut detaches the rocket and lets it fall under physics.
				m_instantiatedRocket.GetComponent<RocketBehavior>().FreakOut();
			}
			
			// FALL THE ROCKET
			rigidbody.velocity = transform.forward * m_normalSpeed;
			HamsterTracker.GetInstance().m_hamsterMesh.transform.localRotation = Quaternion.identity;

			HamsterTracker.GetInstance().SetFlying();

			GameManager.GetInstance().EnableFollowCam( gameObject, false );
			break;
		case RocketState.SpawningRocket:
			// GIVE HIM A BIT OF PUSH
			HamsterTracker.GetInstance().m_hamsterMesh.transform.position += transform.up;
			
			// DISABLE BOOSTING
			m_canBoost = false;
			
			// PARENT
			transform.forward = HamsterTracker.GetInstance().GetLastVelocity().normalized;
			
			// The rocket starts 20 units behind the attach point along its forward axis and is
			// lerped onto it.
			m_rocketSpawnPos = m_rocketTransform.position;
			m_rocketSpawnPos -= m_rocketTransform.forward * 20.0f;
			
			// SPAWN THE ROCKET
			m_instantiatedRocket = Instantiate(m_rocketPrefab, m_rocketSpawnPos, m_rocketTransform.rotation) as GameObject;
			
			HamsterTracker.GetInstance().SetBoosted();
			FollowCamera.GetInstance().WatchRocketSpawn();
			// RocketGrab runs 0.5 s later and undoes the upward nudge above.
			Invoke ("RocketGrab", 0.5f);
			
			break;
		case RocketState.Boosting:
			// PARENT
			m_instantiatedRocket.transform.parent = transform;
			
			if (GameManager.GetInstance().UseTouch()) {
				// The gravity direction at boost start becomes up. X is re-crossed from Z and Y so
				// the three axes are orthogonal, and later tilts are measured against this pose.
				m_startYVec = Input.acceleration.normalized;
				m_startZVec = Vector3.Cross (m_startYVec, m_startXVec).normalized;
				m_startXVec = Vector3.Cross (m_startZVec, m_startYVec);
			}
			
			DelayedRocketCam();
			
			break;
		case RocketState.Collided:
			// GO INTO SPIN
			HamsterTracker.GetInstance().m_hamsterMesh.transform.localRotation = Quaternion.identity;

			GameManager.GetInstance().EnableFollowCam( HamsterTracker.GetInstance().gameObject, false );

			// The hamster is knocked away from the rocket by an impulse of 66 along the
			// rocket-to-this direction.
			Vector3 force = transform.position - m_instantiatedRocket.transform.position;
			force.Normalize();
			HamsterTracker.GetInstance().rigidbody.AddForce(force * 66.0f, ForceMode.Impulse);

            m_warning.Stop();

			if (m_instantiatedRocket != null) {
				m_instantiatedRocket.transform.parent = null;
				m_instantiatedRocket.GetComponent<RocketBehavior>().ExplodeRocket();
			}
			
			break;
		}
	}
	
	private void UpdateMovement()
	{
		m_additionalRot = Vector3 .zero;
		
		if (GameManager.GetInstance().UseTouch()) {
			Vector3 xVector = Input.acceleration.normalized;
			
			// The tilt along the calibrated X axis gives both the bank and the yaw. A dot of 0.075
			// gives a bank of -3.375 degrees with the default 45 maximum, and 0.075 / 0.15 = 0.5
			// gives a yaw rate of 0.5 × 2 = 1.
			float a = Vector3.Dot (xVector, m_startXVec);
			m_additionalRot.z = -a * m_turnBankMax;
			
			// Dividing by 0.15 means a tilt dot of 0.15 or more already reaches the full turn
			// rate.
			a /= 0.15f;
			a = Mathf.Clamp (a, -1.0f, 1.0f);
			m_additionalRot.y += a * m_turnAccel;
			
			float b = Vector3.Dot (xVector, m_startZVec);
			b /= 0.15f;
			b = Mathf.Clamp (b, -1.0f, 1.0f);
			m_additionalRot.x -= b * m_turnAccel;
		} else {
			// Each button sets a target that SmoothDamp approaches over about m_turnBlend seconds,
			// so releasing a button eases the turn back to zero.
			float yRot = 0.0f;
			float zRot = 0.0f;
			
			if (Input.GetButton("Left")) {
				yRot = -m_turnAccel;
				zRot = m_turnBankMax;
			} else if (Input.GetButton("Right")) {
				yRot = m_turnAccel;
				zRot = -m_turnBankMax;
			}  
			
			m_currentHorizontal = Mathf.SmoothDamp (m_currentHorizontal, yRot, ref m_horizontalVelocity, m_turnBlend);
			m_additionalRot.y = m_currentHorizontal;
			
			m_currentTilt = Mathf.SmoothDamp (m_currentTilt, zRot, ref m_tiltVelocity, m_turnBlend);
			m_additionalRot.z = m_currentTilt;
			
			float xRot = 0.0f;
			if (Input.GetButton("Forward")) {
				xRot = m_turnAccel;
			} else if (Input.GetButton("Backward")) {
				xRot = -m_turnAccel;
			}
			
			m_currentPitch = Mathf.SmoothDamp (m_currentPitch, xRot, ref m_pitchVelocity, m_turnBlend);
			m_additionalRot.x = m_currentPitch;
		}
		
		// TARGET ROLL
		HamsterTracker.GetInstance().m_hamsterMesh.transform.localRotation = Quaternion.AngleAxis (m_additionalRot.z, Vector3.forward);
		
		// ROTATE HAMSTER PITCH
		transform.RotateAround (transform.right, m_additionalRot.x * Time.deltaTime);
		
		// ROTATE HAMSTER YAW
		transform.RotateAround (Vector3.up, m_additionalRot.y * Time.deltaTime);
		
		// FORWARD
		Vector3 forward = transform.forward * m_normalSpeed * Time.deltaTime;
		transform.position += forward;
	}

	private void OnCollisionEnter(Collision colInfo)
	{
		// Collisions matter only while boosting; they do nothing while spawning or idle.
		if (m_state == RocketState.Boosting) {
			ChangeState (RocketState.Collided);
		}
	}
	
	private void DelayedRocketCam()
	{
		FollowCamera.GetInstance().SetBoosted();
	}
	
	private void RocketGrab()
	{
		HamsterTracker.GetInstance().m_hamsterMesh.transform.position -= transform.up;
		HamsterTracker.GetInstance().WaitToGrabRocket();
	}
}
