/*
 * Pause overlay for the main game. Enabling it mutes audio, blocks cannon firing and sets the time
 * scale to zero. The button handlers either restore play or leave the scene. Every exit sets the
 * time scale back to 1 and, except BackToGame, unpauses audio first, because both settings are
 * global and stay set after the scene changes.
 */
using UnityEngine;

public class PauseMenuController : GUIViewButtonEventList
{
	public GUIViewText m_pauseText = null;
	public GUIView m_pauseView = null;
	public GUIView m_confirmationView = null;

	/// <summary>
	/// Countdown for the pause text flash, in frames rather than seconds.
	/// </summary>
	public float m_flashTimer = 0.5f;
	
	protected override void ProcessToggle()
	{
		// Showing the menu also closes any open confirmation view and shows a banner ad.
		if (Toggle)
		{
			m_confirmationView.Toggle = false;

			if (AdMobManager.Instance != null) 
			{
				AdMobManager.Instance.ShowBannerAd();
			}
		}
	}
	
	void OnEnable()
	{
    	AudioListener.pause = true; 

		if (GameManager.GetInstance().GetCannon() != null)
		{
			GameManager.GetInstance().GetCannon().SetCanFire(false);
		}

		Time.timeScale = 0.0f;
	}
	
	void Update()
	{
		if (m_pauseView.Toggle)
		{
			// A fixed step per frame is used because Time.deltaTime is zero while the time scale
			// is 0. From 0.5, the text toggles about every 50 frames.
			m_flashTimer -= 0.01f;
			
			if (m_flashTimer < 0.0f)
			{
				// The dark text copy gets the same new value, so both layers flash together.
				m_pauseText.Toggle = m_pauseText.GetComponent<TextReaction>().GetDarkText().Toggle = !m_pauseText.Toggle;
				m_flashTimer = 0.5f;
			}
		}
	}
	
	
	public void SelectCourseScreen(GUIViewButton button)
	{
		Time.timeScale = 1.0f;
    	AudioListener.pause = false; 
		
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		
		if (AdMobManager.Instance != null) 
		{
			AdMobManager.Instance.ShowInterstitialAd();
		}
	}
	
	public void ShowConfirmation(GUIViewButton button)
	{
		m_pauseView.Toggle = false;
		m_confirmationView.Toggle = true;
		m_pauseText.Toggle = false;
	}
	
	public void Yes(GUIViewButton button)
	{
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		// The shop flag is set before the scene load starts, so the next screen can read it.
		StatManager.GetInstance().SetShouldLoadShop(true);
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
	}
	
	public void No(GUIViewButton button)
	{
		m_pauseView.Toggle = true;
		m_confirmationView.Toggle = false;
	}
	
	public void Replay(GUIViewButton button)
	{	
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		SceneTransition.GetInstance().FadeToLoad(Application.loadedLevelName, false);
	}
	
	public void BackToGame(GUIViewButton button)
	{	
		Time.timeScale = 1.0f;
		
		// Firing is re-enabled only when neither a HamsterTracker nor a Putting instance exists.
		if( GameManager.GetInstance().GetCannon() != null && 
            HamsterTracker.GetInstance() == null &&
            Putting.GetInstance() == null)
		{
			GameManager.GetInstance().GetCannon().SetCanFire(true);
		}
		
		AudioListener.pause = false; 
		
        //Switch to the real HUD
        MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
		
		HUD.GetInstance().RestoreHUDState();

		if (AdMobManager.Instance != null) 
		{
			AdMobManager.Instance.HideBannerAd();
		}
	}
}
