/*
 * Single-step tutorial. Start registers it as the current tutorial and hides OK. Update shows OK
 * once m_minDisplayTime has passed and hides it if the game ends. Advancing plays a sound, turns
 * off tutorial firing, clears the tutorial, switches to the HUD, records completion and allows
 * firing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AvoidObstaclesTutorial : GUIViewButtonEventList 
{
	public GUIViewButton m_okBtn;
	
	private AudioClipPlayer m_audioClipPlayer;
	private float m_displayedTime;
	public float m_minDisplayTime = 2.0f;
	
	public void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");
		
		m_displayedTime = 0;
		GameManager.GetInstance().GetCannon().SetTutorialFire(false);
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("HUD");
		StatManager.GetInstance().AvoidObstaclesTutorialComplete();
		GameManager.GetInstance().GetCannon().SetCanFire(true);
	}
	
	void AdvanceButton (GUIViewButton button)
	{
		AdvanceTutorial();
	}
	
	protected override void ProcessToggle ()
	{
		if (Toggle && AdMobManager.Instance != null)
		{
			AdMobManager.Instance.HideBannerAd();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		m_okBtn.Toggle = false;
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		GameManager.GetInstance().SetCurrentTutorial(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_displayedTime += Time.deltaTime;
		// Time.deltaTime follows the time scale, so this wait is measured in scaled game seconds,
		// not real time.
		if (m_displayedTime > m_minDisplayTime && GameManager.GetInstance().GameEnded() == false)
		{
			if (!m_okBtn.Toggle)
			{
				m_okBtn.Toggle = true;
			}
		}
		else
		{
			if (m_okBtn.Toggle)
			{
				m_okBtn.Toggle = false;
			}
		}
	}
}
