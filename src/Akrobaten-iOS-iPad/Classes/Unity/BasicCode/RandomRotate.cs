/*
 * Flips a ring at random intervals: it waits a random number of seconds, plays the RotateRing
 * animation, and waits again once that animation stops. While TranslatingTarget reports itself
 * idle, the Animation component is switched off, which holds the flip in place. The sound helpers
 * each stop the other clip before starting their own.
 */
using UnityEngine;

public class RandomRotate : MonoBehaviour
{
	enum RingState
	{
		Waiting,
		Flipping
	}

	float m_waitTime;

	public int waitMin = 10;
	public int waitMax = 15;

	AudioClipPlayer m_audioClipPlayer;

	RingState m_state;

	void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_state = RingState.Waiting;
		// Integer Random.Range excludes the maximum, so with the defaults of 10 and 15 the wait is
		// 10 to 14 whole seconds.
		m_waitTime = Random.Range(waitMin, waitMax);
	}
	
	void Update()
	{
		if (TranslatingTarget.GetInstance().IsTargetIdle())
			animation.enabled = false;
		else
			animation.enabled = true;

		switch (m_state)
		{
			case RingState.Flipping:
				if (!animation.isPlaying)
				{
					ChangeState(RingState.Waiting);
				}
				break;
			case RingState.Waiting:
				m_waitTime -= Time.deltaTime;

				if (m_waitTime < 0)
				{
					m_waitTime = Random.Range(waitMin, waitMax);
					ChangeState(RingState.Flipping);
				}
				break; 
		}
	}

	void PlayWiggleSound()
	{
		m_audioClipPlayer.StopSound("Flip_Once");
		m_audioClipPlayer.PlaySound("Wiggle_Loop");
	}

	void PlayFlipSound()
	{
		m_audioClipPlayer.StopSound("Wiggle_Loop");
		m_audioClipPlayer.PlaySound("Flip_Once");
	}

	void PlayLockSound()
	{
		m_audioClipPlayer.PlaySound("TargetLock_Once");
	}

	public void StopAnimations()
	{
		animation["RotateRing"].speed = 0.0f;
	}

	void ChangeState(RingState state)
	{
		switch (state)
		{
			case RingState.Flipping:
				animation.Play("RotateRing");
				break;
			case RingState.Waiting:
				break;
		}

		m_state = state;
	}
}
