using UnityEngine;

public class FlagpoleBehavior : MonoBehaviour {
	
	private enum PoleState
	{
		Idle,
		PlayingPersonality,
		InEnterRadiusMoving,
		InEnterRadiusNotMoving,
		InUltraInnerRadius,
		LeavingRadius,
		PuttHiding
	};

	public GameObject m_flag;
	public GameObject m_pole;
	public Texture m_flagTexture;
	public float m_timeMin = 3.0f;
	public float m_timeMax = 6.0f;

	private Vector3 m_flagPosition;
	private float m_estimatedDistance; //bigger than actual hole distance
	private float m_distance;
	private float m_randomTime;

	// Variables for chaing the distances for the animations
	private float m_enterDistance = 20.0f;
	private float m_leavingDistance = 30.0f;
	private float m_ultraInnerDistance = 12.0f;
	private float m_minEnterDist = 20.0f;
	private float m_minLeavingDist = 30.0f;
	private float m_minInnerDist = 12.0f;
	private float m_maxEnterDist = 50.0f;
	private float m_maxLeavingDist = 60.0f;
	private float m_maxInnerDist = 42.0f;

	private Vector3 m_distBetweenVector = Vector3.zero;
	private Vector3 m_currentVelocity = Vector3.zero;

	private GameObject m_currentHamster;
	private AudioClipPlayer m_audioPlayer;

	private string[] m_idleAnimNames = new string[] { "IdleLook", "IdleWave" };

	public bool m_isInEnterRadius;
	public bool m_isLeaving;
	public bool m_isInInnerRadius;
	private bool m_doNothing = false;

	private PoleState m_state;
	public static FlagpoleBehavior m_instance = null;

	private void Awake()
	{
		m_instance = this;
	}

	// Use this for initialization
	void Start()
	{
		m_flagPosition = transform.position;
		m_audioPlayer = GetComponent<AudioClipPlayer>();
		m_flag.renderer.material.mainTexture = m_flagTexture;
		animation.Play("Idle");
		m_state = PoleState.Idle;
		m_randomTime = Random.Range(m_timeMin, m_timeMax);
	}
	
	// Update is called once per frame
	void Update()
	{
		// gets the hamster every frame, doesnt matter since this is being used for lightning
		m_currentHamster = GameManager.GetInstance().GetCurrentHamster();
		if(m_currentHamster != null)
		{
			m_distance = Vector3.Distance(transform.position, m_currentHamster.transform.position);
			if(m_distance <= m_enterDistance && m_distance > m_ultraInnerDistance)
			{
				m_isInEnterRadius = true;
				m_isInInnerRadius = false;
				m_isLeaving = false;
			}
			else if(m_distance > m_leavingDistance)
			{
				m_isInEnterRadius = false;
				m_isInInnerRadius = false;
				m_isLeaving = true;
			}
			else if(m_distance <= m_ultraInnerDistance)
			{
				m_isInEnterRadius = false;
				m_isInInnerRadius = true;
				m_isLeaving = false;
			}
			else
			{
				m_isInEnterRadius = false;
				m_isInInnerRadius = false;
				m_isLeaving = false;
			}

			m_currentVelocity = m_currentHamster.rigidbody.velocity;
			m_currentVelocity.Normalize();
			m_distBetweenVector = m_flagPosition - m_currentHamster.transform.position;

			float dot = Vector3.Dot(m_currentVelocity, m_distBetweenVector);
			Vector3 projectVec = Vector3.Project(m_currentVelocity, m_distBetweenVector);

			// If the hamster is moving down range, we expand the flag pole's detection distance. If the hampster was moving down range,
			// the detection distance is decreased below normal
			if(dot < -10.0f)
			{
				m_enterDistance = m_minEnterDist;
				m_leavingDistance = m_minLeavingDist;
				m_ultraInnerDistance = m_minInnerDist;
			}
			else
			{
				m_enterDistance = Mathf.Lerp(m_minEnterDist, m_maxEnterDist, projectVec.magnitude);
				m_leavingDistance = Mathf.Lerp(m_minLeavingDist, m_maxLeavingDist, projectVec.magnitude);
				m_ultraInnerDistance = Mathf.Lerp(m_minInnerDist, m_maxInnerDist, projectVec.magnitude);
			}

		}
		else
		{
			m_enterDistance = m_minEnterDist;
			m_leavingDistance = m_minLeavingDist;
			m_ultraInnerDistance = m_minInnerDist;
		}

		switch(m_state)
		{
			case PoleState.Idle:
				m_randomTime -= Time.deltaTime;

				// The flag pole 'expresses' itself at random times when in the idle state
				if(m_randomTime <= 0)
				{
					ChangeState(PoleState.PlayingPersonality);
				}

				// Hamster can 'wake' the flag pole by moving to the specific distances
				if(m_currentHamster != null)
				{
					if(m_isInEnterRadius && m_currentHamster.rigidbody.velocity.sqrMagnitude > 0.0f)
					{
						ChangeState(PoleState.InEnterRadiusMoving);
					}
					else if(m_isInInnerRadius)
					{
						ChangeState(PoleState.InUltraInnerRadius);
					}
				}
				break;

			case PoleState.PlayingPersonality:
				// If the flag pole finishes expressing itself, it goes back to the idle state
				if(!animation.isPlaying)
				{
					m_randomTime = Random.Range(m_timeMin, m_timeMax);
					ChangeState(PoleState.Idle);
				}

				// Hamster can 'wake' the flag pole by moving to the specific distances
				if(m_currentHamster != null)
				{
					if(m_isInEnterRadius && m_currentHamster.rigidbody.velocity.sqrMagnitude > 0.0f)
					{
						ChangeState(PoleState.InEnterRadiusMoving);
					}
				}
				break;

			case PoleState.InEnterRadiusMoving:
				// When the flag pole finishes playing the animation, the flag and pole become hidden
				if(!animation.isPlaying)
				{
					m_flag.renderer.enabled = false;
					m_pole.renderer.enabled = false;
				}

				if(m_currentHamster != null)
				{
				
					// When the hamster stops, the flag pole peeps out
					if((m_currentHamster.rigidbody.velocity.sqrMagnitude < 0.1f && !HoleController.GetInstance().GameEnded()) && !m_isInInnerRadius)
					{
						ChangeState(PoleState.InEnterRadiusNotMoving);
					}

					// The hamster can move out of the enter radius to the inner radius
					if(m_isInInnerRadius)
					{
						ChangeState(PoleState.InUltraInnerRadius);
					}

					// The hamster can move out of the enter radius to the leaving radius
					else if(m_isLeaving)
					{
						ChangeState(PoleState.LeavingRadius);
					}
				}
				else
				{
					// The hamster can move out of the enter radius to the leaving radius
					ChangeState(PoleState.LeavingRadius);
				}
				break;

			case PoleState.InEnterRadiusNotMoving:
				// When the flag pole finishes playing the animation, it then goes back into idle
				if(!animation.isPlaying)
				{
					ChangeState(PoleState.Idle);
				}
				break;

			case PoleState.InUltraInnerRadius:
				// When the flag pole finishes playing the animation, the flag and pole become hidden
				if(!animation.isPlaying)
				{
					m_flag.renderer.enabled = false;
					m_pole.renderer.enabled = false;
				}
				if(m_currentHamster != null)
				{

					// When the hamster passes within the enter radius, the animation should replay from the start
					if(m_isInEnterRadius)
					{
						m_doNothing = true;
						ChangeState(PoleState.InEnterRadiusMoving);
					}

					// When the hamster passes out of the inner radius, the animation plays backwards
					else if(m_isLeaving)
					{
						ChangeState(PoleState.LeavingRadius);
					}
				}
				else
				{
					// When the hamster passes out of the inner radius, the animation plays backwards
					ChangeState(PoleState.LeavingRadius);
				}
				break;

			case PoleState.LeavingRadius:
				// When the flag pole finishes playing the animation, it then goes back into idle
				if(!animation.isPlaying)
				{
					m_isLeaving = false;
					ChangeState(PoleState.Idle);
				}

				// if the hamster passes within the enter radius, the animation plays forwards from the current point
				if(m_isInEnterRadius && m_currentHamster != null)
				{
					ChangeState(PoleState.InEnterRadiusMoving);
				}
				break;

			case PoleState.PuttHiding:
				// When the flag pole finishes playing the animation, the flag and pole become hidden
				if(!animation.isPlaying)
				{
					m_flag.renderer.enabled = false;
					m_pole.renderer.enabled = false;
				}

				// If the player is not trying to aim, it goes back to its original state
				if(!Putting.m_isPutting)
				{
					BackToOriginalState();
				}
				break;
		}
	}

	void ChangeState(PoleState state)
	{
		switch(state)
		{
			case PoleState.Idle:
				if(!m_doNothing)
				{
					m_flag.renderer.enabled = true;
					m_pole.renderer.enabled = true;
					animation.CrossFade("Idle");
				}
				m_doNothing = false;
				break;

			case PoleState.PlayingPersonality:
				m_flag.renderer.enabled = true;
				m_pole.renderer.enabled = true;
				int chooser = Random.Range(0, m_idleAnimNames.Length);
				animation.CrossFade(m_idleAnimNames[chooser]);
				m_doNothing = false;
				break;

			case PoleState.InEnterRadiusMoving:
				if(!m_doNothing)
				{
					m_audioPlayer.PlaySound("PopIn_Once");
					animation.CrossFade("PopIn");
				}
				m_doNothing = false;
				break;

			case PoleState.InEnterRadiusNotMoving:
				m_flag.renderer.enabled = true;
				m_pole.renderer.enabled = true;
				m_audioPlayer.PlaySound("PopOut_Once");
				animation.CrossFade("PopOut");
				m_flag.renderer.enabled = true;
				m_pole.renderer.enabled = true;
				m_doNothing = false;
				break;

			case PoleState.InUltraInnerRadius:
				if(!m_doNothing && !animation.IsPlaying("PopIn"))
				{
					m_audioPlayer.PlaySound("PopIn_Once");
					animation.CrossFade("PopIn");
				}
				m_doNothing = false;
				break;

			case PoleState.LeavingRadius:
				m_flag.renderer.enabled = true;
				m_pole.renderer.enabled = true;
				m_audioPlayer.PlaySound("PopOut_Once");
				animation.CrossFade("PopOut");
				break;

			case PoleState.PuttHiding:
				m_audioPlayer.PlaySound("PopIn_Once");
				animation.CrossFade("PopIn");
				break;

		}
		m_state = state;
	}

	public void BackToOriginalState()
	{
		m_doNothing = true;
		if(m_isInEnterRadius)
		{
			ChangeState(PoleState.InEnterRadiusMoving);
		}
		else if(m_isInInnerRadius)
		{
			ChangeState(PoleState.InUltraInnerRadius);
		}
		else if(m_isLeaving)
		{
			ChangeState(PoleState.Idle);
		}
	}

	public void SetToHide()
	{
		if(m_state != PoleState.InUltraInnerRadius)
		{
			if(m_isInEnterRadius)
			{
				ChangeState(PoleState.PuttHiding);
			}
		}
	}

	public static FlagpoleBehavior GetInstance()
	{
		return m_instance;
	}
}
