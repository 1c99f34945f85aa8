using UnityEngine;

public class AudioFade : MonoBehaviour {

	private AudioState m_state; // the current audio state

	public float m_fadeOutRate = 0.2f; // the rate at which to fade out
	public float m_fadeInRate = 0.2f; // the rate at which to fade in

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		switch( m_state )
		{
		case AudioState.Muted:
			break;
		case AudioState.Normal:
			break;
		case AudioState.FadeOut:
			audio.volume -= m_fadeOutRate * Time.deltaTime;
			if( audio.volume <= 0.0f )	// if we are all the way muted...
			{
				ChangeState( AudioState.Muted );	// ... change the audio state to muted ...
			}
			break;
		case AudioState.FadeIn:
			audio.volume += m_fadeInRate * Time.deltaTime;
			if( audio.volume >= 1.0f )	// if we are all the way faded in...
			{
				ChangeState( AudioState.Normal ); // ... change the audio state to normal ...
			}
			break;
		}
	}

	// changes the current audio state
	private void ChangeState( AudioState state )
	{
		// leave out any actions for muted/normal to confirm to proper state transition
		switch( state )
		{
		case AudioState.Muted:
			break;
		case AudioState.Normal:
			break;
		case AudioState.FadeOut:
			break;
		case AudioState.FadeIn:
			break;
		}
		
		m_state = state;
	}

	// immediately jump the volume to 1.0f
	public void ImmediateFullVolume()
	{
		audio.volume = 1.0f;
	}

	// immediately jump the volume to 0.0f
	public void ImmediateMute()
	{
		audio.volume = 0.0f;
	}
	
	// adjust volume based on amount set in m_fadeOutRate until volume = 0.0f
	public void FadeOut()
	{
		ChangeState( AudioState.FadeOut );
	}
	
	// adjust volume based on amount set in m_fadeInRate until volume = 1.0f
	public void FadeIn()
	{
		ChangeState( AudioState.FadeIn );
	}

	// states of audio objects
	private enum AudioState
	{
		Muted,
		Normal,
		FadeOut,
		FadeIn
	}
}
