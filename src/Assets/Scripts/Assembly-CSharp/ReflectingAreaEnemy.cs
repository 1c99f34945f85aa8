/*
 * Drives a spinning, spiked shell enemy through a timed cycle: it travels and spins, slows down,
 * pulls its spikes in and exposes its head while turning toward the cannon, then arms and travels
 * again. ChangeState runs the one-time entry work for each state, and UpdateState runs the
 * per-frame work and decides when each state ends, using m_stateTime, which ChangeState resets.
 * While the spikes are out, a hamster contact at enough spin speed shreds it, and getting within
 * range of the cannon blows the cannon up. A head hit while exposed starts the same exploding path
 * with rewards. EXPLODING is final: the object waits for its breakable effect, then destroys
 * itself.
 */
using UnityEngine;

public class ReflectingAreaEnemy : MonoBehaviour
{
	public float m_minExposeTime = 6.0f;
	public float m_maxExposeTime = 7.0f;
	public float m_minTravelTime = 8.0f;
	public float m_maxTravelTime = 10.0f;
	public float m_rotRate = 15.0f;
	public float m_rotSmoothTime = 2.0f;
	public float m_moveRate = 25.0f;
	public float m_moveSmoothTime = 2.0f;
	public float m_slowSmoothTime = 2.0f;
	public float m_faceCannonSmoothTime = 1.0f;
	
	public float m_minHunkerTime = 4.0f;
	public float m_maxHunkerTime = 6.0f;
	
	/// <summary>
	/// The spin rate, in the same units as m_curRotRate, that a hamster contact must exceed to be
	/// shredded.
	/// </summary>
	public float m_rotRateToShred = 10.0f;
	/// <summary>
	/// World distance from the turtle to the cannon position below which CheckDistToCannon blows up
	/// the cannon.
	/// </summary>
	public float m_cannonInteractDistance = 12.5f;
	
	public GameObject m_turtle;
	public EnemyDeathReward m_rewardObj;
	public AnimateUV m_leftTread;
	public AnimateUV m_rightTread;
	public GameObject m_centerKickupEffectPrefab;
	public GameObject m_centerKickupTransform;
	public GameObject m_treadKickupEffectPrefab;
	public GameObject m_leftTreadKickupTransformRear;
	public GameObject m_rightTreadKickupTransformRear;
	public GameObject m_leftTreadKickupTransformFront;
	public GameObject m_rightTreadKickupTransformFront;
	public GameObject m_shredParticleSystem;
	public GameObject m_bloodMesh;
	public GameObject m_eventCamTransform;
	public GameObject m_explosionPrefab;
	public Transform m_explosionTransform;
	public GameObject m_explosionLookAtTransform;
	public GameObject m_headCollision;
	public GameObject[] m_windMeshes;
	public float m_maxWindAlpha = 0.5f;
	public float m_windFadeInTime = 4.0f;
	
	/// <summary>
	/// Indexed by position throughout: 0 idle, 1 arming (spikes out), 2 unarm (spikes in), 3 and 4
	/// spin, 5 hit reaction.
	/// </summary>
	private string[] m_animNames = new string[6]{"Idle","Arming","Unarm","SpinAttack", "SpinAttack", "GetHit"};
	
	/// <summary>
	/// Start and end headings for the turn toward the cannon during EXPOSED; both are set on entry
	/// to that state.
	/// </summary>
	private Vector3 m_originalFwd = Vector3.zero;
	private Vector3 m_desiredFwd = Vector3.zero;
	
	private enum TurtleState
	{
		EXPOSED,
		ENTERING_SHELL,
		LEAVING_SHELL,
		MOVING,
		SLOWING,
		EXPLODING
	};
	
	private TurtleState m_turtleState;
	
	private float m_stateTime;
	
	private Vector3 m_currentFwd;
	private float m_currentExpose;
	private float m_currentMove;
	
	private float m_curRotRate;
	private float m_curRotVel;
	private float m_curMoveRate;
	private float m_curMoveVel;
	
	private GameObject m_cannon;
	
	private GameObject m_currentLeftTreadKickupEffect;
	private GameObject m_currentRightTreadKickupEffect;
	private GameObject m_currentCenterKickupEffect;
	
	private AudioClipPlayer m_audioClipPlayer;
	
	/// <summary>
	/// Makes the spike sound and spike flag change happen once per shell transition; each shell
	/// state clears it on entry.
	/// </summary>
	private bool m_spikeSoundPlayed = false;
	
	/// <summary>
	/// Starts true because the enemy begins in MOVING. It gates shredding and the cannon-range
	/// check.
	/// </summary>
	private bool m_spikesAreOut = true;
	
	private bool m_shredding = false;
	/// <summary>
	/// Drives the blood mesh alpha: it rises while shredding and falls afterwards.
	/// DisableShredEffect sets it to 1 so the fade-out starts from full opacity.
	/// </summary>
	private float m_shredTime = 0.0f;
	
	/// <summary>
	/// Lets only one hamster contact be acted on per shred. Only DisableShredEffect clears it, so
	/// later contacts are ignored until then.
	/// </summary>
	private bool m_hamsterCollisionHandled = false;
	private GameObject m_breakableSystem;
	
	/// <summary>
	/// Root position pinned each frame in the stopped states, so physics contacts cannot push the
	/// enemy while it is not travelling.
	/// </summary>
	private Vector3 m_nonMovingPosition = Vector3.zero;
	
	private float m_windTimer;
	private bool m_wasHit;
	
	private GameObject m_currentShredSystem;
	
	/// <summary>
	/// True only when the head was hit (DestroyTurtle). It picks the camera on explode and whether
	/// the reward is activated.
	/// </summary>
	private bool m_spawnRewards;
	
	/// <summary>
	/// Ends a shred: stops the particles, lets the blood fade out over about one second, allows the
	/// next hamster shred, and releases the MOVING state into SLOWING.
	/// </summary>
	public void DisableShredEffect()
	{
		if(m_currentShredSystem != null)
		{
			m_currentShredSystem.GetComponent<ParticleSystem>().Stop();
		}
		
		m_shredding = false;
		m_shredTime = 1.0f;
		m_hamsterCollisionHandled = false;
		ChangeState(TurtleState.SLOWING);
	}
	
	/// <summary>
	/// Reacts to shell contacts using only the first contact point. Wall hits redirect travel, and
	/// hamster hits may shred.
	/// </summary>
	public void ShellCollision(Collision colInfo)
	{
		if(m_turtleState == TurtleState.EXPLODING)
		{
			return;
		}
		
		
		if(colInfo.contacts.Length > 0)
		{
			ContactPoint contact = colInfo.contacts[0];
			
			// Reflects the travel direction along the wall normal, flattened to the ground plane,
			// then adds a random yaw of up to 20 degrees either way. Travel direction is separate
			// from the mesh spin, so only m_currentFwd changes.
			if(contact.otherCollider.gameObject.layer == 20)//wall
			{
				m_currentFwd.x = contact.normal.x;
				m_currentFwd.y = 0.0f;
				m_currentFwd.z = contact.normal.z;
				
				Quaternion newRot = Quaternion.LookRotation(m_currentFwd);
				newRot.eulerAngles += new Vector3(newRot.eulerAngles.x,Random.Range(-20.0f,20.0f),newRot.eulerAngles.z);
				m_currentFwd = newRot * Vector3.forward;
			}
			else if(BaseScreenTransition.GetInstance().IsTransitioning())
			{
				return;
			}
			
			// This still runs after a wall contact; the transition check above only stops non-wall
			// contacts.
			switch(contact.otherCollider.tag)
			{
			case "Hamster":
				
				// With the jalapeno active the contact is consumed without shredding, and the
				// handled flag blocks any shred until DisableShredEffect resets it.
				if(JalapenoController.GetInstance() != null && JalapenoController.GetInstance().JalapenoEnabled() && !m_hamsterCollisionHandled)
				{
					m_hamsterCollisionHandled = true;
					
					return;
				}
				
				if(!m_hamsterCollisionHandled && m_spikesAreOut && m_curRotRate > m_rotRateToShred)
				{
					m_hamsterCollisionHandled = true;
					
					GameManager.GetInstance().TimerEnabled(false);
					
					if(GameManager.GetInstance().IsViolenceEnabled())
					{
						contact.otherCollider.rigidbody.isKinematic = true;
						
						// Places the event camera 20 units out from the turtle toward the hamster
						// on the ground plane, and 12 units above the turtle.
						Vector3 dir = (contact.otherCollider.transform.position - m_turtle.transform.position);
						dir.y = 0.0f;
						dir.Normalize();
						
						Vector3 spot = m_turtle.transform.position + dir * 20.0f;
						spot.y = m_turtle.transform.position.y + 12.0f;
						
						GameManager.GetInstance().SwitchToEventCamera(m_turtle,spot,true,0,null);
						
						// The shred effect is created once and parented under the explosion
						// look-at point; later shreds replay the same instance.
						if(m_currentShredSystem == null)
						{
							m_currentShredSystem = Instantiate(m_shredParticleSystem,m_explosionLookAtTransform.transform.position,m_explosionLookAtTransform.transform.rotation) as GameObject;
							m_currentShredSystem.transform.parent = m_explosionLookAtTransform.transform;
						}
						else
						{
							m_currentShredSystem.GetComponent<ParticleSystem>().Play();
						}
						
						HamsterTracker.GetInstance().ShredHamster(m_turtle);
						
						PlayerPrefsX.SetBool("ShredShown",true);
						
						if(PlayerPrefsX.GetBool("SawShown")
							&& PlayerPrefsX.GetBool("BisectShown")
								&& PlayerPrefsX.GetBool("SharkShown"))
						{
							AchievementManager.GetInstance().AddAchievementProgress("DeathAllGore",4.0f);
						}
					}
					else
					{
						HamsterTracker.GetInstance().DeadHamsterGhost();
						
						HamsterTracker.GetInstance().DeadHamster();
					}
					
					// Shredding keeps the enemy in MOVING, because UpdateState will not leave
					// MOVING while m_shredding is set. An already-moving turtle is not re-entered,
					// so its travel timer is not reset.
					if(m_turtleState != TurtleState.MOVING)
					{
						ChangeState(TurtleState.MOVING);
					}
				
					m_shredding = true;
					m_shredTime = 0.0f;
					AchievementManager.GetInstance().AddAchievementProgress("DeathByShred",1.0f);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// The head collider is active only from LEAVING_SHELL onward, and a hit only counts while
	/// fully EXPOSED.
	/// </summary>
	public void HeadCollision()
	{
		if(m_turtleState == TurtleState.EXPOSED)
		{
			DestroyTurtle();
		}
	}
	
	private void Start()
	{
		// Saves the spawn position that Update restores whenever the turtle leaves the ground.
		m_warpPos = transform.position;
		
		// Sets the wrap modes UpdateState depends on: the arming and unarm clips play once, so
		// IsPlaying turning false marks the end of a shell transition.
		m_turtle.animation[m_animNames[0]].wrapMode = WrapMode.Loop;
		m_turtle.animation[m_animNames[1]].wrapMode = WrapMode.Once;
		m_turtle.animation[m_animNames[2]].wrapMode = WrapMode.Once;
		m_turtle.animation[m_animNames[3]].wrapMode = WrapMode.Loop;
		m_turtle.animation[m_animNames[4]].wrapMode = WrapMode.Loop;
		m_turtle.animation[m_animNames[5]].speed = 0.72f;
		m_turtle.animation[m_animNames[5]].wrapMode = WrapMode.Once;
		
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		if(GameManager.GetInstance() != null)
		{
			m_cannon = GameManager.GetInstance().GetCannon().gameObject;
		}
		
		m_currentFwd = m_turtle.transform.forward;
		
		m_headCollision.SetActive(false);
		
		// Blood and wind meshes start fully transparent and are faded in later through their
		// material colour.
		Color alpha = Color.white;
		alpha.a = 0.0f;
		m_bloodMesh.renderer.material.SetColor("_Color",alpha);
		
		for(int i = 0; i < m_windMeshes.Length; ++i)
		{
			m_windMeshes[i].renderer.material.SetColor("_Color",alpha);
		}
		
		// Entering MOVING first also creates the center kickup effect, which LEAVING_SHELL later
		// stops without a null check.
		ChangeState(TurtleState.MOVING);
	}
	
	private Vector3 m_warpPos = Vector3.zero;
	
	private void Update()
	{
		if(!m_turtle.GetComponent<GroundClamp>().IsOnGround())
		{
			m_turtle.transform.position = m_warpPos;
		}
		
		UpdateState();
	}
	
	/// <summary>
	/// Advances the state timer, checks the cannon range, fades the blood mesh, then runs the
	/// per-frame step of the current state.
	/// </summary>
	private void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		
		// Spikes must be out to destroy the cannon, and the check pauses during a shred.
		if(m_spikesAreOut && !m_shredding)
		{
			CheckDistToCannon();
		}
		
		if(GameManager.GetInstance() != null)
		{
			if(m_shredding)
			{
				if(BaseScreenTransition.GetInstance().IsMidTransition())
				{
					DisableShredEffect();
				}
				
				if(GameManager.GetInstance().IsViolenceEnabled())
				{
					m_shredTime += Time.deltaTime;
					
					// Mathf.Lerp clamps its factor, so alpha reaches full after 1 second of
					// shredding. In the else branch m_shredTime keeps falling below zero, which
					// simply holds alpha at 0.
					float fT = m_shredTime/1.0f;
					
					Color alpha = Color.white;
					alpha.a = Mathf.Lerp(0.0f,1.0f,fT);
					m_bloodMesh.renderer.material.SetColor("_Color",alpha);
				}
			}
			else
			{
				if(GameManager.GetInstance().IsViolenceEnabled())
				{
					m_shredTime -= Time.deltaTime;
					
					float fT = m_shredTime/1.0f;
					
					Color alpha = Color.white;
					alpha.a = Mathf.Lerp(0.0f,1.0f,fT);
					m_bloodMesh.renderer.material.SetColor("_Color",alpha);
				}
			}
		}
		
		switch(m_turtleState)
		{
		case TurtleState.EXPOSED:
			{
				transform.position = m_nonMovingPosition;
				// Vector3.Slerp clamps its factor, so the heading stops at the cannon direction
				// once m_stateTime passes m_faceCannonSmoothTime; the treads stop at that moment.
				m_turtle.transform.forward = Vector3.Slerp(m_originalFwd,m_desiredFwd,m_stateTime/m_faceCannonSmoothTime);
				
				if(m_stateTime > m_faceCannonSmoothTime)
				{
					SetTreads(false);
					
					if(m_stateTime > m_currentExpose)
					{
						ChangeState(TurtleState.ENTERING_SHELL);
					}
				}
				
			}break;
		case TurtleState.ENTERING_SHELL:
			{
				transform.position = m_nonMovingPosition;
				
				// The spikes count as out 0.6 seconds into the arming clip; the state ends when
				// that clip finishes.
				if(!m_spikeSoundPlayed && m_stateTime > 0.6f)
				{
					m_spikeSoundPlayed = true;
					
					m_spikesAreOut = true;
						
					m_audioClipPlayer.PlaySound("TurtleSpikeOut_Once");
				}
				
				if(!m_turtle.animation.IsPlaying(m_animNames[1]))
				{
					ChangeState(TurtleState.MOVING);
				}
			}break;
			
		case TurtleState.LEAVING_SHELL:
			{
				transform.position = m_nonMovingPosition;
				
				// The spikes count as in 0.5 seconds into the unarm clip, which makes shredding
				// and the cannon check stop.
				if(!m_spikeSoundPlayed && m_stateTime > 0.5f)
				{
					m_spikeSoundPlayed = true;
					
					m_spikesAreOut = false;
					
					m_audioClipPlayer.PlaySound("TurtleSpikeIn_Once");
				}
				
				if(!m_turtle.animation.IsPlaying(m_animNames[2]))
				{
					ChangeState(TurtleState.EXPOSED);
				}
			}break;
			
		case TurtleState.MOVING:
			{
				m_headCollision.SetActive(false);
				
				m_windTimer += Time.deltaTime;
				
				// Wind fades in over m_windFadeInTime: with the defaults, 2 seconds into MOVING
				// gives alpha Lerp(0, 0.5, 0.5) = 0.25.
				float timeFade = m_windTimer/m_windFadeInTime;
				
				Color alpha = Color.white;
				alpha.a = Mathf.Lerp(0.0f,m_maxWindAlpha,timeFade);
				
				for(int i = 0; i < m_windMeshes.Length; ++i)
				{
					m_windMeshes[i].renderer.material.SetColor("_Color",alpha);
				}

				// Speed and spin ease toward their targets with SmoothDamp, starting from the
				// zeros set when the turtle was exposed.
				m_curMoveRate = Mathf.SmoothDamp(m_curMoveRate,m_moveRate,ref m_curMoveVel,m_moveSmoothTime);
				
				m_turtle.transform.position += m_currentFwd * m_curMoveRate * Time.deltaTime;
				
				m_curRotRate = Mathf.SmoothDamp(m_curRotRate,m_rotRate,ref m_curRotVel,m_rotSmoothTime);
				
				m_turtle.transform.RotateAround(Vector3.up, m_curRotRate * Time.deltaTime);
				
				// Tread scroll speed tracks spin as a fraction of m_rotRate: full spin gives 4,
				// half spin gives 2.
				m_leftTread.m_animationSpeed.x = (m_curRotRate/m_rotRate) * 4.0f;
				m_rightTread.m_animationSpeed.x = (m_curRotRate/m_rotRate) * 4.0f;
				
				// Travel lasts a random m_currentMove seconds, but never ends while a shred is in
				// progress.
				if(!m_shredding && m_stateTime > m_currentMove)
				{
					ChangeState(TurtleState.SLOWING);
				}
				
			}break;
			
		case TurtleState.SLOWING:
			{
				m_windTimer -= Time.deltaTime;
				
				// m_windTimer starts at m_slowSmoothTime on entry, so alpha drops linearly from
				// m_maxWindAlpha to 0 over the slowing period.
				float timeFade = m_windTimer/m_slowSmoothTime;
				
				Color alpha = Color.white;
				alpha.a = Mathf.Lerp(0.0f,m_maxWindAlpha,timeFade);
				
				for(int i = 0; i < m_windMeshes.Length; ++i)
				{
					m_windMeshes[i].renderer.material.SetColor("_Color",alpha);
				}
				
				m_curMoveRate = Mathf.SmoothDamp(m_curMoveRate,0.0f,ref m_curMoveVel,m_slowSmoothTime);
				
				m_turtle.transform.position += m_currentFwd * m_curMoveRate * Time.deltaTime;
				
				m_curRotRate = Mathf.SmoothDamp(m_curRotRate,0.0f,ref m_curRotVel,m_slowSmoothTime);
				
				m_turtle.transform.RotateAround(Vector3.up, m_curRotRate * Time.deltaTime);
				
				m_leftTread.m_animationSpeed.x = (m_curRotRate/m_rotRate) * 4.0f;
				m_rightTread.m_animationSpeed.x = (m_curRotRate/m_rotRate) * 4.0f;
				
				// Slowing lasts exactly m_slowSmoothTime; SmoothDamp may leave a small remaining
				// speed at that point.
				if(m_stateTime > m_slowSmoothTime)
				{
					ChangeState(TurtleState.LEAVING_SHELL);
				}
				
			}break;
			
		case TurtleState.EXPLODING:
			{
				// Waits until the spawned breakable effect reports it has activated before
				// granting the reward and destroying the enemy.
				if(m_breakableSystem != null && m_breakableSystem.GetComponent<BreakableEmitter>().GetActivated())
				{
					SpawnReward();
				}
			}break;
		}
	}
	
	/// <summary>
	/// Sets the new state and runs its one-time entry work. Once EXPLODING is reached, every later
	/// call is ignored, so its entry runs only once.
	/// </summary>
	private void ChangeState(TurtleState newState)
	{
		if(m_turtleState == TurtleState.EXPLODING)
		{
			return;
		}
		
		m_stateTime = 0.0f;
		
		m_turtleState = newState;
		
		switch(m_turtleState)
		{
		case TurtleState.EXPOSED:
			{
				// Velocities are reset so the next MOVING state ramps up again from standstill.
				m_curMoveRate = 0.0f;
				m_curMoveVel = 0.0f;
				m_curRotRate = 0.0f;
				m_curRotVel = 0.0f;
				
				m_currentExpose = Random.Range(m_minExposeTime,m_maxExposeTime);
				
				m_originalFwd = m_turtle.transform.forward;
				m_desiredFwd = m_cannon.transform.position - m_turtle.transform.position;
				m_desiredFwd.y = 0.0f;
				m_desiredFwd.Normalize();
				
				// The treads only run for the turn if the turtle is more than about 8 degrees (dot
				// below 0.99) off the cannon direction. The side test uses the unflattened
				// direction to pick which tread runs in reverse.
				if(Vector3.Dot(m_desiredFwd,m_originalFwd) < 0.99f)
				{
					Vector3 desiredFwd = m_cannon.transform.position - m_turtle.transform.position;
				
					bool onRight = Vector3.Dot(desiredFwd,m_turtle.transform.right) < 0;
					
					if(onRight)
					{
						m_leftTread.m_flipDirection = false;
						m_rightTread.m_flipDirection = true;
					}
					else
					{
						m_leftTread.m_flipDirection = true;
						m_rightTread.m_flipDirection = false;
					}
					
					// The flip flags must be set before SetTreads, which uses them to pick the
					// front or rear kickup anchors.
					SetTreads(true);
				}
				
				m_turtle.animation.CrossFade(m_animNames[0],0.5f);
				
			}break;
			
		case TurtleState.ENTERING_SHELL:
			{
				m_spikeSoundPlayed = false;
				
				m_turtle.animation.CrossFade(m_animNames[1],0.5f);
				
			}break;
			
		case TurtleState.LEAVING_SHELL:
			{
				m_headCollision.SetActive(true);
				
				m_audioClipPlayer.StopSound("TurtleSpinning_Loop");
				
				// Records where the enemy stopped; the shell and exposed states hold the root
				// there.
				m_nonMovingPosition = transform.position;
				
				m_spikeSoundPlayed = false;
				
				SetTreads(false);
				
				m_currentCenterKickupEffect.GetComponent<ParticleSystem>().Stop();
				
				m_turtle.animation.CrossFade(m_animNames[2],0.5f);
				
				// A hit recorded by DestroyTurtle sends the enemy straight on to EXPLODING.
				if(m_wasHit)
				{
					ChangeState(TurtleState.EXPLODING);
				}				
			}break;
			
		case TurtleState.MOVING:
			{
				m_windTimer = 0.0f;
				
				m_audioClipPlayer.PlaySound("TurtleEngineIdle_Loop");
				m_audioClipPlayer.PlaySound("TurtleBeginSpin_Once");
				// The spin loop starts 0.6 seconds later, after the begin-spin sound.
				Invoke("PlaySpinLoop",0.6f);
				
				m_leftTread.m_flipDirection = true;
				m_rightTread.m_flipDirection = false;
				SetTreads(true);
				
				if(m_currentCenterKickupEffect == null)
				{
					m_currentCenterKickupEffect = Instantiate(m_centerKickupEffectPrefab,
					                                                         m_centerKickupTransform.transform.position,
					                                                         m_centerKickupTransform.transform.rotation) as GameObject;
					
					m_currentCenterKickupEffect.transform.parent = m_centerKickupTransform.transform;
				}
				else
				{
					m_currentCenterKickupEffect.GetComponent<ParticleSystem>().Play();
				}
				
				// Picks this trip's travel duration, between the min and max travel times.
				m_currentMove = Random.Range(m_minTravelTime,m_maxTravelTime);
				
				m_turtle.animation.CrossFade(m_animNames[3],0.5f);
				
			}break;
			
		case TurtleState.SLOWING:
			{
				// Schedules the end-spin sound 0.5 seconds before slowing finishes.
				Invoke("PlaySlowingSound",m_slowSmoothTime-0.5f);
				
				m_windTimer = m_slowSmoothTime;
				m_curMoveVel = 0.0f;
			}break;
			
		case TurtleState.EXPLODING:
			{
				//Play 'GetHit' animation
				m_turtle.animation.Play (m_animNames[5]);
				
				Vector3 dir = GameManager.GetInstance().GetCannonPosition() - m_turtle.transform.position;
				dir.Normalize();
				// Event camera spot: 35 units from the turtle toward the cannon (direction not
				// flattened), then set 10 units above the turtle.
				Vector3 pos = m_turtle.transform.position + dir * 35.0f;
				
				pos.y = m_turtle.transform.position.y + 10.0f;
				
				// No camera change while the jalapeno is active. A head kill uses the drama
				// camera; a cannon kill uses the event camera.
				if(!JalapenoController.GetInstance().JalapenoEnabled())
				{
					if(m_spawnRewards)
					{
						GameManager.GetInstance().SwitchToDramaCatCamera(m_explosionLookAtTransform,true);
					}
					else
					{
					 	GameManager.GetInstance().SwitchToEventCamera(m_explosionLookAtTransform,pos,true,0,null);
					}
				}
				
				// The head collider is briefly re-enabled for 0.25 seconds. Completion is held
				// until SpawnReward allows it again.
				m_headCollision.SetActive(true);
				
				HamsterTracker.GetInstance().HaltCompletion();
				
				Invoke("TurnOffHeadCollision",0.25f);
				
				ExplodeInitial();
			}break;
		}
	}
	
	/// <summary>
	/// Starts or stops tread animation, kickup particles and the tread loop sound. On first use it
	/// creates both kickup effects, then moves each to its rear anchor when that tread is flipped,
	/// or to its front anchor otherwise.
	/// </summary>
	private void SetTreads(bool turnOn)
	{
		m_leftTread.SetShouldAnimate(turnOn);
		m_rightTread.SetShouldAnimate(turnOn);
		
		if(m_currentLeftTreadKickupEffect == null)
		{
			m_currentLeftTreadKickupEffect = Instantiate(m_treadKickupEffectPrefab, 
			                                                                m_leftTreadKickupTransformRear.transform.position, 
			                                                                m_leftTreadKickupTransformRear.transform.rotation) as GameObject;
			
			m_currentLeftTreadKickupEffect.transform.parent = m_leftTreadKickupTransformRear.transform;
		}
		
		if(m_currentRightTreadKickupEffect == null)
		{
			m_currentRightTreadKickupEffect = Instantiate(m_treadKickupEffectPrefab, 
			                                                                 m_rightTreadKickupTransformRear.transform.position, 
			                                                                 m_rightTreadKickupTransformRear.transform.rotation) as GameObject;
			
			m_currentRightTreadKickupEffect.transform.parent = m_rightTreadKickupTransformRear.transform;
		}
		
		if(m_leftTread.m_flipDirection)
		{
			m_currentLeftTreadKickupEffect.transform.position = m_leftTreadKickupTransformRear.transform.position;
			m_currentLeftTreadKickupEffect.transform.rotation = m_leftTreadKickupTransformRear.transform.rotation;
			m_currentLeftTreadKickupEffect.transform.parent = m_leftTreadKickupTransformRear.transform;
		}
		else
		{
			m_currentLeftTreadKickupEffect.transform.position = m_leftTreadKickupTransformFront.transform.position;
			m_currentLeftTreadKickupEffect.transform.rotation = m_leftTreadKickupTransformFront.transform.rotation;
			m_currentLeftTreadKickupEffect.transform.parent = m_leftTreadKickupTransformFront.transform;	
		}
		
		if(m_rightTread.m_flipDirection)
		{
			m_currentRightTreadKickupEffect.transform.position = m_rightTreadKickupTransformRear.transform.position;
			m_currentRightTreadKickupEffect.transform.rotation = m_rightTreadKickupTransformRear.transform.rotation;
			m_currentRightTreadKickupEffect.transform.parent = m_rightTreadKickupTransformRear.transform;
		}
		else
		{
			m_currentRightTreadKickupEffect.transform.position = m_rightTreadKickupTransformFront.transform.position;
			m_currentRightTreadKickupEffect.transform.rotation = m_rightTreadKickupTransformFront.transform.rotation;
			m_currentRightTreadKickupEffect.transform.parent = m_rightTreadKickupTransformFront.transform;	
		}
		
		if(turnOn)
		{
			m_currentLeftTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			m_currentRightTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			
			m_audioClipPlayer.PlaySound("TurtleTread_Loop");
		}
		else
		{
			m_currentLeftTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			m_currentRightTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			
			m_audioClipPlayer.StopSound("TurtleTread_Loop");
		}
	}
	
	private void TurnOffHeadCollision()
	{
		m_headCollision.SetActive(false);
	}
	
	private void ExplodeInitial()
	{
		m_breakableSystem = Instantiate(m_explosionPrefab,m_explosionTransform.position,m_explosionTransform.rotation) as GameObject;
	}
	
	/// <summary>
	/// Skipped while exploding, with no game manager, with a locked cannon, or during a screen
	/// transition.
	/// </summary>
	private void CheckDistToCannon()
	{
		if(m_turtleState == TurtleState.EXPLODING 
			|| GameManager.GetInstance() == null
				|| GameManager.GetInstance().GetCannon().IsLocked()
					|| BaseScreenTransition.GetInstance().IsTransitioning())
		{
			return;
		}
		
		float dist = Vector3.Distance(m_turtle.transform.position,GameManager.GetInstance().GetCannonPosition());
		
		if(dist < m_cannonInteractDistance)
		{
			// Destroying the cannon also destroys this enemy, without rewards, since
			// m_spawnRewards stays false.
			GameManager.GetInstance().GetCannon().BlowUpCannon();
			ChangeState(TurtleState.EXPLODING);
		}
	}
	
	
	/// <summary>
	/// Final step of the exploding path: grants the reward only for a head kill, releases
	/// completion held on explode, and removes the whole enemy object.
	/// </summary>
	private void SpawnReward()
	{
		if(m_spawnRewards)
		{
			m_rewardObj.Activate();
		}
		
		HamsterTracker.GetInstance().AllowCompletion();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Kills the enemy after a head hit: it pins the position, counts the kill, marks the rewards,
	/// and enters EXPLODING.
	/// </summary>
	public void DestroyTurtle()
	{
		m_nonMovingPosition = transform.position;
		
		m_wasHit = true;
		AchievementManager.GetInstance().AddAchievementProgress("KillTotal",1.0f);
		AchievementManager.GetInstance().AddAchievementProgress("KillHurtle",1.0f);
		
		m_spawnRewards = true;
		
		ChangeState(TurtleState.EXPLODING);
	}
	
	/// <summary>
	/// Invoked 0.6 seconds after MOVING starts, following the begin-spin sound.
	/// </summary>
	private void PlaySpinLoop()
	{
		m_audioClipPlayer.PlaySound("TurtleSpinning_Loop");
	}
	
	/// <summary>
	/// Invoked from SLOWING to swap the spin loop for the end-spin sound just before the shell
	/// opens.
	/// </summary>
	private void PlaySlowingSound()
	{
		m_audioClipPlayer.StopSound("TurtleSpinning_Loop");
		m_audioClipPlayer.PlaySound("TurtleEndSpin_Once");
	}
}
