/*
 * Once FadeOut is called, lowers the emission rate linearly from 50 to 0 over m_secondsToFade
 * seconds, rounding it each frame, then destroys the object when the rate reaches zero.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
	private bool m_fadeOut = false;
	private float m_t = 0.0f;
	private float m_secondsToFade = 3.0f;
	
	void Update ()
	{
		if (m_fadeOut)
		{
			FadingOut();
		}
	}
	
	public void FadeOut ()
	{		
		m_fadeOut = true;
	}
	
	private void FadingOut ()
	{		
		m_t += Time.deltaTime / m_secondsToFade;
		float rate = Mathf.Lerp( 50.0f, 0.0f, m_t );
		particleSystem.emissionRate = Mathf.RoundToInt( rate );
		
		if( rate == 0.0f )
			Destroy( gameObject );
	}
}
