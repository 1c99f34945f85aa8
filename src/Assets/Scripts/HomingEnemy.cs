/*
 * Drives a tank-like cat enemy as a state machine that idles at its spawn pose, reacts when a
 * cannon or hamster is reported, turns toward the target, drives to it, and eats it or explodes
 * when killed. Callers report targets and outcomes through the public methods, which set the
 * tracked objects and the pursuit flag and call ChangeState. ChangeState runs each state's one-off
 * entry work (animation, sound, effects, target pose and durations), and Update advances motion
 * each frame through UpdateState, which checks exit conditions. The kind of target in play is
 * decided by comparing m_trackedObject with m_trackedCannon or m_trackedHamster. Once EXPLODING is
 * entered, no further state change is accepted.
 */
using UnityEngine;

/*************************************************************************
Homing Enemy AI Class

This class allows the enemy to switch between being idle and seeking out a
given target.
Also takes care of how the gameobject is oriented.
*************************************************************************/
public class HomingEnemy : MonoBehaviour
{
	/// <summary>
	/// Units per second; divides the remaining distance to give the SmoothDamp time, and normalises
	/// current speed for the smoke rate.
	/// </summary>
	public float m_moveRate = 3.0f;
	/// <summary>
	/// Degrees per second; a turn of 90 degrees at 50 takes 90 / 50 = 1.8 seconds.
	/// </summary>
	public float m_rotRate = 50.0f;
	/// <summary>
	/// Closer than this while moving to a target switches to EAT; also subtracted from the distance
	/// when the move time is computed.
	/// </summary>
	public float m_stopDist = 10.0f;
	/// <summary>
	/// When a turn toward the target ends within this distance, the enemy eats at once without
	/// driving.
	/// </summary>
	public float m_hamsterEatDist = 12.0f;
	/// <summary>
	/// The first time the enemy comes within this range during an approach, it plays the hostile
	/// reaction and speeds up.
	/// </summary>
	public float m_hostileDist = 30.0f;
	/// <summary>
	/// Holds the legacy Animation component; clips are looked up by the names in m_animNames.
	/// </summary>
	public GameObject m_cat;
	public GameObject m_attackTrigger;
	/// <summary>
	/// Both treads get m_flipDirection true when driving straight, and opposite values when turning
	/// in place.
	/// </summary>
	public AnimateUV m_treadLeft;
	public AnimateUV m_treadRight;
	public GameObject m_deathParticleEffectPrefab;
	public GameObject m_heartParticleEffectPrefab;
	/// <summary>
	/// Mount point for the heart effect and spawn point of the death effect; also passed to
	/// EatCannon and the kill camera.
	/// </summary>
	public GameObject m_heartTransform;
	public GameObject m_smokeParticleEffectPrefab;
	public GameObject m_smokeTransform;
	/// <summary>
	/// The smoke rate is lerped between these two by current speed over m_moveRate.
	/// </summary>
	public float m_minSmokeEmissionRate = 20.0f;
	public float m_maxSmokeEmissionRate = 80.0f;
	/// <summary>
	/// SetTreads puts the full kickup behind each tread and the lesser one in front, swapping them
	/// with the tread direction.
	/// </summary>
	public GameObject m_treadKickupEffectPrefab;
	public GameObject m_lesserTreadKickupEffectPrefab;
	public GameObject m_treadLeftKickupTransformRear;
	public GameObject m_treadRightKickupTransformRear;
	public GameObject m_treadLeftKickupTransformFront;
	public GameObject m_treadRightKickupTransformFront;
	/// <summary>
	/// Played together when the cannon is eaten.
	/// </summary>
	public ParticleSystem[] m_cannonChunkMeshEmitters;

	public ParticleSystem m_MGSSpotted;

	/// <summary>
	/// One clip name per CatState member in declaration order; the code indexes with literal
	/// numbers, so reordering either list changes which clip a state plays.
	/// </summary>
	private string[] m_animNames = {	"Eat", "Idle", "Idle_chomp", "Reveal", "Idle", "Alart", "Shake",
										"Idle", "Idle", "Idle", "Reveal", "Move_chomp", "Idle" };

	/// <summary>
	/// Target point with y forced to the enemy's own height, so movement stays level.
	/// </summary>
	private Vector3 m_desiredPos = Vector3.zero;
	private Vector3 m_desiredFwd = Vector3.zero;
	/// <summary>
	/// Flattened facing at the start of a turn; the Slerp runs from this fixed value, not from the
	/// current facing.
	/// </summary>
	private Vector3 m_origFwd = Vector3.zero;
	/// <summary>
	/// SmoothDamp velocity state, zeroed when a moving state begins; its magnitude also drives the
	/// smoke rate.
	/// </summary>
	private Vector3 m_currentMoveVelocity = Vector3.zero;
	private Vector3 m_currentRotVelocity = Vector3.zero;
	/// <summary>
	/// Spawn pose, captured in Start and restored by ReturnHomeInstant.
	/// </summary>
	private Vector3 m_homePos = Vector3.zero;
	private Vector3 m_homeFwd = Vector3.zero;

	/// <summary>
	/// Holds the default EAT value until Start switches to IDLE.
	/// </summary>
	private CatState m_catState;

	/// <summary>
	/// Seconds since the last ChangeState; it is the numerator of the Slerp fraction in the
	/// rotating states.
	/// </summary>
	private float m_stateTime;
	/// <summary>
	/// Smooth time for position in the moving states.
	/// </summary>
	private float m_moveTime;
	/// <summary>
	/// Duration of a turn; the moving states also reuse it as the smooth time for facing.
	/// </summary>
	private float m_rotTime;

	/// <summary>
	/// Cleared on entering MOVING_TO_TARGET so the hostile reaction fires once per approach.
	/// </summary>
	private bool m_hostileShown;
	/// <summary>
	/// True when the target lies to the left, found from the sign of its dot product with
	/// transform.right.
	/// </summary>
	private bool m_rotatingLeft;

	public EnemyDeathReward m_reward;

	private GameObject m_currentHeartEffect;
	private GameObject m_currentSmokeEffect;
	private GameObject m_currentLeftTreadKickupEffect;
	private GameObject m_currentRightTreadKickupEffect;
	private GameObject m_currentLesserLeftTreadKickupEffect;
	private GameObject m_currentLesserRightTreadKickupEffect;
	/// <summary>
	/// Current target; the two fields after it hold the last reported hamster and cannon. Note that
	/// when both sides are null they compare equal.
	/// </summary>
	private GameObject m_trackedObject;
	private GameObject m_trackedHamster;
	private GameObject m_trackedCannon;

	private AudioClipPlayer m_audioClipPlayer;
	/// <summary>
	/// Cleared on entering ALERTED and set on entering ROTATING_TO_TARGET; read through
	/// CompletedSpottedAnim.
	/// </summary>
	public bool m_spottedAnimComplete;


	/*****************************State*******************************/
	private enum CatState {
		EAT,
		IDLE,
		IDLE_CHOMP,
		MOVING_TO_TARGET,
		ROTATING_TO_TARGET,
		ALERTED,
		EXPLODING,
		ROTATING_TO_HOME,
		MOVING_TO_HOME,
		ROTATING_TO_ORIGINAL,
		REVEAL,
		MOVE_TO_TARGET_HOSTILE,
		TARGET_SPOTTED
	};
	/*****************************Overridden External Interface*******************************/
	public GameObject GetTrackedObject()
	{
		return m_trackedObject;
	}
	public void HamsterDetected(GameObject target)
	{
		// Tracks the root object of whatever part was detected, and disables pursuit until
		// BeginChase runs.
		m_trackedObject = target.transform.root.gameObject;
		m_trackedHamster = target.transform.root.gameObject;
		m_canPursue = false;
		
		ChangeState(CatState.TARGET_SPOTTED);
	}
	public void CannonDetected(GameObject target)
	{
		// Records the cannon without changing state; the IDLE case picks it up on a later frame
		// once the cannon is unlocked.
		m_trackedObject = target;
		m_trackedCannon = target;
		m_canPursue = false;
	}
	public void HamsterSafe()
	{
		// Releases the completion hold set on entering TARGET_SPOTTED before dropping the hamster.
		HamsterTracker.GetInstance().AllowCompletion();
		m_trackedObject = null;
		m_trackedHamster = null;
		ReturnHome();
	}
	public void CannonSafe()
	{
		// Clears only the cannon; ReturnHome clears m_trackedObject.
		m_trackedCannon = null;
		ReturnHome();
	}
	public void BeginChase()
	{
		// Always retargets the cannon, even if a hamster was being tracked.
		m_trackedObject = m_trackedCannon;
		if ( m_trackedObject != null )
		{
			m_canPursue = true;
			ChangeState(CatState.ROTATING_TO_TARGET);
		}
		else
		{
			// Re-entering IDLE is avoided so its sound and animation don't restart.
			if ( m_catState != CatState.IDLE )
				ChangeState(CatState.IDLE);
		}
	}
	public void ReturnHome()
	{
		// Stops pursuit and idles where the enemy stands, without driving back.
		m_trackedObject = null;
		m_canPursue = false;
		if ( m_catState != CatState.IDLE )
			ChangeState(CatState.IDLE);
	}
	public bool IsExploding()
	{
		return (m_catState == CatState.EXPLODING);
	}
	public void ReturnHomeInstant()
	{
		// Snaps to the spawn pose before idling, skipping any movement.
		transform.position = m_homePos;
		transform.forward = m_homeFwd;
		ReturnHome();
	}
	/**************************Overridden Internal Interface**********************************/
	void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_homePos = transform.position;
		m_homeFwd = transform.forward;
		// The smoke is made once and parented to its mount so it follows the body.
		if ( m_currentSmokeEffect == null )
		{
			m_currentSmokeEffect = Instantiate(m_smokeParticleEffectPrefab, m_smokeTransform.transform.position, m_smokeTransform.transform.rotation) as GameObject;
			m_currentSmokeEffect.transform.parent = m_smokeTransform.transform;
		}
		
		// default wrap modes
		m_cat.animation[m_animNames[0]].wrapMode = WrapMode.Once;
		// Once clips stop at their end, so the IsPlaying polls in EAT and ALERTED can detect
		// completion; Loop clips repeat until replaced.
		m_cat.animation[m_animNames[1]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[2]].wrapMode = WrapMode.Once;
		m_cat.animation[m_animNames[3]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[4]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[5]].wrapMode = WrapMode.Once;
		// Shake plays at 0.8 speed, so it lasts 1.25 times its authored length.
		m_cat.animation[m_animNames[6]].speed = 0.8f;
		m_cat.animation[m_animNames[6]].wrapMode = WrapMode.Once;
		m_cat.animation[m_animNames[7]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[8]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[9]].wrapMode = WrapMode.Loop;
		m_cat.animation[m_animNames[10]].wrapMode = WrapMode.Once;
		m_cat.animation[m_animNames[11]].wrapMode = WrapMode.Once;
		m_cat.animation[m_animNames[12]].wrapMode = WrapMode.Loop;
		// init state
		ChangeState(CatState.IDLE);
	}
	void Update()
	{
		// While chasing the cannon, a hamster tracker instance takes over as target;
		// HamsterDetected clears m_canPursue, so this fires once per BeginChase.
		if ( m_canPursue && m_trackedObject == m_trackedCannon && HamsterTracker.GetInstance() != null )
			HamsterDetected(HamsterTracker.GetInstance().gameObject);

		UpdateState();
		// Lerp clamps its fraction, so with m_moveRate 3 a speed of 1.5 gives 20 + 0.5 × 60 = 50,
		// and any speed of 3 or more gives 80.
		float smokeEmissionRate = Mathf.Lerp( m_minSmokeEmissionRate, m_maxSmokeEmissionRate, m_currentMoveVelocity.magnitude / m_moveRate );
		m_currentSmokeEffect.GetComponent<ParticleSystem>().emissionRate = smokeEmissionRate;
	}
	private void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		switch ( m_catState )
		{
			case CatState.EAT:
			{
				// Only a cannon meal ends in an explosion, once the Eat clip has finished; after
				// eating a hamster the enemy stays in EAT.
				if ( m_trackedObject == m_trackedCannon &&
					!m_cat.animation.IsPlaying(m_animNames[0]) )
				{
					AchievementManager.GetInstance().AddAchievementProgress("DeathByKat",1);
					ChangeState(CatState.EXPLODING);
				}
			} break;
			case CatState.IDLE:
			{
				// A reported cannon alerts the enemy only while the cannon is not locked;
				// otherwise it keeps checking each frame.
				if ( m_trackedObject != null && m_trackedObject == m_trackedCannon
					 && GameManager.GetInstance().GetCannon().IsLocked() == false)
				{
					m_desiredPos = m_trackedObject.transform.position;
					m_desiredPos.y = transform.position.y;
					ChangeState(CatState.ALERTED);
				}
			} break;
			case CatState.IDLE_CHOMP:
			{
			} break;

			case CatState.MOVING_TO_TARGET:
			{
				// Position and facing both ease toward the target; facing uses the turn time left
				// from the previous state.
				transform.position = Vector3.SmoothDamp(transform.position,
														m_desiredPos,
														ref m_currentMoveVelocity,
														m_moveTime);
				transform.forward = Vector3.SmoothDamp(transform.forward,
													   m_desiredFwd,
													   ref m_currentRotVelocity,
													   m_rotTime);
				float dist = Vector3.Distance(transform.position,m_desiredPos);
				// Arrival inside m_stopDist starts the meal; the hostile check below runs only
				// when not yet arrived.
				if ( dist < m_stopDist )
				{	
					ChangeState(CatState.EAT);
				}
				else if ( m_hostileShown == false && dist < m_hostileDist)
				{
					m_audioClipPlayer.PlaySound("CatHostile_Once");
					m_hostileShown = true;
					m_cat.animation.CrossFade(m_animNames[3]);
					// Cutting the smooth time to a third makes the rest of the approach noticeably
					// quicker.
					m_moveTime *= 0.33f;
					if ( m_currentHeartEffect != null )
						m_currentHeartEffect.GetComponent<ParticleSystem>().Stop();

					if ( m_hostileShown && !m_cat.animation.IsPlaying(m_animNames[3]) )
					{
						m_cat.animation.CrossFade(m_animNames[11]);
					}
				}
			} break;
			case CatState.ROTATING_TO_TARGET:
			{
				// Slerp clamps the fraction at 1, so once m_stateTime passes m_rotTime the facing
				// holds at the target; with a 1.8 s turn, 0.9 s in gives half the angle.
				transform.forward = Vector3.Slerp(m_origFwd, m_desiredFwd, m_stateTime/m_rotTime);
				if ( m_stateTime > m_rotTime &&
					 m_trackedObject != null )
				{
					// Uses the target's true position, not the flattened m_desiredPos.
					float distToTarget = Vector3.Distance( transform.position, m_trackedObject.transform.position );
					if ( distToTarget < m_hamsterEatDist )
					{
						ChangeState(CatState.EAT);
					}
					else
					{
						// The hamster's completion hold is released whether or not a chase
						// follows.
						if ( m_trackedObject == m_trackedHamster )
							HamsterTracker.GetInstance().AllowCompletion();

						// Without pursuit the enemy stops its treads and stays in this state
						// facing the target.
						if ( m_canPursue )
							ChangeState(CatState.MOVING_TO_TARGET);
						else
							SetTreads(false);
					}
				}
			} break;
			case CatState.ALERTED:
			{
				// The Alart clip plays once at half speed, so this waits twice its authored
				// length.
				if ( !m_cat.animation.IsPlaying(m_animNames[5]) )
				{
					ChangeState(CatState.ROTATING_TO_TARGET);
				}
			} break;

			case CatState.EXPLODING:
			{
				// Waits until the spawned death effect reports activation, then removes the attack
				// trigger, deactivates the enemy and spawns a reward if one was earned.
				if ( m_breakableSystem != null && m_breakableSystem.GetComponent<BreakableEmitter>().GetActivated() )
				{
					GameObject.Destroy( m_attackTrigger.gameObject );
					gameObject.SetActive(false);

					if ( m_spawnReward )
						SpawnReward();
				}
			} break;

			case CatState.ROTATING_TO_HOME:
			{
				// Same timed turn as toward a target, aimed at the spawn point.
				transform.forward = Vector3.Slerp(m_origFwd, m_desiredFwd, m_stateTime/m_rotTime);
				if ( m_stateTime > m_rotTime )
				{
					ChangeState(CatState.MOVING_TO_HOME);
				}
			} break;
			case CatState.MOVING_TO_HOME:
			{
				transform.position = Vector3.SmoothDamp(transform.position,
														m_desiredPos,
														ref m_currentMoveVelocity,
														m_moveTime);
				transform.forward = Vector3.SmoothDamp(transform.forward,
													   m_desiredFwd,
													   ref m_currentRotVelocity,
													   m_rotTime);
				float distToTarget = Vector3.Distance(transform.position,m_desiredPos);
				// Arrival within 0.1 units ends the drive and starts the final turn to the spawn
				// facing.
				if ( distToTarget < 0.1f )
				{
					ChangeState(CatState.ROTATING_TO_ORIGINAL);
				}
			} break;
			case CatState.ROTATING_TO_ORIGINAL:
			{
				transform.forward = Vector3.Slerp(m_origFwd, m_desiredFwd, m_stateTime/m_rotTime);
				if ( m_stateTime > m_rotTime )
				{
					ChangeState(CatState.IDLE);
				}
			} break;
			case CatState.TARGET_SPOTTED:
			{
				// A hamster target is alerted only once the tracker reports it truly at rest; any
				// other target is alerted at once.
				if ( m_trackedObject == m_trackedHamster )
				{
					// if this is NOT true, we are pursuing a hamster whose ball didn't break
					if ( m_trackedObject != null && HamsterTracker.GetInstance().TrulyAtRest() )
						ChangeState(CatState.ALERTED);
				}
				else
					ChangeState(CatState.ALERTED);
			} break;
		}
	}
	private void ChangeState(CatState newState)
	{
		// don't disrupt him from exploding!
		if ( m_catState == CatState.EXPLODING )
			return;

		// State and timer are set before the entry actions, so every state's timing starts at
		// zero.
		m_catState = newState;
		m_stateTime = 0.0f;

		switch ( m_catState )
		{
			case CatState.EAT:
			{
				m_audioClipPlayer.PlaySound("CatEat_Once");
				// Blends into Eat over 0.5 seconds.
				m_cat.animation.CrossFade(m_animNames[0],0.5f);
				
				if ( m_currentHeartEffect != null )
					m_currentHeartEffect.GetComponent<ParticleSystem>().Stop();

				// Only a cannon meal calls EatCannon and bursts the chunk emitters.
				if ( m_trackedObject == m_trackedCannon )
				{
					GameManager.GetInstance().EatCannon(m_heartTransform.transform);
					for ( int i = 0; i < m_cannonChunkMeshEmitters.Length; ++i )
					{
						m_cannonChunkMeshEmitters[i].Play();
					}
				}
				SetTreads(false);
				// Stops the game timer, then schedules the eat camera at 0.25 s and the chomp at
				// 0.675 s by method name.
				GameManager.GetInstance().TimerEnabled(false);
				Invoke("ShowCatEatCamera",0.25f);
				Invoke("CatChomp",0.675f);
			} break;
			case CatState.IDLE:
			{
				m_audioClipPlayer.PlaySound("EngineIdle_Loop");
				if ( m_currentHeartEffect != null )
					m_currentHeartEffect.GetComponent<ParticleSystem>().Stop();

				m_cat.animation.CrossFade(m_animNames[1]);
				SetTreads(false);
			} break;
			case CatState.IDLE_CHOMP:
			{
				m_cat.animation.CrossFade(m_animNames[2]);
			} break;
			case CatState.MOVING_TO_TARGET:
			{
				m_audioClipPlayer.PlaySound("CatTread_Loop");
				m_hostileShown = false;
				// Smooth time from the distance left before m_stopDist: at 40 units with stop 10
				// and rate 3, (40 - 10) / 3 = 10 seconds.
				m_moveTime = ( Vector3.Distance(transform.position, m_desiredPos)-m_stopDist ) / m_moveRate;
				m_currentMoveVelocity = Vector3.zero;
				m_currentRotVelocity = Vector3.zero;
				m_treadLeft.m_flipDirection = true;
				m_treadRight.m_flipDirection = true;
				SetTreads(true);
				// The heart effect is made on the first approach and only replayed on later ones.
				if ( m_currentHeartEffect == null )
				{
					// LookRotation(Vector3.up) points the emitter upward.
					Quaternion upRot = Quaternion.LookRotation(Vector3.up);
					m_currentHeartEffect = Instantiate(m_heartParticleEffectPrefab, m_heartTransform.transform.position, upRot) as GameObject;
					m_currentHeartEffect.transform.parent = m_heartTransform.transform;
				}
				else
				{
					m_currentHeartEffect.GetComponent<ParticleSystem>().Play();
				}
			} break;
			case CatState.ROTATING_TO_TARGET:
			{
				// The target direction and the current facing are both flattened and normalised,
				// so the turn happens only about the vertical axis.
				m_cat.animation.CrossFade(m_animNames[4]);
				m_spottedAnimComplete = true;
				m_desiredPos = m_trackedObject.transform.position;
				m_desiredPos.y = transform.position.y;
				m_desiredFwd = m_desiredPos - transform.position;
				m_desiredFwd.y = 0.0f;
				m_desiredFwd.Normalize();
				m_origFwd = transform.forward;
				m_origFwd.y = 0.0f;
				m_origFwd.Normalize();
				float rotAngle = Vector3.Angle(m_origFwd,m_desiredFwd);
				// Turn time from the angle, for example 45 degrees at 50 degrees per second gives
				// 0.9 seconds.
				m_rotTime = rotAngle/m_rotRate;
				Vector3 rotDir = m_desiredPos - transform.position;
				m_rotatingLeft = Vector3.Dot(rotDir, transform.right) < 0.0f;
				// Turning left drives the right tread forward and the left one backward, and the
				// opposite when turning right.
				if ( m_rotatingLeft )
				{
					m_treadLeft.m_flipDirection = false;
					m_treadRight.m_flipDirection = true;
				}
				else
				{
					m_treadLeft.m_flipDirection = true;
					m_treadRight.m_flipDirection = false;
				}
				SetTreads(true);
			} break;
			case CatState.ALERTED:
			{
				// Half speed makes the alert clip last twice as long before ROTATING_TO_TARGET
				// follows.
				m_cat.animation[m_animNames[5]].speed = 0.5f;
				m_cat.animation.CrossFade(m_animNames[5]);
				m_spottedAnimComplete = false;
				m_MGSSpotted.Play();
				m_audioClipPlayer.PlaySound("CatDetected_Once");

				// The dramatic camera is used only when the target is not the cannon.
				if ( m_trackedObject != m_trackedCannon )
					GameManager.GetInstance().SwitchToDramaCatCamera( GetComponent<EventZone>().m_lookAtPos, false);
			} break;

			case CatState.EXPLODING:
			{
				// Play rather than CrossFade starts Shake at once.
				m_cat.animation.Play(m_animNames[6]);

				if ( m_currentHeartEffect != null )
					m_currentHeartEffect.GetComponent<ParticleSystem>().Stop();

				ShowExplodeEffect();
				// Without an earned reward, a shot failure is reported four seconds later.
				if ( !m_spawnReward )
					Invoke("ReportShotFailure",4.0f);
			} break;

			case CatState.ROTATING_TO_HOME:
			{
				m_audioClipPlayer.PlaySound("CatTread_Loop");
				m_cat.animation.CrossFade(m_animNames[7]);
				// Same turn setup as for a target, aimed at the spawn point.
				m_desiredPos = m_homePos;
				m_desiredFwd = m_desiredPos - transform.position;
				m_desiredFwd.y = 0.0f;
				m_desiredFwd.Normalize();
				m_origFwd = transform.forward;
				m_origFwd.y = 0.0f;
				m_origFwd.Normalize();
				float rotAngle = Vector3.Angle(m_origFwd,m_desiredFwd);
				m_rotTime = rotAngle/m_rotRate;
				Vector3 rotDir = m_desiredPos - transform.position;
				m_rotatingLeft = Vector3.Dot(rotDir, transform.right) < 0.0f;
				if ( m_rotatingLeft )
				{
					m_treadLeft.m_flipDirection = false;
					m_treadRight.m_flipDirection = true;
				}
				else
				{
					m_treadLeft.m_flipDirection = true;
					m_treadRight.m_flipDirection = false;
				}
				SetTreads(true);
			} break;
			case CatState.MOVING_TO_HOME:
			{
				m_audioClipPlayer.PlaySound("CatTread_Loop");
				// Same formula as the approach, still minus m_stopDist, over the distance to home.
				m_moveTime = ( Vector3.Distance(transform.position, m_desiredPos)-m_stopDist ) / m_moveRate;
				m_currentMoveVelocity = Vector3.zero;
				m_currentRotVelocity = Vector3.zero;
				m_treadLeft.m_flipDirection = true;
				m_treadRight.m_flipDirection = true;
				SetTreads(true);
			} break;
			case CatState.ROTATING_TO_ORIGINAL:
			{
				m_audioClipPlayer.PlaySound("CatTread_Loop");
				// Turns to the stored spawn facing; SetTreads is not called here, so the kickup
				// effects stay where the previous state placed them.
				m_desiredFwd = m_homeFwd;
				m_desiredFwd.y = 0.0f;
				m_desiredFwd.Normalize();
				m_origFwd = transform.forward;
				m_origFwd.y = 0.0f;
				m_origFwd.Normalize();
				float rotAngle = Vector3.Angle(m_origFwd,m_desiredFwd);
				m_rotTime = rotAngle/m_rotRate;
				Vector3 rotDir = m_desiredPos - transform.position;
				m_rotatingLeft = Vector3.Dot(rotDir, transform.right) < 0.0f;
				if ( m_rotatingLeft )
				{
					m_treadLeft.m_flipDirection = false;
					m_treadRight.m_flipDirection = true;
				}
				else
				{
					m_treadLeft.m_flipDirection = true;
					m_treadRight.m_flipDirection = false;
				}
			} break;
			case CatState.TARGET_SPOTTED:
			{
				// Freezes the treads and hearts, hands the camera to tracking, and holds the
				// hamster's completion until a later AllowCompletion.
				SetTreads(false);
				if ( m_currentHeartEffect != null )
					m_currentHeartEffect.GetComponent<ParticleSystem>().Stop();

				GameManager.GetInstance().ActivateTrackingCat(gameObject);
				HamsterTracker.GetInstance().HaltCompletion();
			} break;
		}
	}

	private void ShowExplodeEffect()
	{
		// The instance is kept in m_breakableSystem, which the EXPLODING case polls for
		// activation.
		m_breakableSystem = Instantiate( m_deathParticleEffectPrefab, m_heartTransform.transform.position, m_heartTransform.transform.rotation ) as GameObject;
	}

	private void ReportShotFailure()
	{
		// Called by name through Invoke, so renaming it stops the scheduled call.
		GameManager.GetInstance().ShotFailure();
	}

	private void ShowCatEatCamera()
	{
		// Called by name through Invoke 0.25 s after the meal starts.
		GetComponent<EventZone>().TriggerEvent( null );
	}

	private void CatChomp()
	{
		// A hamster target is told it died; otherwise the cannon is hidden.
		if ( m_trackedObject == m_trackedHamster )
		{
			if ( m_trackedObject != null )
			{
				m_trackedObject.GetComponent<HamsterTracker>().DeadHamster();
			}
		}
		else
		{
			GameManager.GetInstance().GetCannon().HideCannon();
		}
	}
	/**************INTERFACE functions********************/
	public void DestroyCat()
	{
		GameObject.Destroy(gameObject);
	}

	public bool CompletedSpottedAnim()
	{
		return m_spottedAnimComplete;
	}

	/// <summary>
	/// Death effect instance spawned by ShowExplodeEffect.
	/// </summary>
	private GameObject m_breakableSystem;
	/// <summary>
	/// Set only by BeginChase when a cannon exists; every detection or return clears it.
	/// </summary>
	private bool m_canPursue;
	/// <summary>
	/// Set by DestroyCatEnemy when a reward is due; the EXPLODING entry and update read it.
	/// </summary>
	private bool m_spawnReward;

	public void DestroyCatEnemy()
	{
		// Switches to the kill camera and counts the kill, then explodes; a reward is granted only
		// while lives remain or the jalapeno is enabled.
		GameManager.GetInstance().SwitchToDramaCatCamera(m_heartTransform, true);
		AchievementManager.GetInstance().AddAchievementProgress("KillTotal",1);

		if ( HamsterLife.GetInstance().GetNumOfLives() > 0 ||
			 JalapenoController.GetInstance().JalapenoEnabled() )
		{
			m_spawnReward = true;
		}

		ChangeState(CatState.EXPLODING);
	}

	private void SpawnReward()
	{
		// A reward that activates leads, one second later, to releasing completion and destroying
		// the enemy.
		if ( m_reward.Activate() )
			Invoke("DelayCompletion",1.0f);
	}

	private void DelayCompletion()
	{
		// Called by name through Invoke one second after the reward activates.
		HamsterTracker.GetInstance().AllowCompletion();
		DestroyCat();
	}

	private void SetTreads( bool isOn )
	{
		// Turns tread animation and kickup on or off, and places the kickups by the current flip
		// flags, so set the flags before calling.
		m_treadLeft.SetShouldAnimate(isOn);
		m_treadRight.SetShouldAnimate(isOn);

		// Each of the four kickup effects is created once on first use and reused after.
		if ( m_currentLeftTreadKickupEffect == null )
		{
			m_currentLeftTreadKickupEffect = Instantiate( m_treadKickupEffectPrefab, m_treadLeftKickupTransformRear.transform.position, m_treadLeftKickupTransformRear.transform.rotation ) as GameObject;
			m_currentLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformRear.transform;
		}

		if ( m_currentLesserLeftTreadKickupEffect == null )
		{
			m_currentLesserLeftTreadKickupEffect = Instantiate( m_lesserTreadKickupEffectPrefab, m_treadLeftKickupTransformFront.transform.position, m_treadLeftKickupTransformFront.transform.rotation ) as GameObject;
			m_currentLesserLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformFront.transform;
		}

		if ( m_currentRightTreadKickupEffect == null )
		{
			m_currentRightTreadKickupEffect = Instantiate( m_treadKickupEffectPrefab, m_treadRightKickupTransformRear.transform.position, m_treadRightKickupTransformRear.transform.rotation ) as GameObject;
			m_currentRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformRear.transform;
		}

		if ( m_currentLesserRightTreadKickupEffect == null )
		{
			m_currentLesserRightTreadKickupEffect = Instantiate( m_lesserTreadKickupEffectPrefab, m_treadRightKickupTransformFront.transform.position, m_treadRightKickupTransformFront.transform.rotation ) as GameObject;
			m_currentLesserRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformFront.transform;
		}

		// A true flag puts the full kickup at the rear mount and the lesser one at the front; a
		// false flag swaps them, and reparenting keeps each following its new mount.
		if ( m_treadLeft.m_flipDirection )
		{
			m_currentLeftTreadKickupEffect.transform.position = m_treadLeftKickupTransformRear.transform.position;
			m_currentLeftTreadKickupEffect.transform.rotation = m_treadLeftKickupTransformRear.transform.rotation;
			m_currentLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformRear.transform;

			m_currentLesserLeftTreadKickupEffect.transform.position = m_treadLeftKickupTransformFront.transform.position;
			m_currentLesserLeftTreadKickupEffect.transform.rotation = m_treadLeftKickupTransformFront.transform.rotation;
			m_currentLesserLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformFront.transform;
		}
		else
		{
			m_currentLeftTreadKickupEffect.transform.position = m_treadLeftKickupTransformFront.transform.position;
			m_currentLeftTreadKickupEffect.transform.rotation = m_treadLeftKickupTransformFront.transform.rotation;
			m_currentLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformFront.transform;

			m_currentLesserLeftTreadKickupEffect.transform.position = m_treadLeftKickupTransformRear.transform.position;
			m_currentLesserLeftTreadKickupEffect.transform.rotation = m_treadLeftKickupTransformRear.transform.rotation;
			m_currentLesserLeftTreadKickupEffect.transform.parent = m_treadLeftKickupTransformRear.transform;
		}

		if ( m_treadRight.m_flipDirection )
		{
			m_currentRightTreadKickupEffect.transform.position = m_treadRightKickupTransformRear.transform.position;
			m_currentRightTreadKickupEffect.transform.rotation = m_treadRightKickupTransformRear.transform.rotation;
			m_currentRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformRear.transform;

			m_currentLesserRightTreadKickupEffect.transform.position = m_treadRightKickupTransformFront.transform.position;
			m_currentLesserRightTreadKickupEffect.transform.rotation = m_treadRightKickupTransformFront.transform.rotation;
			m_currentLesserRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformFront.transform;
		}
		else
		{
			m_currentRightTreadKickupEffect.transform.position = m_treadRightKickupTransformFront.transform.position;
			m_currentRightTreadKickupEffect.transform.rotation = m_treadRightKickupTransformFront.transform.rotation;
			m_currentRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformFront.transform;

			m_currentLesserRightTreadKickupEffect.transform.position = m_treadRightKickupTransformRear.transform.position;
			m_currentLesserRightTreadKickupEffect.transform.rotation = m_treadRightKickupTransformRear.transform.rotation;
			m_currentLesserRightTreadKickupEffect.transform.parent = m_treadRightKickupTransformRear.transform;
		}
		// The tread loop sound starts and stops together with the kickup particles.
		if ( isOn )
		{
			m_currentLeftTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			m_currentLesserLeftTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			m_currentRightTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			m_currentLesserRightTreadKickupEffect.GetComponent<ParticleSystem>().Play();
			m_audioClipPlayer.PlaySound("CatTread_Loop");
		}
		else
		{
			m_currentLeftTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			m_currentLesserLeftTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			m_currentRightTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			m_currentLesserRightTreadKickupEffect.GetComponent<ParticleSystem>().Stop();
			m_audioClipPlayer.StopSound("CatTread_Loop");
		}
	}
}
