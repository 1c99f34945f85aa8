/*
 * Fades the alpha of a set of GUI textures over a set duration as a coroutine transition: it turns
 * on the starting controller and every texture, changes their alpha a little each frame, and
 * clears TransitionActivated when the fade ends.
 */
using UnityEngine;
using System.Collections;

public class TMFadeIn : GUIViewTransition 
{
	[SerializeField]
	private float m_fadeDuration = 1f;

	private float m_startAlpha = 1f;

	public GUIViewTexture[] m_fadeTextures;

	private float m_currentAlpha;

	private float m_endAlpha;

	private float m_currentTime;

	[SerializeField]
	private GUIViewController m_startingController;

	public bool m_shouldLoadAssets;

	//linearly transition the alphas of the fade textures from start to end values
	protected override System.Collections.IEnumerator Run()
	{
		//Reset timer
		m_currentTime = 0f;

		float _t = 0f;

		if(m_startingController != null)
		{
			m_startingController.Toggle = true;
		}

		for(int i = 0; i < m_fadeTextures.Length; i++)
		{
			m_fadeTextures[i].Toggle = true;
		}

		while(_t < 1f)
		{
			m_currentTime += Time.deltaTime;
			// Mathf.Lerp clamps _t to 0..1, so the last frame, where _t can pass 1, writes exactly
			// the end alpha. For example, going from 1 to 0 over 1 s with 0.4 s frames gives
			// alphas 0.6, 0.2, then 0.
			_t = m_currentTime / m_fadeDuration;

			m_currentAlpha = Mathf.Lerp(m_startAlpha, m_endAlpha, _t);

			for(int i = 0; i < m_fadeTextures.Length; i++)
			{
				Color newColor = m_fadeTextures[i].TextureColor;
				newColor.a = m_currentAlpha;
				m_fadeTextures[i].TextureColor = newColor;
			}

			// Waits one frame per pass, so Time.deltaTime adds up the time of each frame.
			yield return new WaitForEndOfFrame();
		}

		TransitionActivated = false;
	}
}
