/*
 * Pause overlay for the minigame. It freezes time and locks the cannon on enable. BackToGame
 * reverses both and returns to the HUD. Which buttons show depends on the platform.
 */
using UnityEngine;

public class PauseMinigameMenu : GUIViewButtonEventList
{
	public VAimCannon m_cannon = null;
	
	public GUIViewButton m_selectCourseBtn = null;
	public GUIViewButton m_leaderboardBtn = null;
	public GUIViewButton m_replayBtn = null;

	
	/// <summary>
	/// The banner ad follows the menu's visibility.
	/// </summary>
	protected override void ProcessToggle()
	{
		if (AdMobManager.Instance != null)
		{
			if (Toggle)
			{
				AdMobManager.Instance.ShowBannerAd();			
			}
			else
			{
				AdMobManager.Instance.HideBannerAd();
			}
		}
	}
	void Awake()
	{
		// The web player shows only Replay. Other platforms hide Replay.
		if (Application.isWebPlayer)
		{
			m_selectCourseBtn.gameObject.SetActive(false);
			m_leaderboardBtn.gameObject.SetActive(false);
			m_replayBtn.gameObject.SetActive(true);
		}
		else
		{
			m_replayBtn.gameObject.SetActive(false);
		}
		
		// The leaderboard button is hidden on every platform, overriding the branch above.
		m_leaderboardBtn.gameObject.SetActive(false);
	}
	void Start () 
	{
	}
	
	void OnEnable()
	{		
		Time.timeScale = 0.0f;
		
		if (m_cannon != null)
		{
			m_cannon.SetCanFire(false);
			
			// The rotation lock is released only in BackToGame. The other exits load a scene
			// instead.
			m_cannon.LockCannonRotation(true);
		}
	}
	
	public void SelectCourseScreen(GUIViewButton button)
	{
		Time.timeScale = 1.0f;
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);

		if (AdMobManager.Instance != null) 
		{
			AdMobManager.Instance.ShowInterstitialAd();
		}
	}
	
	public void Replay(GUIViewButton button)
	{	
		Time.timeScale = 1.0f;
		// The current level reloads at once, without the fade used by SelectCourseScreen.
		Application.LoadLevel (Application.loadedLevel);
	}
	
	public void SelectLeaderboard(GUIViewButton button)
	{
	}
	
	public void BackToGame(GUIViewButton button)
	{	
		Time.timeScale = 1.0f;
		
		if (m_cannon != null)
		{
			m_cannon.SetCanFire(true);
			
			m_cannon.LockCannonRotation(false);

		}

        //Switch to the real HUD
        MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
	}

}
