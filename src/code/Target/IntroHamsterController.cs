/*
 * Runs the intro animation for the hamster at the cannon. Start waits two seconds in a coroutine,
 * has the minigame manager play the start sound, then plays the pop-out clip. Update polls the
 * Animation component each frame: once a clip ends it picks a random idle clip, counts down a
 * random wait and plays a random personality clip, looping until an outside call to SignalLoad
 * plays the load clip. When that clip ends, it turns the cannon to its first shot, starts the aim
 * camera's blend to its start pose and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class IntroHamsterController : MonoBehaviour {

	private static IntroHamsterController m_instance = null;
	
	private AnimState m_state;
	
	private float m_timer;
	
	private string[] m_personalityAnims = { "CannonSniff", "CannonWink", "CannonSmile" };
	private string[] m_idleAnims = { "CannonIdle", "CannonWinkIdle" };
	
	private int m_waitMin = 3;
	private int m_waitMax = 8;
	
	private enum AnimState
	{
		WaitingToStart,
		PoppingOut,
		Idle,
		PlayingPersonality,
		PoppingIn
	}

	void Awake()
	{
		// The static instance is overwritten by each Awake, so GetInstance returns the last one
		// that woke.
		m_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine( WaitToPopOut() );
	}
	
	// Update is called once per frame
	void Update () {
		switch( m_state )
		{
		case AnimState.WaitingToStart:
			break;
		case AnimState.PoppingOut:
			// Clips are not event-driven here; each state advances when isPlaying turns false.
			if( !animation.isPlaying )
			{
				ChangeState( AnimState.Idle );
			}
			break;
		case AnimState.Idle:
			m_timer -= Time.deltaTime;
			if( m_timer < 0.0f )
			{
				ChangeState( AnimState.PlayingPersonality );
			}
			break;
		case AnimState.PlayingPersonality:
			if( !animation.isPlaying )
			{
				ChangeState( AnimState.Idle );
			}
			break;
		case AnimState.PoppingIn:
			if( !animation.isPlaying )
			{
				TargetMinigameManager.GetInstance().GetCannon().RotateToFirstShot();
				TMAimCamera.GetInstance().BlendToStart();
				// Destroying the object stops Update, so the handoff calls above run only once.
				Destroy( gameObject );
			}
			break;
		}
	}
	
	private void ChangeState( AnimState state )
	{
		switch( state )
		{
		case AnimState.WaitingToStart:
			break;
		case AnimState.PoppingOut:
			animation.Play( "CannonPopOut" );
			break;
		case AnimState.Idle:
			// Both bounds are ints, so the integer overload is used: the wait is a whole 3, 4, 5,
			// 6 or 7 seconds, because the max is exclusive.
			m_timer = UnityEngine.Random.Range( m_waitMin, m_waitMax );
			// An integer Range of 0 to Length gives any valid index, so each idle clip can be
			// chosen.
			animation.CrossFade( m_idleAnims[UnityEngine.Random.Range( 0, m_idleAnims.Length )] );
			break;
		case AnimState.PlayingPersonality:
			animation.CrossFade( m_personalityAnims[UnityEngine.Random.Range( 0, m_personalityAnims.Length )] );
			break;
		case AnimState.PoppingIn:
			animation.Play( "CannonLoad" );
			break;
		}
		
		m_state = state;
	}
	
	public static IntroHamsterController GetInstance()
	{
		return m_instance;
	}
	
	public void SignalStart()
	{
		ChangeState( AnimState.PoppingOut );
	}
	
	public void SignalLoad()
	{
		ChangeState( AnimState.PoppingIn );
	}
	
	IEnumerator WaitToPopOut()
	{
		yield return new WaitForSeconds( 2.0f );
		TargetMinigameManager.GetInstance().PlayStartHamsterSound();
		SignalStart();
	}
}
