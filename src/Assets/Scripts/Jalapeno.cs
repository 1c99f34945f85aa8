/*
 * Runs the hamster's jalapeno power-up as a small state machine. EnableJalapeno casts a ray along
 * gravity and, unless the ground below is water, enters Eating. Eating spends a jalapeno, snaps
 * the hamster to the ground, spawns pepper effects, and Update pins it in place. Six seconds later
 * DelayedCamAdjustBehind moves the camera and parks the state in WaitingForCamAdjust until the
 * public SetOnFire starts the run. In OnFire, Update steers yaw from tilt or the Left/Right
 * buttons and holds horizontal speed until time runs out (Uncurl) or a wall, tree, metal, rock or
 * fence collision enters HitWall, which applies a bounce impulse and returns to Normal a second
 * later.
 */
using UnityEngine;

public class JalapenoController : MonoBehaviour 
{
	/// <summary>
	/// Start swaps this model and both attach points for the equipped skin's mesh and points when a
	/// skin is equipped.
	/// </summary>
	public GameObject m_hamster;
	public Transform m_mouthAttach;
	public Transform m_backAttach;
	
	private bool m_objHit;
	private GameObject m_destObj;
	
	private Vector3 m_lastPos;
	
	/// <summary>
	/// Set true on entering Eating and false on entering Normal; EnableJalapeno starts nothing
	/// while it is true.
	/// </summary>
	private bool m_jalEnabled = false;
	private Vector3 m_force;
	
	private AnimationState m_runningAnim;
	private AnimationState m_eatingAnim;
	
	private Quaternion m_runRotation;
	
	private AudioClipPlayer m_player;
	
	private Vector3 m_stillPosition;
	
	/// <summary>
	/// Set true by every collision in OnCollisionEnter that ends a run; in this class only Awake
	/// sets it back to false.
	/// </summary>
	public static bool m_bounceBack = false;
	
	public static bool m_hitTurtle;
	
	private enum HamsterState
	{
		Eating = 0,
		WaitingForCamAdjust = 1,
		OnFire = 2,
		Normal = 3,
		HitWall = 4,
		Uncurl = 5,
	};
	/// <summary>
	/// ChangeState runs the entry actions before storing the new value, so inside its switch this
	/// still holds the previous state.
	/// </summary>
	private HamsterState m_state;
	
	public static bool m_runComplete = false;
	
	private float m_timer = 1.0f;
	/// <summary>
	/// Bounce impulse strength, chosen on entering HitWall: 10 with no HamsterTracker, 40 when a
	/// cat, turtle or wall flag is set, otherwise the previous value is kept.
	/// </summary>
	private float m_hitForce = 50.0f;
	
	private float m_maxVelocity = 25.0f;
	
	/// <summary>
	/// Seconds of OnFire left, counted down in Update; entering Uncurl or HitWall resets it to 60,
	/// so only the first run starts from 40.
	/// </summary>
	private float m_timeLeft = 40.0f;
	private float m_uncurlTimer = 1.0f;
	
	private bool m_hitCat;
	
	private bool m_hitWall;
	
	private Vector3 m_currRot = Vector3.zero;
	
	public GameObject m_fire;
	public GameObject m_enemyFire;
	
	public GameObject m_pepperChunks;
	public GameObject m_pepperChunksEating;
	
	public GameObject m_freakOutParticle;
	public GameObject m_flameBurst;
	
	public GameObject m_jalSmoke;
	
	public GameObject m_smack;
	
	public GameObject m_wallExplosion;
	
	public GameObject m_breakableWall;
	
	private GameObject m_instantiatedChunks;
	
	private GameObject m_instantiatedHamsterFire;
	
	private Vector3 m_startYVec;
	private Vector3 m_startZVec;
	/// <summary>
	/// Device-space axis that tilt is measured along; entering OnFire re-orthogonalises it against
	/// the current accelerometer reading, starting from its previous value.
	/// </summary>
	private Vector3 m_startXVec = new Vector3(1.0f, 0.0f, 0.0f);
	/// <summary>
	/// Yaw rate in degrees per second at full tilt or with a button held, e.g. half tilt gives 25
	/// degrees per second.
	/// </summary>
	private float m_leftRightAccel = 50.0f;
	
	private Vector3 m_startPos = Vector3.zero;
	
	private Camera m_currentCamera;
	
	private int m_coinStreak = 0;
	
	/// <summary>
	/// The streak is reset to 0 on entering Eating; once it reaches the PepperCoin value in the
	/// achievement dictionary, every further coin adds 9 progress.
	/// </summary>
	public void AddToCurrentCoinStreak()
	{
		m_coinStreak++;
		if(m_coinStreak >= AchievementManager.GetInstance().m_achievementDictionary["PepperCoin"])
		{
			AchievementManager.GetInstance().AddAchievementProgress("PepperCoin", 9.0f);
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		// The singleton is the last controller to wake; the layer index is looked up once here for
		// the layer-mask raycasts.
		m_instance = this;
		
		m_bounceBack = false;
		
		m_worldCollisionLayer = LayerMask.NameToLayer("WorldCollisionRaycast");
	}
	
	void Start()
	{
		// The skin swap must happen before the animation states below are read from m_hamster.
		if(GameManager.m_hasHamsterSkinEquipped == true)
		{
			HamsterModelObjects newHamster = (GameManager.GetInstance().GetHamsterSkin()).GetComponent<HamsterModelObjects>();
			m_hamster = newHamster.hamsterMesh;
			m_mouthAttach = newHamster.mouthAttachPoint;
			m_backAttach = newHamster.backAttachPoint;
		}
		
		m_jalEnabled = false;
		
		m_state = HamsterState.Normal;
		
		m_runningAnim = m_hamster.animation["Sprint"];
		m_eatingAnim = m_hamster.animation["EatFreakOut"];
		
		// Both clips get their own layer and start at weight 0, so neither shows until ChangeState
		// raises its weight.
		m_runningAnim.layer = 13;
		m_eatingAnim.layer = 14;
		
		m_runningAnim.blendMode = AnimationBlendMode.Blend;
		m_eatingAnim.blendMode = AnimationBlendMode.Blend;
		
		// ClampForever holds the last sprint frame; Loop keeps the eating clip repeating for the
		// whole Eating phase.
		m_runningAnim.wrapMode = WrapMode.ClampForever;
		m_eatingAnim.wrapMode = WrapMode.Loop;
		
		m_runningAnim.weight = 0.0f;
		m_eatingAnim.weight = 0.0f;
		
		m_player = (AudioClipPlayer)GetComponent(typeof(AudioClipPlayer));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Greys out the HUD button while parachuting, outside Normal, or when speed is under about
		// 0.71 (sqrMagnitude below 0.5); it is never re-enabled here.
		if(Parachute.m_isParachuting || m_state != HamsterState.Normal || (rigidbody != null && rigidbody.velocity.sqrMagnitude < 0.5f))
		{
			HUD.GetInstance().JalapenoButtonEnabled(false);
		}
		
		switch(m_state)
		{
			case HamsterState.Eating:
			{
				// Position, rotation and velocities are re-pinned every frame so physics cannot
				// move the hamster during the eating animation.
				transform.position = m_stillPosition;
				if(rigidbody != null)
				{
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
				}
				transform.rotation = m_runRotation;
				break;
			}
			case HamsterState.WaitingForCamAdjust:
			{
				//do nothing
				break;
			}
			case HamsterState.OnFire:
			{
				m_timeLeft -= Time.deltaTime;
				
				if(m_timeLeft < 0.0f)
				{
					//Reset Jalapeno instantly
					
					if(Putting.GetInstance() != null)
					{
						Putting.m_jalapenoEnabled = false;
					}
					
					ChangeState(HamsterState.Uncurl);
					return;
				}
				
				
				Vector3 accel = Vector3.zero;
				
				if(GameManager.GetInstance().UseTouch())
				{
					// Projects the accelerometer onto the calibrated sideways axis; dividing by
					// 0.15 makes 0.15 g of tilt full steer, e.g. 0.06 gives 0.4 and then 20
					// degrees per second.
					float inputForce = Vector3.Dot(Input.acceleration, m_startXVec);
				
					inputForce /= 0.15f;//gets amounts to -1, 1 range
					inputForce = Mathf.Clamp(inputForce, -1.0f, 1.0f);
				
					accel.x = inputForce * m_leftRightAccel;
					accel.y = 0.0f;
				}
				else
				{
					accel.y = 0.0f;
					
					// With both buttons held, Left wins.
					if (Input.GetButton("Left"))
					{
						accel.x = -m_leftRightAccel;
					}
					else if (Input.GetButton("Right"))
					{
						accel.x = m_leftRightAccel;
					}
				}
				
				
				// accel.x acts as a yaw rate: at 50 degrees per second and a 0.02 s frame, the
				// heading turns 1 degree.
				m_currRot.y += accel.x * Time.deltaTime;
				
				Quaternion newTransformRotation = Quaternion.Euler(m_currRot.x, m_currRot.y, m_currRot.z);
				transform.rotation = newTransformRotation;
				
				if(rigidbody != null)
				{
					// Horizontal speed is forced to m_maxVelocity along the facing, while the
					// vertical component is kept so gravity and slopes still act.
					Vector3 velocity = (transform.forward) * m_maxVelocity;
					rigidbody.velocity = new Vector3(velocity.x, rigidbody.velocity.y, velocity.z);
				}
				
				break;
			}
			case HamsterState.Normal:
			{
				break;
			}
			case HamsterState.HitWall:
			{
				m_timer -= Time.deltaTime;
				
				break;
			}
			case HamsterState.Uncurl:
			{
				// After one second the timer is re-armed, the putt is reported only when no
				// HamsterTracker exists, and the run is flagged complete; the idle cross-fade is
				// requested every Uncurl frame.
				m_uncurlTimer -= Time.deltaTime;
				if(m_uncurlTimer < 0.0f)
				{
					m_uncurlTimer = 1.0f;
					
					if(HamsterTracker.GetInstance() == null)
					{
						GameManager.GetInstance().SuccessfulPutt(true);
					}
					
					m_runComplete = true;
					ChangeState(HamsterState.Normal);
				}
				
				m_hamster.animation.CrossFade("idle", 0.75f);
				
				break;
			}
		}
	}
	
	public void EnableJalapeno(bool val)
	{
		Vector3 gravityDirection = Physics.gravity.normalized;
		
		RaycastHit newHit;
	
		// The ray starts 5 units against gravity and reaches 2000 units on the world-collision
		// layer; with no hit or a water material, nothing happens.
		Vector3 startPt = transform.position - gravityDirection * 5.0f;
	
		if(!m_jalEnabled)
		{
			if(val)
			{
				if(Physics.Raycast(startPt, gravityDirection, out newHit, 2000.0f, 1 << m_worldCollisionLayer))
				{
					// Reading collider.material yields an instanced copy, whose name carries the "
					// (Instance)" suffix matched here.
					if(newHit.collider.material != null && newHit.collider.material.name == "Water (Instance)")
					{
						//Do nothing
					}
					else
					{
						ChangeState(HamsterState.Eating);
					}
					
				}
			}
			else
			{
				m_jalEnabled = val;
			}
		}
	}
	
	public bool JalapenoEnabled()
	{
		return m_jalEnabled;
	}
	
	private int m_worldCollisionLayer;
	
	private void ChangeState(HamsterState state)
	{
		switch(state)
		{
			case HamsterState.Eating:
			{
				// Entering Eating spends a jalapeno and shows the remaining count on the HUD when
				// one exists.
				int jaleps = GameManager.GetInstance().DecrementJalapenoCount();
				if(HUD.GetInstance() != null)
				{
					HUD.GetInstance().SetGUIJalText("x" + jaleps);
				}
				
				m_jalEnabled = true;
				
				if(GameManager.GetInstance().GetCurrentCamera() != FollowCamera.GetInstance().camera)
				{
					GameManager.GetInstance().EnableFollowCam(gameObject, false);
				}
				
				m_startPos = transform.position;

				m_coinStreak = 0;
			
				// The ray starts one unit against gravity and points back at the hamster, finding
				// the ground beneath it.
				Vector3 gravityNormal = transform.position;
				gravityNormal += -Physics.gravity.normalized;
			
				Ray newRay = new Ray(gravityNormal, (transform.position - gravityNormal));
			
				RaycastHit newHit;
			
				newHit = new RaycastHit();
				
				int layerMask = 1 << m_worldCollisionLayer;
			
				// Velocity is flattened to the horizontal plane so the eating pose faces the
				// direction of travel.
				Vector3 currentVel = rigidbody.velocity; 
				currentVel.y = 0.0f;
				currentVel.Normalize();
				
				if(Physics.Raycast(newRay, out newHit, Mathf.Infinity, layerMask))
				{
					// Parenting to a moving platform makes the pinned hamster ride along with it.
					if(newHit.transform.tag == "MovingPlatform")
					{
						transform.parent = newHit.transform;
					}
				
					m_runRotation = Quaternion.LookRotation(currentVel, newHit.normal);
				
					// The hamster is lifted one unit off the hit point, and the ground normal
					// becomes its up direction.
					transform.position = newHit.point + -Physics.gravity.normalized * 1.0f;
				}
				else
				{
					//Shouldn't be here, but just in case.
					m_runRotation = Quaternion.LookRotation(currentVel, Vector3.up);
				}
			
				transform.rotation = m_runRotation;
				// Update restores this position every Eating frame.
				m_stillPosition = transform.position;
				
				if(rigidbody != null)
				{
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
				}
			
				// Lowers the model by 0.8 for the eating pose; entering Uncurl raises it by the
				// same 0.8.
				m_hamster.transform.position = new Vector3(m_hamster.transform.position.x, m_hamster.transform.position.y - 0.8f, m_hamster.transform.position.z);
			
				m_player.PlaySound("EatFreakOut_Once");
			
				m_hamster.animation.Stop();
				m_hamster.animation.Blend("EatFreakOut", 1.0f);
				m_hamster.animation["EatFreakOut"].weight = 1.0f;
			
				GameObject newChunks;
			
				// Two chunk effects are parented to the mouth so they follow the head; only the
				// second is kept in a field.
				newChunks = GameObject.Instantiate(m_pepperChunksEating, m_mouthAttach.position, Quaternion.identity) as GameObject;
			
				if(newChunks != null)
				{
					newChunks.transform.parent = m_mouthAttach;
					newChunks.transform.forward = transform.forward;
				}
				
				m_instantiatedChunks = GameObject.Instantiate(m_pepperChunks, m_mouthAttach.position, Quaternion.identity) as GameObject;
				
				if(m_instantiatedChunks != null)
				{
					m_instantiatedChunks.transform.parent = m_mouthAttach;
					m_instantiatedChunks.transform.forward = transform.forward;
				}
				
				// The point one unit behind the back attach, in the hamster's own back direction,
				// is used for the freak-out and flame-burst effects.
				Vector3 newPos = m_backAttach.position + transform.TransformDirection(Vector3.back) * 1;
			
				GameObject newThing;
			
				newThing = GameObject.Instantiate(m_freakOutParticle, newPos, Quaternion.identity) as GameObject;
			
				if(newThing != null)
				{
					newThing.transform.parent = m_backAttach;
				}
			
				GameObject newBurst;
				
				newBurst = GameObject.Instantiate(m_flameBurst, newPos, Quaternion.identity) as GameObject;
				
				if(newBurst != null)
				{
					newBurst.transform.parent = m_backAttach;
				}
				
				FollowCamera.GetInstance().EnableJalapenoState();
			
				// Six seconds later DelayedCamAdjustBehind ends Eating; the run itself starts only
				// when SetOnFire is called.
				Invoke("DelayedCamAdjustBehind", 6.0f);
				break;
			}
			case HamsterState.Normal://post fire state
			{
				// Entering Normal clears the active flag and the cat and turtle hit flags.
				m_jalEnabled = false;
				m_hitCat = false;
				m_hitTurtle = false;
				
				break;
			}
			case HamsterState.Uncurl:
			{
				// Undoes the Eating offset, stops the run loop, zeroes both clip weights and puts
				// the object back on the Hamster layer.
				Vector3 newPos = m_hamster.transform.position;
				newPos.y += 0.8f;
				m_hamster.transform.position = newPos;
				
				m_player.StopSound("Running_Loop");
				
				m_runningAnim.weight = 0.0f;
				m_hamster.animation["EatFreakOut"].weight = 0.0f;
				
				gameObject.layer = LayerMask.NameToLayer("Hamster");
				
				m_timeLeft = 60.0f;
				
				if(rigidbody != null)
				{
					rigidbody.angularVelocity = Vector3.zero;
					rigidbody.velocity = Vector3.zero;
				}
				
				RemoveHamsterFlames();
				
				break;
			}
			case HamsterState.OnFire://running state
			{	
				if(rigidbody != null)
				{
					// Steering starts from the current Euler angles so the run keeps the
					// eating-pose heading.
					m_currRot = rigidbody.transform.eulerAngles;
				}
				
				if(GameManager.GetInstance().UseTouch())
				{
					// Calibration: the current accelerometer vector becomes the reference Y, and
					// two cross products make the X axis perpendicular to it, so tilt is measured
					// relative to how the device is held now.
					m_startYVec = Input.acceleration.normalized;
				
					m_startZVec = Vector3.Cross(m_startYVec, m_startXVec).normalized;
					m_startXVec = Vector3.Cross(m_startZVec, m_startYVec);
				}
				
				Vector3 newPos = m_hamster.transform.position;
				newPos.y += 0.7f;
				
				// The fire is raised 0.7 above the model, faces backwards and is parented to the
				// hamster; RemoveHamsterFlames destroys it later.
				m_instantiatedHamsterFire = GameObject.Instantiate(m_fire, newPos, Quaternion.identity) as GameObject;
				
				if(m_instantiatedHamsterFire != null)
				{
					m_instantiatedHamsterFire.transform.forward = -transform.forward;
					m_instantiatedHamsterFire.transform.parent = gameObject.transform;
				}
			
				m_player.PlaySound("Running_Loop");
			
				m_hamster.animation.Blend("Sprint", 1.0f);
				m_hamster.animation["EatFreakOut"].weight = 0.0f;
				m_runningAnim.weight = 1.0f;

				break;
			}
			case HamsterState.HitWall:
			{
				// Run distance is credited before the model is snapped back to the object's
				// position.
				AddJalapenoRunDistance();
				
				m_hamster.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				
				m_timeLeft = 60.0f;
				
				m_player.StopSound("Running_Loop");
				
				m_player.PlaySound("Break_Once");
				
				m_hamster.animation.Stop();
				m_hamster.animation.CrossFade("ballSlow", 1.0f);
				m_hamster.animation["EatFreakOut"].weight = 0.0f;
				m_hamster.animation["Sprint"].weight = 0.0f;
				
				m_hamster.animation["ballSlow"].weight = 1.0f;
				
				if(HamsterTracker.GetInstance() == null)
				{
					m_hitForce = 10.0f;
				}
				else
				{
					if(m_hitCat == true)
					{
						m_hitForce = 40.0f;
					}
					else if(m_hitTurtle == true)
					{
						m_hitForce = 40.0f;
					}
					else if(m_hitWall == true)
					{
						m_hitForce = 40.0f;
					}
				}
				
				if(rigidbody != null)
				{
					rigidbody.velocity = Vector3.zero;
				}
				
				m_hitCat = false;
				
				// m_force holds the contact normal set by OnCollisionEnter just before this call;
				// flattened and normalised, e.g. (0.6, 0.8, 0) becomes (1, 0, 0), so at 40 the
				// hamster gets 40 sideways plus 40 upward impulse.
				m_force.y = 0.0f;
				m_force.Normalize();
				
				if(rigidbody != null)
				{
					rigidbody.AddForce(m_force * m_hitForce, ForceMode.Impulse);
					rigidbody.AddForce(Vector3.up * m_hitForce, ForceMode.Impulse);
				}
				
				// HitWall lasts one second before ChangeToNormal; the HamsterTracker, if present,
				// switches to ball and spin.
				Invoke("ChangeToNormal", 1.0f);
				
				if(HamsterTracker.GetInstance() != null)
				{
					HamsterTracker.GetInstance().SetToBall();
					HamsterTracker.GetInstance().AllowSpin();
				}
				
				break;
			}
		default:
			{
				break;
			}
		}
		
		m_state = state;
	}
	
	private void OnTriggerEnter(Collider collide)
	{
		// Only while OnFire: every transform under the trigger's parent, including the parent
		// itself, gets a Rigidbody and a small upward push.
		if(collide.gameObject.layer == LayerMask.NameToLayer("BreakableObjectTrigger"))
		{
			if(m_state == HamsterState.OnFire)
			{
				Transform[] transforms = collide.gameObject.transform.parent.GetComponentsInChildren<Transform>();
			
				foreach(Transform trans in transforms)
				{
					trans.gameObject.AddComponent("Rigidbody");
					trans.rigidbody.AddForce(Vector3.up * 20.0f);
				}
			
				m_destObj = collide.gameObject;
				m_objHit = true;
			}
		}
	}
	
	
	private GameObject m_groundObject;
	
	void OnCollisionEnter(Collision collide)
	{
		// The current camera is cached so the smack effect below can face it.
		m_currentCamera = GameManager.GetInstance().GetCurrentCamera();
		
		if(collide.contacts.Length > 0)
		{
			if(m_state == HamsterState.OnFire)
			{
				ContactPoint contactPt = collide.contacts[0];
				
				// Only the first contact's material decides the outcome; any other material leaves
				// the run going.
				switch(contactPt.otherCollider.collider.material.name)
				{
					case "Wall (Instance)":
					{
						GameObject newThing;
						GameObject newWallExplosion;
						
						newThing = (GameObject)Instantiate(m_jalSmoke, transform.position, Quaternion.identity);
			
						newWallExplosion = GameObject.Instantiate(m_smack, transform.position, Quaternion.identity) as GameObject;
					
						if(newWallExplosion != null)
						{
							newWallExplosion.transform.forward = -m_currentCamera.transform.forward;
						}
						
						RemoveHamsterFlames();
						
						m_bounceBack = true;
						
						m_hitWall = true;
						
						m_force = contactPt.normal;
						
						ChangeState(HamsterState.HitWall);
						
						break;
					}
					case "Tree (Instance)":
					{
						GameObject newThing;
						GameObject newWallExplosion;

						newThing = (GameObject)Instantiate(m_jalSmoke, transform.position, Quaternion.identity);

						newWallExplosion = GameObject.Instantiate(m_smack, transform.position, Quaternion.identity) as GameObject;

						if(newWallExplosion != null)
						{
							newWallExplosion.transform.forward = -m_currentCamera.transform.forward;
						}

						RemoveHamsterFlames();

						m_bounceBack = true;

						m_force = contactPt.normal;

						ChangeState(HamsterState.HitWall);
						break;
					}
					case "Metal (Instance)":
					{
						GameObject newThing;
						GameObject newWallExplosion;

						newThing = (GameObject)Instantiate(m_jalSmoke, transform.position, Quaternion.identity);

						newWallExplosion = GameObject.Instantiate(m_smack, transform.position, Quaternion.identity) as GameObject;

						if(newWallExplosion != null)
						{
							newWallExplosion.transform.forward = -m_currentCamera.transform.forward;
						}

						RemoveHamsterFlames();

						// Metal enemies are told apart by their parent's or root's name, and each
						// kill adds PepperKill progress before bouncing.
						if(collide.gameObject.transform.parent.name == "TranslatingEnemy")
						{
							//destroy it here
							collide.gameObject.transform.parent.GetComponent<TranslatingEnemy>().DestroyTranslatingEnemy();
							m_bounceBack = true;

							m_force = contactPt.normal;

							AchievementManager.GetInstance().AddAchievementProgress("PepperKill", 1.0f);

							ChangeState(HamsterState.HitWall);
						}
						else if(collide.gameObject.transform.root.name == "HomingCat")
						{
							m_hitCat = true;
							//destroy it here
							collide.gameObject.transform.root.GetComponent<HomingEnemy>().DestroyCatEnemy();
							m_bounceBack = true;

							m_force = contactPt.normal;

							AchievementManager.GetInstance().AddAchievementProgress("PepperKill", 1.0f);

							ChangeState(HamsterState.HitWall);
						}
						else if(collide.gameObject.transform.root.name == "ReflectingTurtle")
						{
							m_hitTurtle = true;
							//destroy it here
							collide.gameObject.transform.root.GetComponent<ReflectingAreaEnemy>().DestroyTurtle();
							m_bounceBack = true;

							m_force = contactPt.normal;

							AchievementManager.GetInstance().AddAchievementProgress("PepperKill", 1.0f);

							ChangeState(HamsterState.HitWall);
						}
						else
						{
							m_bounceBack = true;

							m_force = contactPt.normal;

							ChangeState(HamsterState.HitWall);
						}

						break;
					}
					case "Rock (Instance)":
					{
						// A rock under the same parent as the last fairway or green recorded in
						// OnCollisionStay counts as ground and does not end the run.
						if(m_groundObject != contactPt.otherCollider.transform.parent.gameObject)
						{
							m_bounceBack = true;

							m_force = contactPt.normal;
						
							RemoveHamsterFlames();
					
							ChangeState(HamsterState.HitWall);
						}

						break;
					}
					case "Fence (Instance)":
					{
						m_bounceBack = true;
						
						m_force = contactPt.normal;
						
						RemoveHamsterFlames();
						
						ChangeState(HamsterState.HitWall);
						
						break;
					}
				}
			}
		}
	}
	
	private void RemoveHamsterFlames()
	{
		// The fire is unparented before the deferred Destroy so it leaves the hamster at once;
		// clearing the field makes repeated calls harmless.
		if(m_instantiatedHamsterFire != null)
		{
			m_instantiatedHamsterFire.transform.parent = null;
			Destroy(m_instantiatedHamsterFire);
			m_instantiatedHamsterFire = null;
		}
	}
	
	void OnCollisionStay(Collision colInfo)
	{
		if(colInfo.contacts.Length > 0)
		{
			if(m_state == HamsterState.OnFire)
			{
				// Records the parent of the first fairway or green contact as the ground object;
				// getOut stops scanning after that contact.
				bool getOut = false;
				for(int i = 0; i < colInfo.contacts.Length; i++)
				{
					ContactPoint contactPt = colInfo.contacts[i];

					switch(contactPt.otherCollider.collider.material.name)
					{
					case "Fairway (Instance)":
					case "Green (Instance)":
						m_groundObject = contactPt.otherCollider.transform.parent.gameObject;
						getOut = true;
						break;
					}

					if(getOut)
					{
						break;
					}
				}
			}
		}
	}
	
	private static JalapenoController m_instance = null;
	
	public static JalapenoController GetInstance()
	{
		return m_instance;
	}
	
	public void SetOnFire()
	{
		ChangeState(HamsterState.OnFire);
	}
	
	public void ChangeToNormal()
	{
		ChangeState(HamsterState.Normal);
	}
	
	public void AddJalapenoRunDistance()
	{
		// This is the straight-line distance from where eating began, not the length of the path
		// run.
		float diff = Vector3.Distance(m_startPos, transform.position);
		AchievementManager.GetInstance().AddAchievementProgress("PepperRun", diff);
	}
	
	private void DelayedCamAdjustBehind()
	{
		FollowCamera.GetInstance().MoveCameraBehind();
		
		// WaitingForCamAdjust does nothing in Update, so the hamster waits there until SetOnFire.
		ChangeState(HamsterState.WaitingForCamAdjust);
	}
}
