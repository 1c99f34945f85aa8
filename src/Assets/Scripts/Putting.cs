/*
 * Runs a putting character as a state machine: idle, drag to aim, launch, roll, settle onto the
 * ground facing the hole, fall asleep, and a final victory pose. LateUpdate does each state's
 * per-frame work. ChangeState does one-time entry work for a new state and resets the shared state
 * timer. AimHamster and StretchHamster turn the mouse ray's hit on the putting plane into a
 * facing, a tail blend and an arrow length. FixedUpdate samples the ocean surface to trigger a
 * water death, and the collision callbacks record the ground normal that decides when a roll has
 * stopped.
 */
using UnityEngine;

public class Putting : MonoBehaviour
{
	/// <summary>
	/// Victory is terminal, because ChangeState ignores every request once the state is Victory.
	/// </summary>
	enum HamsterState
	{
		Moving,
		NotMoving,
		Aiming,
		Uncurling,
		FallingAsleep,
		Sleeping,
		Victory
	};

	/// <summary>
	/// Horizontal distance from the body to the mouse's hit on the putting plane. NotMoving,
	/// Sleeping and Aiming write it, and it sizes the shot on release. Several state entries zero
	/// it so an old drag does not carry over.
	/// </summary>
	public float m_distFromHamster;
	private Vector3 m_mousePos = Vector3.zero;
	private Vector3 m_objectPos = Vector3.zero;
	private float m_angle;
	/// <summary>
	/// Per-second damping applied while rolling. At 60 fps and 0.6, velocity is multiplied by 1 -
	/// 0.01 = 0.99 each frame.
	/// </summary>
	public float m_magicSlowDownNumber = .6f;
	public Transform m_target;
	public GameObject m_arrowObject;
	/// <summary>
	/// Extra arrow z scale added at full stretch, on top of the arrow's original z.
	/// </summary>
	public float m_zDiff = 0.003f;
	private Vector3 m_currentPos;
	private Vector3 m_lastPos;

	private float m_objCursLastDist;

	public float m_rotRateY = .2f;
	public float m_rotRateX = .4f;

	private float m_hamsterSpeed;
	/// <summary>
	/// Launch speed is lerped between these two values.
	/// </summary>
	private float m_minForce = 0.5f;
	private float m_maxForce = 35f;
	
	private Vector3 m_originalArrowSize;
	private float m_minArrowZ;
	private float m_maxArrowZ;
	private float m_dist;
	
	private AnimationState m_tailShort;
	private AnimationState m_tailLong;
	private AnimationState m_ball;
	
	private AudioClipPlayer m_audioClipPlayer;

	public GameObject m_Hole;
	/// <summary>
	/// Set in Awake, so the most recently awoken instance is the one GetInstance returns.
	/// </summary>
	private static Putting m_instance;
	public GameObject m_sphereCollider;
	public static bool m_jalapenoEnabled = false; 

	/// <summary>
	/// Velocity sampled every rolling frame, before damping is applied.
	/// </summary>
	private Vector3 m_lastVelocity;
	/// <summary>
	/// Velocity given at the moment of launch.
	/// </summary>
	private Vector3 m_lastShotVelocity;
	private float m_ballSlowAnimWeight = 0;
	private float m_ballFastAnimWeight = 0;
	
	public GameObject[] m_jalapenoObjects;
	public GameObject m_waterSplashPrefab;
	public GameObject m_sharkPrefab;
	public GameObject m_waterGhostPrefab;
	public GameObject m_waterGhostHintPrefab;
	private bool m_waterDeathActivated = false;

	public GameObject m_tailSnapEffect;
	public Transform m_tailSnapLocation;
	
	private int m_puttCount = 0;
	private	Vector3 m_startPuttPos;
	/// <summary>
	/// The visual range gates where a press may start aiming and drives the tail and arrow blend.
	/// The putting-speed range maps the release distance to force.
	/// </summary>
	private float m_minRayDist_Visual = 1.25f;
	private float m_maxRayDist_Visual = 2.75f;
	private float m_minRayDist_PuttingSpeed = 1.5f;
	private float m_maxRayDist_PuttingSpeed = 3.0f;
	/// <summary>
	/// Raised by this amount at launch, before gravity and the solid collider are switched on.
	/// </summary>
	private float m_hamsterHeight = 0.75f;
	public static bool m_isPutting = false;
	
	private HamsterState m_state = HamsterState.NotMoving;
	private float m_stateTime = 0;
	private bool m_puttingEnabled = true;
	private bool m_inPuttingZone = true;
	private bool m_forceLookToHole = true;
	
	private Vector3 m_desiredFwd = Vector3.zero;
	private Vector3 m_originalFwd = Vector3.zero;
	
	private Vector3 m_desiredPos = Vector3.zero;
	private Vector3 m_originalPos = Vector3.zero;

	//Tweaking
	private float m_magicAnimBallScaleWeightNumber = 5;
	
	private Vector3 m_contactNormal = Vector3.zero;
	private ModifyVerts m_oceanVerts;

	private ParticleSystem m_sleepyZEffect;
	private Transform m_sleepyTransform;
	/// <summary>
	/// Parking spot for the skin's attach point before it is detached or destroyed.
	/// </summary>
	private Vector3 m_offWorldPos = new Vector3(2000,0,0);

	public static Putting GetInstance()
	{
		return m_instance;
	}

	/// <summary>
	/// m_desiredFwd is only computed on Uncurling entry, and only when the downward ray hits.
	/// Otherwise this returns the previous value.
	/// </summary>
	public Vector3 GetToHole ()
	{
		return m_desiredFwd;
	}
	
	public int GetPuttCount()
	{
		return m_puttCount;
	}
	
	/// <summary>
	/// Called through Invoke two seconds after a water death in the non-violent branch of
	/// CheckWater. Records the last position and reports the failure before destroying this object.
	/// </summary>
	public void DeadHamster()
	{
		GameManager.m_lastHamsterPos = transform.position;
		HamsterLife.GetInstance().SetFailed(true);
		GameManager.GetInstance().PuttFailure();
		DestroyHamster();	
	}
	
	/// <summary>
	/// The Zs effect is destroyed on its own because waking from sleep unparents it, so it would
	/// outlive this object. With a skin, the attach point is unparented and moved away first so
	/// Destroy does not take it along with this object's children.
	/// </summary>
	public void DestroyHamster()
	{
		if(gameObject != null)
		{
			Object.Destroy(m_sleepyZEffect.gameObject);
			AttachObject.GetInstance().DetachObjects();
			AchievementManager.GetInstance().AddAchievementProgress("DeathTotal", 1);
			if(GameManager.m_hasHamsterSkinEquipped)
			{
				m_target.gameObject.transform.parent = null;
				m_target.transform.position = m_offWorldPos;
			}
			Object.Destroy(gameObject);
		}
	}
	
	public void SetPuttingEnabled(bool val)
	{
		m_puttingEnabled = val;
	}
	
	public bool IsNotMoving()
	{
		return m_state == HamsterState.NotMoving;
	}

	public bool IsAiming()
	{
		return m_state == HamsterState.Aiming;
	}

	/// <summary>
	/// When m_forceLookToHole is set, yaws to face the hole. It is set when a roll ends and cleared
	/// when an aim is cancelled, so a cancelled aim keeps the player's chosen facing. Then it
	/// returns to idle with gravity off, a trigger collider and ground clamping on.
	/// </summary>
	public void AlignToHole ()
	{
		if(m_forceLookToHole)
		{
			m_jalapenoEnabled = false;
			if(m_Hole == null)
			{
				m_Hole = HoleController.GetInstance().GetHoleObject();
			}
			
			Vector3 holePos = m_Hole.transform.position;
			// Using the same height removes any pitch, so LookAt only turns around the vertical
			// axis.
			holePos.y = transform.position.y; 
			transform.LookAt(holePos);
		}

		m_target.animation.CrossFade("idle", 0.75f, PlayMode.StopAll);

		rigidbody.useGravity = false;
		m_sphereCollider.collider.isTrigger = true;
		GroundClamp clamp = GetComponent<GroundClamp>();
		if(clamp != null)
		{
			clamp.m_enabled = true;
		}
	}
	
	public Vector3 GetLastVelocity()
	{
		return m_lastVelocity;
	}

	/// <summary>
	/// Awake sets the instance before other scripts' Start. If no "sea" object exists, m_oceanVerts
	/// stays null and FixedUpdate never checks for water.
	/// </summary>
	private void Awake()
	{
		m_instance = this;

		if(m_oceanVerts == null)
		{
			GameObject go = GameObject.Find("sea");
			if(go != null)
			{
				m_oceanVerts = go.GetComponent<ModifyVerts>();
			}
		}
	}

	void Start()
	{
		// With a skin equipped, the default target is parked, detached and destroyed. The skin's
		// attach point then becomes the target, zeroed under this object, and the skin supplies
		// the jalapeno objects and tail snap spot.
		if(GameManager.m_hasHamsterSkinEquipped)
		{
			m_target.position = m_offWorldPos;
			m_target.transform.parent = null;
			Destroy(m_target.gameObject);
			HamsterModelObjects modelObjects = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>();
			m_target = modelObjects.trailAttachPoint.transform;
			m_target.transform.parent = gameObject.transform;
			m_target.localPosition = Vector3.zero;
			m_target.localRotation = Quaternion.Euler(Vector3.zero);

			m_jalapenoObjects = modelObjects.jalapenoObjects;
			m_tailSnapLocation = modelObjects.tailSnapLocation;
		}

		// Requires a "SleepyZs" object. Its parent is kept as the anchor the effect reattaches to
		// when sleeping begins.
		m_sleepyZEffect = GameObject.Find("SleepyZs").GetComponent<ParticleSystem>();
		m_sleepyZEffect.Stop();
		m_sleepyTransform = m_sleepyZEffect.transform.parent;
		m_hamsterSpeed = m_minForce;
		m_state = HamsterState.NotMoving;
		m_Hole = HoleController.GetInstance().GetHoleObject();
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_originalArrowSize = m_arrowObject.transform.localScale;
		
		// The arrow's z scale ranges from its original value up to that value plus m_zDiff.
		m_minArrowZ = m_originalArrowSize.z;
		m_maxArrowZ = m_originalArrowSize.z + m_zDiff;
	
		m_arrowObject.SetActive(false);
		m_tailShort = m_target.animation["Tail_stretch_start"];
		m_tailLong = m_target.animation["Tail_stretch_end"];
		m_ball = m_target.animation["ballSlow"];
		// Tail and ball clips sit on their own high layers in Blend mode, so their weights mix.
		// The start weights show only the short tail.
		m_tailShort.layer = 10;
		m_tailLong.layer = 11;
		m_ball.layer = 12;
		m_tailShort.blendMode = AnimationBlendMode.Blend;
		m_tailLong.blendMode = AnimationBlendMode.Blend;
		m_ball.blendMode = AnimationBlendMode.Blend;		
		m_tailShort.wrapMode = WrapMode.Loop;
		m_tailLong.wrapMode = WrapMode.Loop;
		m_ball.wrapMode = WrapMode.Loop;		
		m_tailShort.weight = 1;
		m_tailLong.weight = 0;
		m_target.animation["ballSlow"].weight = 0;
		m_target.animation["ball"].weight = 0;
		m_target.animation.Play("idle", PlayMode.StopAll);
		
		if (AdMobManager.Instance != null) 
		{
			AdMobManager.Instance.ShowBannerAd();
		}
	}
	
	private void LateUpdate()
	{	
		// The timer advances even while kinematic, because it runs before the early return.
		m_stateTime += Time.deltaTime;
		
		if(rigidbody.isKinematic)
			return;
		
		// Ground clamping is switched off in every state except NotMoving and Uncurling.
		if(m_state != HamsterState.NotMoving && m_state != HamsterState.Uncurling)
		{
			GetComponent<GroundClamp>().enabled = false;
		}
		
		switch(m_state)
		{
		case HamsterState.Moving:
			m_target.animation["Tail_stretch_start"].weight = 0;
			m_target.animation["Tail_stretch_end"].weight = 0;
			m_target.animation["idle"].weight = 0;

			m_lastVelocity = rigidbody.velocity;
			DisablePuttingObjects();
			m_puttingEnabled = false;

			// While a jalapeno is active there is no damping, and the stop test below never
			// passes.
			if(!JalapenoController.GetInstance().JalapenoEnabled()) 
				rigidbody.velocity *= (1f - m_magicSlowDownNumber * Time.deltaTime);

			// The roll ends on Jump, or when speed is under 0.3 and the last recorded contact
			// normal is within about 18 degrees of straight up (dot > 0.95). Only the materials
			// listed in OnCollisionStay update that normal.
			if((Input.GetButton("Jump") || (rigidbody.velocity.magnitude < 0.3f && Vector3.Dot(m_contactNormal, -Physics.gravity.normalized) > 0.95f))
				&& !JalapenoController.GetInstance().JalapenoEnabled())
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				
				m_forceLookToHole = true;
				
				// Uncurling is entered before the putt is reported, so its entry work has already
				// zeroed the drag distance and computed the landing pose. The distance rolled is
				// measured from the launch position.
				ChangeState(HamsterState.Uncurling);
				
				float distanceTraveled = Vector3.Distance(m_startPuttPos, transform.position);
				AchievementManager.GetInstance().AddAchievementProgress("RollDistance", distanceTraveled);
				
				GameManager.GetInstance().UpdateShotPos(transform);
				
				GameManager.GetInstance().SuccessfulPutt(m_inPuttingZone);
			}
			else
			{
				// Speed 0 gives the full slow clip and speed 5 or more the full fast one. Speed 2
				// gives fast 0.4 and slow 0.6.
				m_ballFastAnimWeight = Mathf.Clamp01(rigidbody.velocity.magnitude/ m_magicAnimBallScaleWeightNumber);
				m_ballSlowAnimWeight = 1 - m_ballFastAnimWeight;
				m_target.animation["ballSlow"].weight = m_ballSlowAnimWeight;
				m_target.animation["ball"].weight = m_ballFastAnimWeight;
			}
			break;
		case HamsterState.Uncurling:
			
			// Once the hole is hit, the settle motion is frozen.
			if(HoleController.m_hitHole)
			{
				return;
			}
			
			{
				// Dividing by 0.75 makes the move and turn take 0.75 s. The state switches on the
				// first frame t exceeds 1.
				float t = m_stateTime / 0.75f;
				transform.position = Vector3.Lerp(m_originalPos, m_desiredPos, t);
				transform.forward = Vector3.Slerp(m_originalFwd, m_desiredFwd, t);
				
				if(t > 1.0f)
				{
					ChangeState(HamsterState.NotMoving);
				}
			}
		break;
		
		case HamsterState.FallingAsleep:
			// Yawn is set to play once on entry, so sleep starts when it stops playing.
			if(!m_target.animation.IsPlaying("Yawn"))
			{
				ChangeState(HamsterState.Sleeping);
			}
			break;
		case HamsterState.Sleeping:
		{
			// Input is ignored while a GUI input is active. A press wakes the body only if it
			// lands behind it (dot < -0.7, about 134 degrees or more from forward) and between
			// 1.25 and 2.75 units away horizontally.
			if(MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.ActiveInput == null)
			{
				if(Input.GetMouseButton(0) && m_puttingEnabled)
				{
					Ray ray = AimCamera.GetInstance().camera.ScreenPointToRay (Input.mousePosition);
					RaycastHit hit = new RaycastHit();
					
					bool hitPlane = Physics.Raycast(ray, out hit, 200,
													1 << LayerMask.NameToLayer("PuttingPlane"));
					
					if(hitPlane)
					{
						
						Vector3 hamToRay = hit.point - transform.position;
						hamToRay.y = 0;
						m_distFromHamster = hamToRay.magnitude;
						
						hamToRay.Normalize();
						
						float dot = Vector3.Dot(hamToRay, transform.forward);
						
						if(dot < -0.7f && 
							m_distFromHamster > m_minRayDist_Visual && m_distFromHamster < m_maxRayDist_Visual)
						{
							m_isPutting = true;

							m_audioClipPlayer.PlaySound("WakeUp_Once");
							m_audioClipPlayer.StopSound("Sleep_Loop");
							m_sleepyZEffect.Stop();
							// Unparented so the stopped effect stays where it is instead of
							// following the body.
							m_sleepyZEffect.transform.parent = null;

							ChangeState(HamsterState.Aiming);
							
						}
					}
				}
				
				// A hit beyond the visual range asks for the free-look camera, and putting is
				// disabled only if that switch succeeds. Zeroing the distance makes this fire once
				// per far hit.
				if(m_distFromHamster > m_maxRayDist_Visual)
				{
					if(GameManager.GetInstance().SwitchToFreeLookCamera(false))
					{
						m_puttingEnabled = false;
					}
					m_distFromHamster = 0;
				}
			}

			break;
		}
		case HamsterState.NotMoving:
			DisablePuttingObjects();
			
			if(HoleController.m_hitHole)
			{
				return;
			}
			
			// After 10 s idle the body starts falling asleep. ChangeState resets m_stateTime.
			if(m_stateTime > 10)
			{
				ChangeState(HamsterState.FallingAsleep);
			}

			if(!rigidbody.isKinematic)
			{
				// Holds the body still while idle.
				rigidbody.velocity = Vector3.zero;
			}

			{
				if(MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.ActiveInput == null)
				{
					if(Input.GetMouseButton(0) && m_puttingEnabled)
					{
						Ray ray = AimCamera.GetInstance().camera.ScreenPointToRay (Input.mousePosition);
						RaycastHit hit = new RaycastHit();
						
						bool hitPlane = Physics.Raycast(ray, out hit, 200,
														1 << LayerMask.NameToLayer("PuttingPlane"));
						
						if(hitPlane)
						{
							
							Vector3 hamToRay = hit.point - transform.position;
							hamToRay.y = 0;
							m_distFromHamster = hamToRay.magnitude;
							
							hamToRay.Normalize();
							
							float dot = Vector3.Dot(hamToRay, transform.forward);
							
							if(dot < -0.7f && 
								m_distFromHamster > m_minRayDist_Visual && m_distFromHamster < m_maxRayDist_Visual)
							{
								m_isPutting = true;
								ChangeState(HamsterState.Aiming);
							}
						}
					}
					
					if(m_distFromHamster > m_maxRayDist_Visual)
					{
						if(GameManager.GetInstance().SwitchToFreeLookCamera(false))
						{
							m_puttingEnabled = false;
						}
						m_distFromHamster = 0;
					}
				}
			}

			break;
			
		case HamsterState.Aiming:
			AimHamster();
			AimCamera.GetInstance().SetDesiredFwd(transform.forward);
			
			if(Input.GetMouseButtonUp(0))
			{
				m_audioClipPlayer.StopSound("StretchTail_Loop");

				// Releasing closer than 1.5 cancels the shot. Because aiming can start from 1.25,
				// a release between 1.25 and 1.5 counts as a cancel, not a weak putt.
				float forceScale = m_distFromHamster - m_minRayDist_PuttingSpeed;
				if(forceScale < 0)
				{
					FlagpoleBehavior.GetInstance().BackToOriginalState();
					
					m_distFromHamster = 0;
					m_forceLookToHole = false;
					m_isPutting = false;
					//to block hud from popping up while stopping aiming
					AimCamera.GetInstance().DoneAiming();
					ChangeState(HamsterState.NotMoving);
					
				}
				else
				{
					m_puttCount++;

					// A release at 2.25 gives forceScale 0.75 and t = 0.75 / 1.5 = 0.5, so speed =
					// lerp(0.5, 35, 0.5) = 17.75. Anything past 3.0 is capped at 35.
					float t = Mathf.Min(1, forceScale / (m_maxRayDist_PuttingSpeed - m_minRayDist_PuttingSpeed));
					m_hamsterSpeed = Mathf.Lerp(m_minForce, m_maxForce, t);

					m_startPuttPos = transform.position;

					GameObject tailSnapPrefab = Instantiate(m_tailSnapEffect, m_tailSnapLocation.transform.position, Quaternion.identity) as GameObject;
					// The snap effect is removed after one second.
					Destroy(tailSnapPrefab, 1);

					m_audioClipPlayer.PlaySound("ReleaseTail_Once");

					// Launches straight along the facing, which AimHamster pointed away from the
					// pointer.
					rigidbody.velocity = m_lastShotVelocity = transform.forward * m_hamsterSpeed;
					
					Debug.Log("Launch!!!: " + m_hamsterSpeed);

					StatManager.GetInstance().IncrementPuttingStat();

					m_isPutting = false;
					ChangeState(HamsterState.Moving);
					HoleController.GetInstance().GetComponent<HoleExcitement>().TrackPutt();	
					// Runs after entering Moving and restores the arrow size, tail weights and
					// minimum speed for the next aim.
					Reset();
				}
			}
			break;
		case HamsterState.Victory:
			break;
		}
	}

	private void FixedUpdate()
	{
		if(m_oceanVerts != null)
		{
			CheckWater();
		}
	}

	/// <summary>
	/// Every change resets m_stateTime and runs entry work for the new state. Nothing changes after
	/// Victory.
	/// </summary>
	private void ChangeState(HamsterState state)
	{
		if(m_state == HamsterState.Victory)
		{
			return;
		}
		m_state = state;
		m_stateTime = 0;
		
		switch(m_state)
		{
		case HamsterState.Moving:
			if (AdMobManager.Instance != null) 
			{
				AdMobManager.Instance.ShowBannerAd();
			}
			
			// Lifted before the solid collider and gravity are enabled.
			transform.position = new Vector3(transform.position.x, transform.position.y + m_hamsterHeight, transform.position.z);
			m_sphereCollider.collider.isTrigger = false;
			rigidbody.useGravity = true;
			
			m_target.animation["ballSlow"].weight = 1.0f;
			m_target.animation["ball"].weight = 1.0f;
			m_target.animation.Blend("ballSlow",1.0f,0.1f);
			m_target.animation.Blend("ball",1.0f,0.1f);
			
			m_target.animation["Tail_stretch_start"].weight = 0;
			m_target.animation["Tail_stretch_end"].weight = 0;
			m_target.animation["idle"].weight = 0;
			
			GameManager.GetInstance().EnableFollowCam(gameObject, false);

			if (GameManager.GetInstance().GetNumJalapenos() > 0)
			{
				HUD.GetInstance().JalapenoButtonEnabled(true);
			}
			break;
			
		case HamsterState.Uncurling:
			
			// If the hole was hit, the state is recorded but no landing pose is computed.
			if(HoleController.m_hitHole)
			{
				return;
			}
			
			if(!GameManager.GetInstance().GameEnded())
			{
				m_target.animation.CrossFade("idle", 0.75f, PlayMode.StopAll);
			}

			m_sphereCollider.collider.isTrigger = true;
			m_audioClipPlayer.PlaySound("Uncurl_Once");
			rigidbody.useGravity = false;
			m_distFromHamster = 0;
			
			HUD.GetInstance().JalapenoButtonEnabled(false);
			HUD.GetInstance().GlueButtonEnabled(false);
			
			{
				// Casts from one unit against gravity straight back through the body's position,
				// against the layer-8 mask.
				Vector3 raySource = transform.position;
				raySource += -Physics.gravity.normalized;
				Ray ray = new Ray(raySource, transform.position - raySource);
				
				RaycastHit hit = new RaycastHit();
				
				int layerMask = 1 << 8;
				
				bool didHit = Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask);
				if(didHit)
				{
					if(m_Hole == null)
					{
						m_Hole = HoleController.GetInstance().GetHoleObject();
					}
					
					Vector3 dest = m_Hole.transform.position;
					dest.y = transform.position.y;
					Vector3 toHole = dest - transform.position;
					
					// The settle faces the hole with the ground normal as up. It starts from
					// -hit.normal, facing into the ground, and slerps to the hole direction while
					// moving to the hit point.
					Quaternion q = Quaternion.LookRotation(toHole, hit.normal);
					
					m_desiredFwd = q * Vector3.forward;
					m_originalFwd = -hit.normal;
					m_desiredPos = hit.point;
					m_originalPos = transform.position;
				}				
			}
			break;
		case HamsterState.FallingAsleep:
			m_audioClipPlayer.PlaySound("Yawn_Once");
			m_target.animation.CrossFade("Yawn", 0.15f, PlayMode.StopAll);
			// Playing once lets FallingAsleep detect the end of the yawn.
			m_target.animation["Yawn"].wrapMode = WrapMode.Once;
			break;
		case HamsterState.Sleeping:
			// The effect is moved onto the anchor and reparented so it follows the body while
			// asleep.
			m_sleepyZEffect.Play();
			m_sleepyZEffect.transform.position = m_sleepyTransform.position;
			m_sleepyZEffect.transform.rotation = m_sleepyTransform.rotation;
			m_sleepyZEffect.transform.parent = m_sleepyTransform;
			
			m_audioClipPlayer.PlaySound("Sleep_Loop");
			m_target.animation.CrossFade("Sleeping", 0.15f, PlayMode.StopAll);
			break;
		
		case HamsterState.NotMoving:
			m_target.animation.CrossFade("idle", 0.35f, PlayMode.StopAll);

			m_target.animation["Tail_stretch_start"].weight = 0;
			m_target.animation["Tail_stretch_end"].weight = 0;
			m_distFromHamster = 0;
			
			break;
		case HamsterState.Aiming:
			if (AdMobManager.Instance != null) 
			{
				AdMobManager.Instance.HideBannerAd();
			}
			
			if(GameManager.GetInstance().IsInTutorial())
			{
				GameManager.GetInstance().AdvanceTutorial();
			}
			
			m_audioClipPlayer.PlaySound("GrabTail_Once");
			m_audioClipPlayer.PlaySound("StretchTail_Loop");
			
			FlagpoleBehavior.GetInstance().SetToHide();
			
			// Keeps the collider a trigger while aiming. All ball and sleep weights are zeroed so
			// only the tail stretch shows.
			m_sphereCollider.collider.isTrigger = true;
			m_target.animation.Blend("Tail_stretch_start",1.0f,0.5f);
			m_target.animation.Blend("Tail_stretch_end",0.0f,0.5f);
			
			m_target.animation["Tail_stretch_start"].weight = 1.0f;
			m_target.animation["Tail_stretch_end"].weight = 0.0f;
			m_target.animation["ballSlow"].weight = 0.0f;
			m_target.animation["ball"].weight = 0.0f;
			m_target.animation["Sleeping"].weight = 0.0f;
			AimCamera.GetInstance().StartAiming();
			break;
		
		case HamsterState.Victory:
			//Don't need to do anything for now, but keep this here to make sure we handle everything
			break;
		}
	}	
	/// <summary>
	/// Runs every aiming frame. The distance is zeroed first, so a frame that misses the plane
	/// reads as 0 and a release then cancels. The body faces away from the pointer: drag back to
	/// shoot forward.
	/// </summary>
	private void AimHamster()
	{
		EnablePuttingObjects();
		Ray ray = AimCamera.GetInstance().camera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		
		bool hitPlane = Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("PuttingPlane"));

		m_distFromHamster = 0;
		if(hitPlane)
		{
			Vector3 hamToRay = hit.point - transform.position;
			hamToRay.y = 0;
			m_distFromHamster = hamToRay.magnitude;
			
			Vector3 oldForward = transform.forward;
			
			oldForward.y = 0;
			
			hamToRay.Normalize();
			transform.forward = -hamToRay;
			
			StretchHamster();
			m_target.animation["idle"].weight = 0;
			
		}
	}
						
	private void EnablePuttingObjects()
	{	
		m_arrowObject.gameObject.SetActive(true);
	}
	
	private void DisablePuttingObjects()
	{
		m_arrowObject.gameObject.SetActive(false);
	}

	private void StretchHamster ()
	{
		// The visual range maps to 0–1. A distance of 2.0 gives (2.0 - 1.25) / 1.5 = 0.5: tails
		// half blended and the arrow z halfway.
		float alpha = Mathf.Clamp01((m_distFromHamster - m_minRayDist_Visual) / (m_maxRayDist_Visual - m_minRayDist_Visual));
		m_tailLong.weight = alpha;
		m_tailShort.weight = 1 - m_tailLong.weight;
		
		m_arrowObject.transform.localScale = new Vector3(m_originalArrowSize.x, m_originalArrowSize.y, 
														Mathf.Lerp(m_minArrowZ, m_maxArrowZ, alpha));
	}
	
	/// <summary>
	/// Only the first contact is checked when parenting onto a moving platform.
	/// </summary>
	private void OnCollisionEnter(Collision col)
	{
		if(col.contacts.Length > 0)
		{
			ContactPoint contact = col.contacts[0];
			
			if(contact.otherCollider.tag == "MovingPlatform")
			{
				transform.parent = contact.otherCollider.transform;	
			}
		}
	}

	/// <summary>
	/// The last matching contact wins. The names carry the " (Instance)" suffix Unity gives
	/// per-collider material copies.
	/// </summary>
	private void OnCollisionStay(Collision colInfo)
	{
		if(colInfo.contacts.Length > 0)
		{
			for(int i = 0; i < colInfo.contacts.Length; ++i)
			{
				ContactPoint contact = colInfo.contacts[i];
				
				string matName = contact.otherCollider.collider.material.name;
				switch(matName)
				{
				case "Wood (Instance)":
				case "Fairway (Instance)":
				case "Whale (Instance)":
				case "Green (Instance)":
					m_contactNormal = contact.normal;
					break;
				}
				
			}
		}
	}

	/// <summary>
	/// Runs once per death because of m_waterDeathActivated. The body is under water when the
	/// sampled wave height at its x,z is above its y.
	/// </summary>
	private void CheckWater()
	{
		if(m_waterDeathActivated)
		{
			return;
		}
			
		if(m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z) > transform.position.y)
		{
			GameManager.GetInstance().TimerEnabled(false);
			m_waterDeathActivated = true;
			m_isPutting = false;
			GameObject splash = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject;
			Destroy(splash, 3);

			Vector3 camPos = FollowCamera.GetInstance().transform.position;

			if(GameManager.GetInstance().IsViolenceEnabled())
			{
				// The shark faces along the camera's right, starts 1.5 below the body, and
				// supplies the camera position used at the end.
				Quaternion sharkRotation = Quaternion.LookRotation(FollowCamera.GetInstance().transform.right);
				Vector3 sharkPos = transform.position + Vector3.down * 1.5f;
				GameObject sharkInstance = Instantiate(m_sharkPrefab, sharkPos, sharkRotation) as GameObject;

				HamsterSharkDeath sharkDeath = sharkInstance.GetComponent<HamsterSharkDeath>();
				camPos = sharkDeath.GetCameraPosition();
				AchievementManager.GetInstance().AddAchievementProgress("DeathByShark", 1);
			}
			else
			{
				Vector3 pos = transform.position;
				// Ghosts appear at the sea object's height plus its amplitude.
				pos.y = m_oceanVerts.transform.position.y + m_oceanVerts.m_amplitude;
				// With the purchase flag the plain ghost always shows and the counter is
				// untouched. Otherwise the hint ghost shows on a 1-in-5 roll or when the counter
				// is over 5, and resets the counter. Any other time the counter goes up.
				if(PlayerPrefsX.GetBool("GorePurchased", false))
				{
					Instantiate(m_waterGhostPrefab, pos, Quaternion.identity);
				}
				else if(Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
				{
					PlayerPrefs.SetInt("TimesShownNormalGhost", 0);
					Instantiate(m_waterGhostHintPrefab, pos, Quaternion.identity);
				}
				else
				{
					int timesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0);
					PlayerPrefs.SetInt("TimesShownNormalGhost", timesShown + 1);						
					Instantiate(m_waterGhostPrefab, pos, Quaternion.identity);
				}
				// Only this branch schedules DeadHamster.
				Invoke("DeadHamster", 2);
			}
			
			if(JalapenoController.GetInstance() != null && JalapenoController.GetInstance().JalapenoEnabled())
			{
				JalapenoController.GetInstance().AddJalapenoRunDistance();
			}
			
			// The camera moves to camPos, which is the current follow-camera position unless the
			// shark branch replaced it.
			FollowCamera.GetInstance().SetToSharkDeath(camPos, null, false);
		}
	}

	/// <summary>
	/// Unparents only if still attached to that same platform.
	/// </summary>
	private void OnCollisionExit(Collision colInfo)
	{
		if(colInfo.collider.tag == "MovingPlatform" && transform.parent == colInfo.collider.transform)
		{
			transform.parent = null;
		}
		if(colInfo.contacts.Length > 0)
		{
			HUD.GetInstance().JalapenoButtonEnabled(false);
		}
	}

	/// <summary>
	/// OnTriggerStay sets this true on every physics step inside the zone and exit clears it.
	/// SuccessfulPutt reads it when a roll ends.
	/// </summary>
	private void OnTriggerExit(Collider col)
	{
		if(col.name == "PuttingZone")
		{
			m_inPuttingZone = false;
		}
	}
	
	private void OnTriggerStay(Collider col)
	{
		if(col.name == "PuttingZone")
		{
			m_inPuttingZone = true;
		}
	}
	/// <summary>
	/// Restores aiming visuals and speed to their start values after a launch.
	/// </summary>
	private void Reset()
	{
		m_hamsterSpeed = m_minForce;
		m_arrowObject.transform.localScale = m_originalArrowSize;
		m_tailShort.weight = 1;
		m_tailLong.weight = 0;
	}

	/// <summary>
	/// Ends on a pose chosen by score divided by par, with par parsed from a string. Score 3 on par
	/// 4 gives 0.75 and plays Victory. Equal plays Par, and over par plays Boggie unless over
	/// triple bogey, when nothing plays. ChangeState then locks the state.
	/// </summary>
	public void PlayVictory()
	{
		m_target.animation.Stop();
		transform.rotation = Quaternion.Euler(Vector3.zero);

		foreach(GameObject obj in m_jalapenoObjects)
		{
			obj.SetActive(false);
		}
		
		//we need to do this for the blend to behave properly
		m_target.animation["Tail_stretch_start"].weight = 0; 
		m_target.animation["Tail_stretch_end"].weight = 0;
		m_target.animation["ballSlow"].weight = 0;
		m_target.animation["ball"].weight = 0;
		m_target.animation["idle"].weight = 0;
	
		var ratio = GameManager.GetInstance().GetCurrentScore() / float.Parse(StatManager.GetInstance().GetHoleParExpected(Application.loadedLevelName));
		if (ratio < 1)
			m_target.animation.Play ("Victory");
		else if (ratio == 1.0f)
			m_target.animation.Play ("Par");
		else if (!GameManager.GetInstance().IsOverTripleBogey())
			m_target.animation.Play ("Boggie");

		ChangeState(HamsterState.Victory);
		// Switches to the follow camera only if another camera is current, then moves it to its
		// end spot.
		if(GameManager.GetInstance().GetCurrentCamera() != FollowCamera.GetInstance().camera)
		{
			GameManager.GetInstance().EnableFollowCam(gameObject, false);
		}
		
		FollowCamera.GetInstance().MoveCamToEndPos();
	}

	public Vector3 GetStartingPuttPosition()
	{
		return m_startPuttPos;
	}

	public Vector3 GetLastShotVelocity()
	{	
		return m_lastShotVelocity;
	}
}
