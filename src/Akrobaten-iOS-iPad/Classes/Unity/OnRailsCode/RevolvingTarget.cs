/*
 * Spins a target about its local z axis and raises or lowers it with the root object's UpTargetRT
 * and DownTargetRT animations, taking turns with TranslatingTarget. Every fourth hamster hit sends
 * it down, and that also tells TranslatingTarget to come up. TranslatingTarget signals this one up
 * after its own descent ends. Nothing runs unless the active GUI controller is named HUD, and the
 * static instance is how the other target reaches it.
 */
using UnityEngine;
using CEnums;

public class RevolvingTarget : MonoBehaviour
{
	enum RTargetState
	{
		Idle,
		GoUp,
		Up,
		GoDown
	}

	public float m_speed = 2.0f;
	
	Vector3 m_rotation = new Vector3(0, 0, 4);
	public ParticleSystem m_waterDrops;

	int m_hamsterHits = 0;
	int m_nextTriggerCount = 4;
	GameObject m_rDequeueHamster;

	bool m_stopped = false;

	RTargetState m_state;
		
	// Use this for initialization
	void Start()
	{
		m_state = RTargetState.Idle;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "HUD") return;

		if (!m_stopped)
		{
			// Not scaled by frame time: with the defaults the target turns 4 × 2 = 8 degrees every
			// frame.
			transform.Rotate(m_rotation * m_speed);
		}

		switch (m_state)
		{
		case RTargetState.Idle:
			break;
		case RTargetState.GoUp:
			if (!transform.root.animation.isPlaying)
			{
				ChangeState(RTargetState.Up);
			}
			break;
		case RTargetState.Up:
			break;
		case RTargetState.GoDown:
			if (!transform.root.animation.isPlaying)
			{
				ChangeState(RTargetState.Idle);
			}
			break;
		} 
	}

	public void AddHamsterToQueue(GameObject hamster)
	{
		m_hamsterHits++;
		// The threshold then moves on by four, so descents happen on hits 4, 8, 12 and so on.
		if(m_hamsterHits == m_nextTriggerCount)
		{
			SignalGoDown();
			m_nextTriggerCount += 4;
		}
	}

	public void SignalGoUp()
	{
		ChangeState(RTargetState.GoUp);
	}

	public void SignalGoDown()
	{
		ChangeState(RTargetState.GoDown);
	}

	public void StopAnimations()
	{
		m_stopped = true;
		transform.parent.animation["RotateTarget"].speed = 0.0f;
		transform.root.animation["UpTargetRT"].speed = 0.0f;
		transform.root.animation["DownTargetRT"].speed = 0.0f;
	}

	void ChangeState(RTargetState state)
	{
		switch (state)
		{
		case RTargetState.Idle:
			break;
		case RTargetState.GoUp:
			transform.root.animation.Play("UpTargetRT");
			m_waterDrops.Play();
			break;
		case RTargetState.GoDown:
			transform.root.animation.Play("DownTargetRT");
			TranslatingTarget.GetInstance().SignalGoUp();
			break;
		}
		m_state = state;
	}

	static RevolvingTarget m_instance = null;

	void Awake()
	{
		m_instance = this;
	}

	public static RevolvingTarget GetInstance()
	{
		return m_instance;
	}
}
