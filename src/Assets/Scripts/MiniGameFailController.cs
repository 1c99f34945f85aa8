/*
 * When the view is toggled on, it shows a banner ad. About three seconds of scaled game time after
 * updating begins, it zeroes the lives of the target minigame manager, or else the VM one, and
 * switches to the end-game screen.
 */
using UnityEngine;

public class MiniGameFailController : GUIViewButtonEventList
{
	public GameObject[] m_animatedObjects;
	float m_gameOverTimer = 3.0f;
	
	protected override void ProcessToggle()
	{
		if (Toggle)
		{
			if (AdMobManager.Instance != null) 
			{
				AdMobManager.Instance.ShowBannerAd();
			}
		}
	}
	private void Start()
	{
		
	}
	private void Update()
	{
		m_gameOverTimer -= Time.deltaTime;
		
		if (m_gameOverTimer < 0.0f)
		{
			if (TargetMinigameManager.GetInstance() != null)
			{
				TargetMinigameManager.GetInstance().SetLives(0);
			}
			else if (VMManager.GetInstance() != null)
			{
				VMManager.GetInstance().SetLives(0);
			}
			
			MonoSingleton<GUIViewCore>.Instance.SwitchController("EndGameScreen");	
		}
	}
}
