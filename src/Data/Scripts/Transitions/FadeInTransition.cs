using UnityEngine;
using System.Collections;

public class FadeInTransition : GUIViewTransition 
{
	#region Fields

	public GUIViewTexture[] m_fadeTextures;
	public bool m_shouldLoadAssets;

	private float m_currentAlpha;
	private float m_endAlpha;
	
	[SerializeField]
	private GUIViewController m_startingController;

	// How long (in seconds) this fade should take.
	[SerializeField]
	private float m_fadeDuration = 1.0f;
	
	private float m_startAlpha = 1.0f;

	private float m_currentTime;

	#endregion Fields
	
	
	#region GUIViewTransition
	
	/// <summary>
	/// The main coroutine of any transition.
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator Run()
	{
		MonoSingleton<GUIViewInputManager>.Instance.InputIsEnabled = false;

		if (StatManager.GetInstance().ShouldLoadShop() && Application.loadedLevelName == "SelectCourseScreen")
		{
			m_startingController = ShopViewController.GetInstance().transform.parent.GetComponent<GUIViewController>();
		}

		if (m_shouldLoadAssets && ShopItemsController.GetInstance() != null)
		{
			ShopItemsController.GetInstance().StartLoadingAssets();

			//we need to wait for any assets to load before we fade in or else we could see those objects appear for a frame before they get un-toggled
			while (!ShopItemsController.m_didAssetsLoad)
			{
				yield return null;
			}
		}

		// Reset the timer.
		m_currentTime = 0.0f;
		float t = 0.0f;

		// Show the blanking texture.
		if (m_startingController != null)
		{
			m_startingController.Toggle = true;
		}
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
		
		Debug.Log ("FadeInTransition DONE");
		GUIViewTransition.TransitionActivated = false;
		MonoSingleton<GUIViewInputManager>.Instance.InputIsEnabled = true;
	}

	private IEnumerator WaitForAssetLoad()
	{
		while (!ShopItemsController.m_didAssetsLoad)
		{
			yield return null;
		}
	}

	#endregion GUIViewTransition
}
