/*
 * Runs a shelled patrol enemy as a state machine. With the shell closed it glides between start,
 * optional mid and final transforms, and on each arrival it opens the shell for a wait time,
 * exposing the eye collider. UpdateState does each state's per-frame work and ChangeState its
 * entry work, so sounds, crossfades and eye toggles happen on transitions. FreakOut gives it a
 * target to spin at and fling, and CalmDown returns it to patrol. A weakness hit on the open eye,
 * or DestroyTranslatingEnemy, leads to EXPLODING, which ends with spawning the reward.
 */
using UnityEngine;

public class TranslatingEnemy : MonoBehaviour {
		public GameObject m_checkTrigger;
		public Transform m_startPosition;
		public Transform m_finalPosition;
		
		public Transform m_midPosition;
		public bool m_shouldWaitAtEnd;
		public bool m_shouldWaitAtMid;
		public float m_waitTimeEnd;
		public float m_waitTimeMid;

	//GameObject vars
		public GameObject m_deathParticleEffectPrefab;
        public GameObject m_treadObject;
		public GameObject m_crabObject;
		public EnemyDeathReward m_rewardObj;
		public GameObject m_eyeCollision;
		public GameObject m_explosionTransform;
		
	//Traverse variables
		public float m_smoothTime = 1.0f;

	//Wind VFX
		public GameObject[] m_windMeshes;
		public float m_maxWindAlpha = 0.5f;
		public float m_windFadeInTime = 4.0f;
		public float m_windFadeOutTime = 1.0f;
		
	//Kickup particles
		public GameObject m_treadKickupPrefab;
		public Transform m_treadLeftTransform;
		public Transform m_treadRightTransform;
		
	//ButtKnock explosion stuff
		public GameObject m_knockEffectPrefab;
		public float m_knockForce = 25.0f;
	
	//Pinchy death
		public GameObject m_pinchyEffectPrefab;
		public Transform m_leftClawPinchTransform;
		public Transform m_rightClawPinchTransform;

		enum CrabState
		{
			SPINOUT_LEFT = 0,
			SPINOUT_RIGHT,
			SHELL_CLOSING,
			SHELL_CLOSED,
			SLAP_ATTACK,
			SHELL_OPENING,
			SHELL_OPEN,
			SPIN_ATTACK,
			EXPLODING
		}
		
		/// <summary>
		/// Looked up by (int)CrabState, so the entries must stay in the same order as the enum.
		/// </summary>
		string[] m_animNames = new string[]
		{
			"Spin_Out_Left",
			"Spin_Out_Right",
			"Travel_Shell_CloseDown",
			"Travel_Shell_Down",
			"Travel_Shell_Down_Slap_Attack_Forward",
			"Travel_Shell_OpenUp",
			"Travel_Shell_Up",
			"SpinAttack",
			"GetHit"
		};

		float m_currentwaitTime;
		/// <summary>
		/// Remembers the patrol direction, so an arrival at the mid point knows whether to continue
		/// toward the end or back to the start.
		/// </summary>
		bool m_travelingToEnd = true;
		
		CrabState m_crabState;
		float m_stateTime;
		/// <summary>
		/// True while a spin-out or slap animation plays; WeaknessPointHit ignores hits until
		/// SHELL_CLOSED or SHELL_OPEN clears it.
		/// </summary>
		bool m_playedReaction;
		
		//States for moving:
		Vector3 m_desiredPos = Vector3.zero;
		/// <summary>
		/// SmoothDamp velocity carried between frames; it must persist for the damping to stay
		/// smooth.
		/// </summary>
		Vector3 m_currVelocity = Vector3.zero;
		
		GameObject m_hamster;
		
		enum MovePosition
		{
			START = 0,
			MID,
			END,
			HAMSTER
		}
		MovePosition m_moveState;
		
		AudioClipPlayer m_audioClipPlayer;
		
		GameObject m_treadParticle;
		GameObject m_breakableSystem;
		float m_windTimer;
		/// <summary>
		/// Set once the spin attack has flung the target, and cleared when the target comes to rest
		/// or CalmDown runs, which allows another hit.
		/// </summary>
		bool m_hitHamster = false;

		public void FreakOut(GameObject target)
		{
			m_hamster = target;
            // Completion stays halted until CalmDown or DelayCompletion allows it again.
            HamsterTracker.GetInstance().HaltCompletion();
		}
		
		public void CalmDown()
		{
			//Reset the camera
			EventCamera.GetInstance().m_target = m_hamster;
			// Restores the event camera to follow the target before the reference is dropped
			// below.
			EventCamera.GetInstance().m_remainStatic = false;
            if(HamsterTracker.GetInstance() != null)
            {
                HamsterTracker.GetInstance().AllowCompletion();
            }
            m_hitHamster = false;
			m_hamster = null;
			
			//Go back to your normal routine
			int randomResult = Random.Range(0, 2);
			// The integer overload of Random.Range excludes its maximum, so this is a coin flip
			// between heading to the start or to the final position.
			if(randomResult == 0)
			{
				m_desiredPos = m_startPosition.position;
				m_moveState = MovePosition.START;
			}
			else
			{
				m_desiredPos = m_finalPosition.position;
				m_moveState = MovePosition.END;
			}
			ChangeState(CrabState.SHELL_CLOSING);
		}
		
		// Use this for initialization
		void Start () 
    	{
			//Disable the weakness point and start at the start position
			m_eyeCollision.SetActive(false);
			// The crab always begins at the start transform, and the first target is the mid point
			// when mid waits are enabled, otherwise the final point.
			transform.position = m_startPosition.position;
			
			if(m_shouldWaitAtMid)
			{
				m_desiredPos = m_midPosition.position;
				m_moveState = MovePosition.MID;
			}
			else
			{
				m_desiredPos = m_finalPosition.position;
				m_moveState = MovePosition.END;
			}
			
			m_audioClipPlayer = GetComponent<AudioClipPlayer>();
			
			//Clamp the animations
			m_crabObject.animation[m_animNames[0]].wrapMode = WrapMode.ClampForever;
			// The looping states (closed travel, open idle, spin) repeat while their state lasts,
			// while the one-shot clips clamp on their last frame.
			m_crabObject.animation[m_animNames[1]].wrapMode = WrapMode.ClampForever;
			
			m_crabObject.animation[m_animNames[2]].wrapMode = WrapMode.ClampForever;
			m_crabObject.animation[m_animNames[3]].wrapMode = WrapMode.Loop;
			
			m_crabObject.animation[m_animNames[4]].wrapMode = WrapMode.ClampForever;
			m_crabObject.animation[m_animNames[5]].wrapMode = WrapMode.ClampForever;
			
			m_crabObject.animation[m_animNames[6]].wrapMode = WrapMode.Loop;
			m_crabObject.animation[m_animNames[7]].wrapMode = WrapMode.Loop;
			
			m_crabObject.animation[m_animNames[8]].wrapMode = WrapMode.ClampForever;
			
			//Disable the wind
			Color invisibility = Color.white;
			// Every wind mesh starts fully transparent, and the spin and closed states fade it in
			// and out.
			invisibility.a = 0.0f;
			for(int i = 0; i < m_windMeshes.Length; ++i)
			{
				m_windMeshes[i].renderer.material.SetColor("_Color", invisibility);
			}
			
			// The state field still holds its default at this point, so none of the exit checks in
			// ChangeState fire, and entering SHELL_CLOSED creates the tread particle that later
			// states need.
			ChangeState(CrabState.SHELL_CLOSED);
    	}
		
		// Update is called once per frame
		void Update ()
		{
			// The spin attack starts only after FreakOut has supplied a target and the tracker
			// reports it fully at rest; this check is skipped while already spinning or exploding.
			if(m_hamster != null && 
			HamsterTracker.GetInstance().TrulyAtRest() &&
			m_crabState != CrabState.SPIN_ATTACK &&
			m_crabState != CrabState.EXPLODING)
			{
				ChangeState(CrabState.SPIN_ATTACK);			
			}

			if(m_hitHamster == true)
			{
				// If a screen transition begins after the target was flung, the crab calms down
				// and resumes patrol.
				if(BaseScreenTransition.GetInstance() != null && 
					BaseScreenTransition.GetInstance().IsMidTransition() == true)
				{
					CalmDown();
				}
			}

			UpdateState();
  		}
		
		void UpdateState()
		{
			m_stateTime += Time.deltaTime;
			
			switch(m_crabState)
			{
				//Wait for animations to complete
				case CrabState.SPINOUT_LEFT:
				{
					if(m_crabObject.animation.IsPlaying(m_animNames[(int)CrabState.SPINOUT_LEFT]) == false)
					{
						ChangeState(CrabState.SHELL_OPEN);
					}
					break;
				}
				case CrabState.SPINOUT_RIGHT:
				{
					if(m_crabObject.animation.IsPlaying(m_animNames[(int)CrabState.SPINOUT_RIGHT]) == false)
					{
						ChangeState(CrabState.SHELL_OPEN);
					}
					break;
				}
				case CrabState.SHELL_CLOSING:
				{
					if(m_crabObject.animation.IsPlaying(m_animNames[(int)CrabState.SHELL_CLOSING]) == false)
					{
						ChangeState(CrabState.SHELL_CLOSED);
					}
					break;
				}
				case CrabState.SHELL_CLOSED:
				{
					// Movement runs only in the closed-shell state and in the late part of the
					// spin attack.
					UpdateMovement();
					
					//Decrease the invisibility
					m_windTimer -= Time.deltaTime;
					// Fades the wind out. With a maximum alpha of 0.5, a fade-out time of 1 and a
					// timer of 0.5, the alpha is 0.25; once the timer drops to zero or below, Lerp
					// clamps it to 0.
					float normalizedCurveTime = m_windTimer / m_windFadeOutTime;
					
					Color visibility = Color.white;
					visibility.a = Mathf.Lerp(0.0f, m_maxWindAlpha, normalizedCurveTime);
					for(int i = 0; i < m_windMeshes.Length; ++i)
					{
						m_windMeshes[i].renderer.material.SetColor("_Color", visibility);
					}
					
					break;
				}
				case CrabState.SLAP_ATTACK:
				{
					if(m_crabObject.animation.IsPlaying(m_animNames[(int)CrabState.SLAP_ATTACK]) == false)
					{
						ChangeState(CrabState.SHELL_CLOSED);
					}
					break;
				}
				case CrabState.SHELL_OPENING:
				{
					if(m_crabObject.animation.IsPlaying(m_animNames[(int)CrabState.SHELL_OPENING]) == false)
					{
						ChangeState(CrabState.SHELL_OPEN);
					}
					break;
				}
				
				//Countdown to close
				case CrabState.SHELL_OPEN:
				{
					// Counts down the wait time that UpdateMovement set on arrival (the mid or end
					// wait).
					m_currentwaitTime -= Time.deltaTime;
					if(m_currentwaitTime < 0.0f)
					{
						ChangeState(CrabState.SHELL_CLOSING);
					}
					break;
				}
				
				case CrabState.SPIN_ATTACK:
				{
					//no hamster in scene = can't do it
					if(m_hitHamster == true && m_hamster != null && HamsterTracker.GetInstance().IsAtRest() == true)
					{
						// Allows a fresh hit once the flung target has come to rest again.
						m_hitHamster = false;
					}
					
					float rampUpPercent = 1.0f;
					const float rampUpTime = 1.0f;
					// Ramps the spin animation speed with time in state: 0.05 s gives the 0.1
					// floor, 0.5 s gives 0.5, and 1 s or more gives full speed.
					rampUpPercent = m_stateTime / rampUpTime;
					rampUpPercent = Mathf.Clamp(rampUpPercent, 0.1f, 1.0f);
					m_crabObject.animation[m_animNames[(int)CrabState.SPIN_ATTACK]].speed = rampUpPercent;
					
					//Change visibility 
					m_windTimer += Time.deltaTime;
					// Fades the wind in over m_windFadeInTime; the timer keeps growing past that
					// point, which is why SHELL_CLOSED clamps it on entry.
					float lerpPercent = m_windTimer / m_windFadeInTime;
					
					Color opacity = Color.white;
					opacity.a = Mathf.Lerp(0.0f, m_maxWindAlpha, lerpPercent);
					for(int i = 0; i < m_windMeshes.Length; ++i)
					{
						m_windMeshes[i].renderer.material.SetColor("_Color", opacity);
					}
					
					//Hit the hamster
					if(m_hitHamster == false && m_stateTime > rampUpTime + 0.5f)
					{
						UpdateMovement();
						
						if(m_hamster != null)
						{
							//Don't hit the hamster if he's too far away.
							float distanceToHamster = Vector3.Distance(transform.position, m_hamster.transform.position);
							// The hit only lands within 11 units; beyond that the crab keeps
							// closing in.
							if(distanceToHamster < 11.0f)
							{
								m_hitHamster = true;
								
								// The horizontal direction and the upward push each use
								// m_knockForce as an impulse, so with the default 25 the combined
								// impulse is about 35.4.
								Vector3 dirToHam = m_hamster.transform.position - transform.position;
								dirToHam.y = 0.0f;
								dirToHam.Normalize();
								
								//Apply a directional force
								m_hamster.rigidbody.AddForce(dirToHam * m_knockForce, ForceMode.Impulse);
								
								//Apply an upwards force
								m_hamster.rigidbody.AddForce(Vector3.up * m_knockForce, ForceMode.Impulse);
								
								//Flag him so he doesn't stop
								m_hamster.GetComponent<HamsterTracker>().SetToCrabFlung();
								
								m_audioClipPlayer.PlaySound("CrabSpinAttack_Once");
								
								//Spawn Particle effect
								Quaternion faceTheOtherWay = Quaternion.LookRotation(m_hamster.rigidbody.velocity);
								// The effect faces along the target's current rigidbody velocity
								// and is removed after five seconds.
								GameObject hitExplosion = Instantiate(m_knockEffectPrefab, m_hamster.transform.position, faceTheOtherWay) as GameObject;
								Destroy(hitExplosion, 5.0f);
							}
						}
					}
					break;
				}
				case CrabState.EXPLODING:
				{
					//Listen to see if particles are done
					if(m_breakableSystem != null && m_breakableSystem.GetComponent<BreakableEmitter>().GetActivated() == true)
					{
						// Runs once, because deactivating the object stops further Update calls.
						SpawnReward();
						gameObject.SetActive(false);
					}
					break;
				}
			}
		}
		
		void ChangeState(CrabState newState)
		{
			// Leaving the open state stops the pinch animation that entering SHELL_OPEN started.
			if(m_crabState == CrabState.SHELL_OPEN)
			{
				animation.Stop("PinchyEvents");
			}
			
			//Don't do this animation again.
			if(m_crabState == CrabState.EXPLODING)
			{
				// Once exploding, every later transition is ignored, so the explosion entry runs
				// only once.
				return;
			}
			
			m_crabState = newState;
			m_stateTime = 0.0f;
		
			switch(newState)
			{
			    case CrabState.SPINOUT_LEFT:
					{
					m_audioClipPlayer.StopSound("CrabTread_Loop");
					m_audioClipPlayer.PlaySound("CrabSpinOut_Once");
						m_playedReaction = true;
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						break;
					}
					case CrabState.SPINOUT_RIGHT:
					{
						m_audioClipPlayer.StopSound("CrabTread_Loop");
						m_audioClipPlayer.PlaySound("CrabSpinOut_Once");
						m_playedReaction = true;
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						break;
					}
					case CrabState.SHELL_CLOSING:
					{
						// The eye collider is switched off half a second into the closing
						// crossfade rather than immediately.
						Invoke("DisableEyeCollision", 0.5f);
						m_audioClipPlayer.StopSound("CrabFreakOut_Loop");
						m_audioClipPlayer.StopSound("CrabExposeIdle_Loop");
						m_audioClipPlayer.PlaySound("CrabHunker_Once");

						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						break;
					}
					case CrabState.SHELL_CLOSED:
					{
						// Clamping lets the fade-out after a long spin start from full alpha and
						// last exactly m_windFadeOutTime.
						m_windTimer = Mathf.Clamp(m_windTimer, 0.0f, m_windFadeOutTime);
						
						// The tread particle is created once and reused; later entries only
						// restart it.
						if(m_treadParticle == null)
						{
							m_treadParticle = Instantiate(m_treadKickupPrefab,	
																m_treadLeftTransform.position,
																m_treadLeftTransform.rotation) as GameObject;
							
							//For some reason I can't escape a rotation compoment in the instantiate call.
                    		//It changes the place to spawn it.
							m_treadParticle.transform.position = m_treadLeftTransform.position;
							m_treadParticle.transform.rotation = m_treadLeftTransform.rotation;
							m_treadParticle.transform.parent = m_treadLeftTransform;
						}
						else
						{
							m_treadParticle.particleSystem.Play();
						}
						
						m_audioClipPlayer.PlaySound("CrabTread_Loop");
						m_audioClipPlayer.PlaySound("CrabEngineIdle_Loop");
						
						m_playedReaction = false;
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						m_treadObject.GetComponent<AnimateUV>().SetShouldAnimate(true);
						break;
					}
					case CrabState.SLAP_ATTACK:
					{
						m_audioClipPlayer.StopSound("CrabTread_Loop");
						m_audioClipPlayer.PlaySound("CrabAttack_Once");
						m_playedReaction = true;
						m_crabObject.animation[m_animNames[(int)newState]].speed = 1.5f;
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						break;
					}
					case CrabState.SHELL_OPENING:
					{
						Invoke("EnableEyeCollision", 0.65f);
						// This relies on the tread particle created by the SHELL_CLOSED entry that
						// Start performs.
						m_treadParticle.particleSystem.Stop();
						
						m_audioClipPlayer.StopSound("CrabTread_Loop");
						m_audioClipPlayer.PlaySound("CrabReveal_Once");
						
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						m_treadObject.GetComponent<AnimateUV>().SetShouldAnimate(false);
						break;
					}
					case CrabState.SHELL_OPEN:
					{
						m_audioClipPlayer.PlaySound("CrabExposeIdle_Loop");
						
						m_playedReaction = false;
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						
						animation.Play("PinchyEvents");
						break;
					}
					case CrabState.SPIN_ATTACK:
					{
						m_windTimer = 0.0f;
						
						m_audioClipPlayer.PlaySound("CrabFreakOut_Loop");
						m_crabObject.animation.CrossFade(m_animNames[(int)newState], 0.5f);
						
						// The target position is captured once here, and the chase heads for this
						// fixed point.
						m_desiredPos = m_hamster.transform.position;
						m_moveState = MovePosition.HAMSTER;
						
						Vector3 dirToHam = m_hamster.transform.position - transform.position;
						dirToHam.Normalize();
					
						// The camera goes 20 units past the target along the crab-to-target
						// direction, 15 units to the side and 10 units above it. For example, with
						// the crab at the origin and the target at (0,0,10), the direction is
						// (0,0,1), the cross product is (-1,0,0), and the camera sits at
						// (-15,10,30).
						Vector3 cross = Vector3.Cross(dirToHam, Vector3.up);
						cross.Normalize();
						
						Vector3 position = m_hamster.transform.position + (dirToHam * 20.0f) + (cross * 15.0f);
						position.y = m_hamster.transform.position.y + 10.0f;
						
						GameManager.GetInstance().SwitchToEventCamera(gameObject, position, true);

						break;
					}
				case CrabState.EXPLODING:
					{
					m_breakableSystem = Instantiate(m_deathParticleEffectPrefab,	
															m_explosionTransform.transform.position,
															m_explosionTransform.transform.rotation) as GameObject;
					// The breakable effect is removed after ten seconds, after which the EXPLODING
					// update can no longer reach SpawnReward.
					Destroy(m_breakableSystem, 10.0f);
						
						m_crabObject.animation.Play(m_animNames[(int)newState]);
		
						// Outside the credits a kill counts toward achievements and halts
						// completion, which DelayCompletion later allows again.
						if(SceneTransition.GetInstance() != null &&
							SceneTransition.GetInstance().m_credits == false)
						{
							Destroy(m_checkTrigger);
							AchievementManager.GetInstance().AddAchievementProgress("KillTotal", 1);
							AchievementManager.GetInstance().AddAchievementProgress("KillKrab", 1);
							
							//If the drama cam isn't already active, trigger the event zone.
							if(GameManager.GetInstance().GetCurrentCamera().gameObject != DramaCatCamera.GetInstance().gameObject)
							{
								// The event zone fires only when the drama camera is not already
								// current; DestroyTranslatingEnemy switches to that camera first.
								GetComponent<EventZone>().m_camRemainStatic = true;
								GetComponent<EventZone>().TriggerEvent(m_explosionTransform);
							}	
							HamsterTracker.GetInstance().HaltCompletion();
						}
						
						break;
					}
			}
		}
		
		void UpdateMovement()
		{
			float smoothTime = m_smoothTime;
			if(m_moveState == MovePosition.HAMSTER)
			{
				// While chasing, the target height follows the crab's own height and the damping
				// time is halved, so the chase is faster and stays level.
				m_desiredPos.y = transform.position.y;
				smoothTime *= 0.5f;
			}
			
			transform.position = Vector3.SmoothDamp(transform.position,
													m_desiredPos,
													ref m_currVelocity, 
													smoothTime);
	
			
			Vector3 position = m_desiredPos;
			position.y = transform.position.y;
			// Arrival is measured on the horizontal plane only, within 0.5 units.
			if(Vector3.Distance(transform.position, position) < 0.5f)
			{
				//Set it to yourself because nobody else has the equation.
				switch(m_moveState)
				{
					case MovePosition.START:
					{
						// At the start the patrol turns around: the tread UV direction flips and
						// the kick-up particle moves to the left tread.
						m_travelingToEnd = true;
						m_currentwaitTime = m_waitTimeEnd;
						
						m_treadObject.GetComponent<AnimateUV>().FlipDirection();
						m_treadParticle.transform.position = m_treadLeftTransform.position;
						m_treadParticle.transform.rotation = m_treadLeftTransform.rotation;
						m_treadParticle.transform.parent = m_treadLeftTransform;

								if(m_shouldWaitAtMid)
						{
							m_desiredPos = m_midPosition.position;
							m_moveState = MovePosition.MID;
						}
						else
						{
							m_desiredPos = m_finalPosition.position;
							m_moveState = MovePosition.END;
						}
						break;
					}
					case MovePosition.MID:
					{
						// The mid point keeps the current direction, so the patrol runs START,
						// MID, END, MID, START.
						m_currentwaitTime = m_waitTimeMid;
						
						if(m_travelingToEnd == true)
						{
							m_desiredPos = m_finalPosition.position;
							m_moveState = MovePosition.END;
						}
						else
						{
							m_desiredPos = m_startPosition.position;
							m_moveState = MovePosition.START;
						}
						break;
					}
					case MovePosition.END:
					{
						// The end point mirrors the start, moving the particle to the right tread
						// and heading back.
						m_travelingToEnd = false;
						m_currentwaitTime = m_waitTimeEnd;
						
						m_treadObject.GetComponent<AnimateUV>().FlipDirection();
						m_treadParticle.transform.position = m_treadRightTransform.position;
						m_treadParticle.transform.rotation = m_treadRightTransform.rotation;
						m_treadParticle.transform.parent = m_treadRightTransform;

						if(m_shouldWaitAtMid)
						{
							m_desiredPos = m_midPosition.position;
							m_moveState = MovePosition.MID;
						}
						else
						{
							m_desiredPos = m_startPosition.position;
							m_moveState = MovePosition.START;
						}
						break;
					}
				}
				
				// Every arrival opens the shell; the next target chosen above is only pursued
				// after the shell closes again.
				ChangeState(CrabState.SHELL_OPENING);
			}
		}
				
		void WeaknessPointHit(GameObject reflectObject)
		{
			//You're in a middle of an animation
			if(m_playedReaction == true)
			{
				return;
			}

			// A hit while the eye collider is active kills the crab; any other hit triggers a slap
			// attack.
			if(m_eyeCollision.activeInHierarchy == true)
			{
				ChangeState(CrabState.EXPLODING);
				return;
			}

			ChangeState(CrabState.SLAP_ATTACK);
		}
		
		void PinchyEvent()
		{
			GameObject leftClaw = Instantiate(m_pinchyEffectPrefab,	
												m_leftClawPinchTransform.position,
												m_leftClawPinchTransform.rotation) as GameObject;
			
			//For some reason I can't escape a rotation compoment in the instantiate call.
			//It changes the place to spawn it.
			leftClaw.transform.position = m_leftClawPinchTransform.position;
			leftClaw.transform.rotation = m_leftClawPinchTransform.rotation;
			leftClaw.transform.parent = m_leftClawPinchTransform;
			// Each claw effect is parented to its claw and removed half a second after its
			// particle lifetime.
			Destroy(leftClaw, leftClaw.particleSystem.startLifetime + 0.5f);
				
			GameObject rightClaw = Instantiate(m_pinchyEffectPrefab,	
												m_rightClawPinchTransform.position,
												m_rightClawPinchTransform.rotation) as GameObject;
			
			//For some reason I can't escape a rotation compoment in the instantiate call.
			//It changes the place to spawn it.
			rightClaw.transform.position = m_rightClawPinchTransform.position;
			rightClaw.transform.rotation = m_rightClawPinchTransform.rotation;
			rightClaw.transform.parent = m_rightClawPinchTransform;
			Destroy(rightClaw, rightClaw.particleSystem.startLifetime + 0.5f);
			
			m_audioClipPlayer.PlaySound("CrabPinch_Once");
		}
		
		void SpawnReward()
		{
			if(SceneTransition.GetInstance() != null && SceneTransition.GetInstance().m_credits == true)
			{
				// During the credits no reward spawns, so DelayCompletion never runs.
				return;
			}
            
			//If the reward is actually allowed to spawn
			if(m_rewardObj.Activate() == true)
			{
				// Only when the reward actually activates does completion resume one second later,
				// and the whole root object is then destroyed.
				Invoke("DelayCompletion", 1.0f);
			}
		}
		
		void DelayCompletion()
		{
            HamsterTracker.GetInstance().AllowCompletion();
			Destroy(transform.root.gameObject);
		}
		
		void EnableEyeCollision()
		{
			m_eyeCollision.SetActive(true);
		}
		void DisableEyeCollision()
		{
			m_eyeCollision.SetActive(false);
		}

		public void DestroyTranslatingEnemy()
		{
			if(SceneTransition.GetInstance() != null &&
				SceneTransition.GetInstance().m_credits == false)
			{
				// Outside the credits the drama camera frames the explosion before the state
				// change.
				GameManager.GetInstance().SwitchToDramaCatCamera(m_explosionTransform, true);
			}
			ChangeState(CrabState.EXPLODING);
		}
}
