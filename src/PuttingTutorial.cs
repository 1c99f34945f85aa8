/*
 * A single-step putting tutorial: Start registers it as the current tutorial, and AdvanceTutorial
 * plays a sound, clears the highlight and the registration, returns to the HUD and records
 * completion.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PuttingTutorial : GUIViewButtonEventList {
	
	public GUIViewTexture m_highlight;
	private AudioClipPlayer m_audioClipPlayer;
	
	protected override void ProcessToggle()
	{
		if(Toggle)
		{ // turning on	
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.HideBannerAd();	
			}
		}
	}
	
	/// <summary>
	/// Needs Start to have cached the audio player first.
	/// </summary>
	public void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");
		m_highlight.Toggle = false;
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("HUD");
		StatManager.GetInstance().PuttingTutorialComplete();
	}
	
	private void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		GameManager.GetInstance().SetCurrentTutorial(gameObject);
	}

	private void Update()
	{
	}
}
