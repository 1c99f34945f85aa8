using UnityEngine;
using System.Collections;

public class FadeOutTransition : GUIViewTransition 
{
	public GUIViewTexture[] m_fadeTextures;
	public float m_fadeDuration = 1;

	private float m_startAlpha = 0.0f;
	private float m_endAlpha = 1.0f;
	private float m_currentAlpha; 

	private float m_currentTime;
	
	protected override IEnumerator Run()
	{
		// Reset the timer.
		m_currentTime = 0.0f;
		float t = 0.0f;

		// Show the blanking texture.
		for (int i = 0; i < m_fadeTextures.Length; i++)
		{
			m_fadeTextures[i].Toggle = true;
		}
		
		while (t < 1.0f)
		{
			// Make a smooth fade inward by a certain factor over time.
			m_currentTime += Time.deltaTime;

			t = m_currentTime / m_fadeDuration;
			m_currentAlpha = Mathf.Lerp(m_startAlpha, m_endAlpha, t);

			// Set the alpha for any textures in the list.
			for (int i = 0; i < m_fadeTextures.Length; i++)
			{
				Color newColor = m_fadeTextures[i].TextureColor;
				newColor.a = m_currentAlpha;
				m_fadeTextures[i].TextureColor = newColor;
			}

			yield return new WaitForEndOfFrame();
		}
		
		SceneTransition.GetInstance().DoLoad();
		GUIViewTransition.TransitionActivated = false;
	}
}
