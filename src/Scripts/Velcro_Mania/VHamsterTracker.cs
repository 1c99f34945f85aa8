using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps track of each Hamster and keeps 
/// references to the particles of each obstacle.
/// </summary>
public class VHamsterTracker : MonoBehaviour {

	// Splat particle
	public GameObject m_whackParticle; 
	
	// Spike particle
	public GameObject m_spikeWhackParticle;
	
	// Blood particle
	public GameObject m_bloodSplatParticle;

	// The Score icons
	public Texture m_10pt; 
	public Texture m_20pt;
	public Texture m_30pt;
	public Texture m_40pt;
	public Texture m_50pt;
	public Texture m_60pt;
	public Texture m_70pt;
	public Texture m_80pt;
	public Texture m_90pt;
	
	// The linear distance the hamster has to travel.
	private float m_linearTravelDist;
	// The transform of the model of the hamster.
	private Transform m_hamsterTransform;
	// Timer to increment the score.
	private float m_scoreIncrementTimer;
	// Used to count down before hamster plays "ball" animation 
	private float m_velcroStickTimer = 2.0f;
	// Used to count down to allow the cannon to fire in case the hamster
	// hits something that is unsucessful.
	private float m_canFireTimer = 1.0f;
	// Track if the hamster has hit a target.
	private bool m_hitTarget;
	// Animation names of the hamster model.
	private string[] m_animNames = {"ball", "Flying_Idle", "idle", "Tail_stretch_end", "Tail_stretch_start", "Splat", "SlideDown"};
	private Quaternion m_splatRot = Quaternion.identity;
	private HamsterState m_currentState;
	private AudioClipPlayer m_audioClipPlayer;
	private bool m_hasTriggeredSplat;
	private Vector3 m_lastVelocity;
	private GameObject m_activePipe;
	private Vector3 m_launchedPos = Vector3.zero;
	
	public float m_slideSpeed = 0.15f;
	// So that hamster only notify manager to fire once.
	private bool m_notifiedManager;
	
	
	/// <summary>
	/// States which the hamster can be in.
	/// </summary>
	private enum HamsterState {
		HS_BALL,
		HS_FLYING_IDLE, 
		HS_IDLE,
		HS_TAIL_STRETCH_END,
		HS_TAIL_STRETCH_START,
		HS_SPLAT,
		HS_SLIDE_DOWN,
		HS_SHAKE
	};
	
	// Singleton Instance.
	private static VHamsterTracker m_instance = null; 
	
	private void Awake() {
		// The hamster that wakes last replaces the static instance, and nothing shown clears it on
		// destroy.
		m_instance = this;
	}
	
	/// <summary>
	/// Gets the velocity of the hamster.
	/// </summary>
	/// <returns>
	/// The velocity of the hammster.
	/// </returns>
	public Vector3 GetLastVelocity() {
		return m_lastVelocity;	
	}
	
	/// <summary>
	/// Destroys the hamster.
	/// </summary>
	public void DestroyHamster() {
		VMManager.GetInstance().SetHamsterFlying(false);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Tells the hamster it has been fired.
	/// </summary>
	public void SetFlying() {
		ChangeState(HamsterState.HS_FLYING_IDLE);
	}
	
	public void SetLinearTravelDistance(float dist) {
		m_linearTravelDist = dist;
	}
	
	// Use this for initialization
	void Start () {
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_launchedPos = transform.position;
		// If skin is equiped grab it instead of the mesh that is attatched to the 
		// prefab.
		if (VMManager.m_hasHamsterSkinEquipped) {
			foreach (Transform child in transform) {
				if (child.tag ==  "Hamster") {
					m_hamsterTransform = child;
					SetFlying();
					// Returning here keeps SetFlying from being called a second time below.
					return;
				}
			}
		}
		else if (m_hamsterTransform == null) {
			m_hamsterTransform = transform.FindChild("Hamster");	
		}
		
		SetFlying();
	}
	
	// Update is called once per frame
	void Update () {
		// If the hamster has traveled linear distance, use gravity.
		if (Vector3.Distance(m_launchedPos, transform.position) > m_linearTravelDist &&
			!rigidbody.useGravity) {
			rigidbody.useGravity = true;
		}
		
		// Bug fix, when theres large velocity and collision detection is discrete,
		// object can travel through colider. Force continuous detection on certain
		// speed.
		if (rigidbody.velocity.magnitude > 20) {
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;	
		}
		else {
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;	
		}
		
		UpdateState();

		m_scoreIncrementTimer -= Time.deltaTime;
		m_canFireTimer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Sets the hamster to idle.
	/// </summary>
	public void SetToIdle() {
		ChangeState(HamsterState.HS_IDLE);
	}
	
	void OnCollisionEnter(Collision colInfo) {
		// Hamster only can get one score per hit. But can hit all the things
		
		// This is the normal from the collision, useful for which way score popup 
		// goes.
		Vector3 colNormal = colInfo.contacts[0].normal;
		
		// Once a scoring target is hit, every later collision is ignored, including water and
		// splat handling.
		if (!m_hitTarget) {
			if (colInfo.transform.parent != null) {
				
				float colY = colInfo.transform.parent.transform.eulerAngles.y;
				Debug.Log("Y Rotation: " + colY);
			}
			
			// Scoring matches the exact GameObject name, so renaming a target in the scene drops
			// it into the default case.
			switch(colInfo.gameObject.name) {
			
			// A spike that instant kills.
			case "Spikes":
				AchievementManager.GetInstance().AddAchievementProgress("VelcroImpale", 1);
				if (PlayerPrefsX.GetBool("GorePurchased", false)) {
					GameObject bloodParticle = Instantiate(m_bloodSplatParticle, transform.position, Quaternion.identity) as GameObject;
					bloodParticle.transform.forward = -colNormal;
				}
				VMManager.GetInstance().SetHamsterFlying(false);
				Instantiate(m_spikeWhackParticle, transform.position, m_whackParticle.transform.rotation);
				VMManager.GetInstance().DeathZoneDecrementLives();
				VMManager.GetInstance().ShotFailure();
				// Deactivating hides the hamster and stops its Update and collisions at once. The
				// object itself is removed 2 seconds later.
				gameObject.SetActive(false);
				Destroy(gameObject, 2.0f);
				break;
			// Bulls eye.
			case "10point":
				// The timer starts at 0 and Update subtracts deltaTime, so a hit only scores after
				// the first frame has run. A score then sets a 2 second cooldown.
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_10pt, colNormal);
					VMManager.GetInstance().IncrementScore(10);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "20point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_20pt, colNormal);
					VMManager.GetInstance().IncrementScore(20);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "30point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_30pt, colNormal);
					VMManager.GetInstance().IncrementScore(30);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "40point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_40pt, colNormal);
					VMManager.GetInstance().IncrementScore(40);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "50point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_50pt, colNormal);
					VMManager.GetInstance().IncrementScore(50);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "60point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_60pt, colNormal);
					VMManager.GetInstance().IncrementScore(60);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "70point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_70pt, colNormal);
					VMManager.GetInstance().IncrementScore(70);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "80point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_80pt, colNormal);
					VMManager.GetInstance().IncrementScore(80);
					m_scoreIncrementTimer = 2;
				}
				break;
			case "90point":
				if (m_scoreIncrementTimer < 0) {
					VMManager.GetInstance().SetHamsterFlying(false);
					m_hitTarget = true;
					VMManager.GetInstance().NotifyScoreIncrement(m_90pt, colNormal);
					VMManager.GetInstance().IncrementScore(90);
					m_scoreIncrementTimer = 2;
				}
				break;
			// Other parts of the map hit. 
			default:
				VMManager.GetInstance().SetCannonToFire();
				break;
			}
	
			if (colInfo.contacts.Length > 0) {
				ContactPoint contact = colInfo.contacts[0];
				
				// So hamster doesn't keep moving after platform stops.
				if (contact.otherCollider.tag == "MovingPlatform") {
					// Parenting lets the hamster ride the platform instead of sliding off when it
					// moves.
					transform.parent = contact.otherCollider.transform;	
				}
				// Reading a collider's material gives an instanced copy whose name gets "
				// (Instance)" appended, so these names include that suffix.
				switch(contact.otherCollider.collider.material.name) {
					// If the hamster touches water he dies.
					case "Water (Instance)":
						VMManager.GetInstance().ShotFailure();
						VMManager.GetInstance().DeathZoneDecrementLives();
						VMManager.GetInstance().SetCannonToFire();
						Destroy(gameObject);
						break;
					// Has hit a splat target, instantiate a particle on the
					// point the hamster hit.
					case "Splat (Instance)":
						VMManager.GetInstance().SetCannonToFire();
						GameObject whackParticle = Instantiate(m_whackParticle, transform.position, m_whackParticle.transform.rotation) as GameObject;
						whackParticle.transform.parent = colInfo.transform.parent.transform;
					
						// Setup parents for linking hamster to any kind of object.
						if (colInfo.transform.root.tag == "MiniTarget") {
							transform.parent = colInfo.transform.root;
							// Destroys the hamster 5 seconds after it sticks to a mini target.
							StartCoroutine(DestroyHamsterMiniTarget());
						}
						else if (colInfo.transform.tag == "RevolvingTarget") {
							transform.parent = colInfo.transform.parent.transform;
							RevolvingTarget.GetInstance().AddHamsterToQueue(gameObject);
						}
						else if (colInfo.transform.root.tag == "TranslatingTarget") {
							transform.parent = colInfo.transform.parent.transform;
							TranslatingTarget.GetInstance().AddHamsterToQueue(gameObject);
						}
						
						// Has already been splatted, previously. Don't rotate him again.
						if (m_hasTriggeredSplat) {
							// Reparenting above still happens on a repeat splat. Only the rotation
							// and state change are skipped.
							break;	
						}
						
						// Must be set before ChangeState, because the splat state copies
						// m_splatRot into the rotation. The negated normal faces the hamster into
						// the surface.
						m_splatRot = Quaternion.LookRotation(-contact.normal);
						ChangeState(HamsterState.HS_SPLAT);
						break;
					
					// Touches ground.
					default:
						ChangeState(HamsterState.HS_BALL);
						gameObject.rigidbody.useGravity = true;
						break;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider colInfo) {
		switch(colInfo.material.name) {
			case "Water (Instance)":
				// A splatted hamster is not killed by water triggers.
				if (m_currentState != HamsterState.HS_SPLAT) {
					VMManager.GetInstance().SetHamsterFlying(false);
					VMManager.GetInstance().ShotFailure();
					VMManager.GetInstance().DeathZoneDecrementLives();
					VMManager.GetInstance().SetCannonToFire();
					Destroy(gameObject);
				}
				break;
			}
	}
	
	/// <summary>
	/// The state if hamster still can not hit anything for s certain time he is removed.
	/// </summary>
	private void DeadHamster() {
		VMManager.GetInstance().ShotFailure();
		VMManager.GetInstance().SetHamsterFlying(false);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// When not using chute, this is to slow down the hamsters movement.
	/// </summary>
	public void SetStateToSliding() {
		// Only slides once the one-shot splat animation (index 5) has ended. It detaches from its
		// parent so a moving target no longer carries it.
		if(!m_hamsterTransform.animation.IsPlaying(m_animNames[5])) {
			transform.parent = null;
			ChangeState(HamsterState.HS_SLIDE_DOWN);
		}
	}
	
	/// <summary>
	/// Changes state in the finite state machine
	/// </summary>
	/// <param name="newState">
	/// The new state for the hamster state machine.
	/// </param>
	private void ChangeState(HamsterState newState) {
		m_currentState = newState;
		switch(newState) {
			case HamsterState.HS_IDLE:
				break;
			case HamsterState.HS_FLYING_IDLE:
				VMManager.GetInstance().SetHamsterFlying(true);
				m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
				// Indices into m_animNames must follow that array's order: 0 ball, 1 flying, 5
				// splat, 6 slide.
				m_hamsterTransform.animation.CrossFade(m_animNames[1]);
				m_audioClipPlayer.PlaySound("FlyingSqueak_Once");
				m_audioClipPlayer.PlaySound("Flying_Loop");
				break;
			case HamsterState.HS_BALL:
				m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
				m_hamsterTransform.animation.CrossFade(m_animNames[0]);
				m_audioClipPlayer.StopSound("Flying_Loop");
				break;
			case HamsterState.HS_SPLAT:
				// Make sure animation doesn't keep on playing.
				m_hasTriggeredSplat = true;
				// Reset the hamsters rotation
				transform.rotation = m_splatRot;
				// Rotate to a random angle on the plane that the hamster has touched.
				int randRot = Random.Range(0, 360);
				// Keeps the x and y angles that face the surface and replaces only the roll with a
				// random whole degree from 0 to 359.
				transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, randRot);
				
				// Make sure the hamster falls of the surface and continutes to slide down
				rigidbody.velocity = Vector3.zero;
				rigidbody.useGravity = false;
				// Kinematic so physics no longer pushes it off the surface. From here it moves
				// only with its parent.
				rigidbody.isKinematic = true;
				
				// Start splat aniamtion.
				m_hamsterTransform.animation.wrapMode = WrapMode.Once;
				m_hamsterTransform.animation.CrossFade(m_animNames[5]);
				m_audioClipPlayer.StopSound("Flying_Loop");
				m_audioClipPlayer.PlaySound("GroundHit_Once");
				
				break;
			case HamsterState.HS_TAIL_STRETCH_END:
				break;
			case HamsterState.HS_TAIL_STRETCH_START:
				break;
			case HamsterState.HS_SHAKE:
				break;
			case HamsterState.HS_SLIDE_DOWN:
				m_hamsterTransform.animation.wrapMode = WrapMode.Loop;
				m_hamsterTransform.animation.CrossFade(m_animNames[6]);
				// Invoke finds DeadHamster by its string name, so renaming that method stops the
				// call without a compile error. Each entry into slide-down schedules one more
				// call, and DeadHamster destroys the hamster 3 seconds later.
				Invoke("DeadHamster", 3);
				break;
		}
	}
	
	/// <summary>
	/// Updates the state for the Hamster state machine.
	/// </summary>
	private void UpdateState() {
		switch(m_currentState) {
		case HamsterState.HS_BALL: 
			break;
		case HamsterState.HS_FLYING_IDLE:
			// RotateAroundLocal takes radians, so this spins about 5 rad (roughly 286 degrees) per
			// second.
			transform.RotateAroundLocal(transform.right, Time.deltaTime * 5);
			// Only sampled while flying, so GetLastVelocity keeps the last in-flight value after
			// impact.
			m_lastVelocity = rigidbody.velocity;
			// Hamster can only ever notify the VMmager once on didnt hit.
			if (m_canFireTimer < 0 && !m_notifiedManager) {
				m_notifiedManager = true;
				VMManager.GetInstance().SetCannonToFire();
			}

			break;
		case HamsterState.HS_IDLE:
			break;
		case HamsterState.HS_TAIL_STRETCH_END:
			break;
		case HamsterState.HS_TAIL_STRETCH_START:
			break;
		case HamsterState.HS_SPLAT:
			// && binds tighter than ||, so this reads as (splat animation finished and no target
			// hit) or (parented to a MiniTarget).
			if (!m_hamsterTransform.animation.IsPlaying(m_animNames[5]) && !m_hitTarget || 
				transform.parent != null && transform.parent.tag == "MiniTarget") {
				m_velcroStickTimer -= Time.deltaTime;
			}
			break;
		case HamsterState.HS_SHAKE:
			break;
		case HamsterState.HS_SLIDE_DOWN:
			// Hamster falls from the surface.
			m_hamsterTransform.localPosition += Physics.gravity * Time.deltaTime * m_slideSpeed;
			break;
			
		}
	}
	
	/// <summary>
	/// Used to get the instance of this singleton.
	/// </summary>
	/// <returns>
	/// This singleton instance.
	/// </returns>
	public static VHamsterTracker GetInstance() {
		return m_instance;
	}

	public Vector3 GetHamsterPos() {
		return m_hamsterTransform.position;
	}
	
	/// <summary>
	/// When we are using mini targets, have to destroy the hamster othewise 
	/// it will keep on colliding. Hence the timer.
	/// </summary>
	/// <returns>
	/// The time to wait before destroying the hamster.
	/// </returns>
	IEnumerator DestroyHamsterMiniTarget() {
		yield return new WaitForSeconds(5);
		VMManager.GetInstance().SetHamsterFlying(false);
		Destroy(gameObject);
	}
}
