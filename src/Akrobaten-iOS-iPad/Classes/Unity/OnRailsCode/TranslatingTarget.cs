/*
 * Moves a target around a circle in its local x–y plane and runs an up/down cycle through the root
 * object's UpTarget and DownTarget animations, alternating with RevolvingTarget. Every fourth
 * hamster hit starts the descent. Once DownTarget finishes, the root's AudioClipPlayer is
 * disabled, RevolvingTarget is told to rise, and this target goes Idle, which RandomRotate reads
 * through IsTargetIdle. The static instance set in Awake is how both other classes find it.
 */
using UnityEngine;
using CEnums;

public class TranslatingTarget : MonoBehaviour
{
	enum TargetState
	{
		Idle,
		GoUp,
		Up,
		GoDown,
	}

	public ParticleSystem m_waterDrops;

	
	float m_currentAngle = 0;
	float m_x = 0;
	float m_y = 0;

	int m_hamsterHits = 0;
	int m_nextTriggerCount = 4;
	GameObject m_dequeueHamster;

	public float m_moveSpeed = 15;
	public int m_radius = 10;

	bool m_isIdle = false;
	bool m_stopped = false;

	float m_targetZPos = -14f;

	TargetState m_state;

	// Use this for initialization
	void Start()
	{
		// Starts in GoUp without calling ChangeState, so no animation is started here; Update
		// moves to Up as soon as the root animation is not playing.
		m_state = TargetState.GoUp;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!m_stopped)
		{
			m_x = m_radius * Mathf.Cos(m_currentAngle);
			m_y = m_radius * Mathf.Sin(m_currentAngle);
			transform.localPosition = new Vector3(m_x, m_y, m_targetZPos);
			// Degrees per second converted to radians: at 15 the target completes a loop of radius
			// 10 every 24 seconds.
			m_currentAngle += m_moveSpeed * Mathf.Deg2Rad * Time.deltaTime;
		}
		
		switch (m_state)
		{
		case TargetState.Idle:
			break;
		case TargetState.GoUp:
			if (!transform.root.animation.isPlaying)
			{
				transform.root.GetComponent<AudioClipPlayer>().enabled = true;
				ChangeState(TargetState.Up);
			}
			break;
		case TargetState.Up:
			break;
		case TargetState.GoDown:
			if (!transform.root.animation.isPlaying)
			{
				transform.root.GetComponent<AudioClipPlayer>().enabled = false;
				RevolvingTarget.GetInstance().SignalGoUp();
				ChangeState(TargetState.Idle);
			}
			break;
		}
	}
	
	public void AddHamsterToQueue(GameObject hamster)
	{
		m_hamsterHits++;
		if(m_hamsterHits == m_nextTriggerCount)
		{
			SignalGoDown();
			m_nextTriggerCount += 4;
		}
	}

	public void SignalGoUp()
	{
		ChangeState(TargetState.GoUp);
	}
	
	public void SignalGoDown()
	{
		ChangeState(TargetState.GoDown);
	}

	static TranslatingTarget m_instance = null;

	void Awake()
	{
		m_instance = this;
	}

	public static TranslatingTarget GetInstance()
	{
		return m_instance;
	}

	public bool IsTargetIdle()
	{
		return m_isIdle;
	}

	public void StopAnimations()
	{
		m_stopped = true;
		transform.parent.animation["RotateTarget"].speed = 0.0f;
		transform.parent.animation["DownTarget"].speed = 0.0f;
		transform.root.animation["UpTarget"].speed = 0.0f;
		transform.root.animation["DownTarget"].speed = 0.0f;
	}

	void ChangeState(TargetState state)
	{
		switch (state)
		{
		case TargetState.Idle:
			m_isIdle = true;
			break;
		case TargetState.GoUp:
			transform.root.animation.Play("UpTarget");
			m_isIdle = false;
			m_waterDrops.Play();
			break;
		case TargetState.Up:
			break;
		case TargetState.GoDown:
			transform.root.animation.Play("DownTarget");
			break;
		}
		m_state = state;
	}
}
