/*
 * Runs a paused parachute tutorial. Start freezes Time.timeScale and shows the parachute count.
 * The first advance resumes time, spends a parachute, switches to the parachute camera and starts
 * WaitForTiltTutorial. That coroutine waits 1.5 s, shows the next screen, refreezes time and
 * starts WaitForOK, which reveals the OK button after m_minDisplayTime of real time. Update keeps
 * the button hidden until m_showOK is set. Advancing past the last screen restores a time scale of
 * 1 and switches to the HUD.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ParachuteTutorial : GUIViewButtonEventList
{	
	private float m_displayedTime = 0.0f;
	public float m_minDisplayTime = 2.0f;
	
	private bool m_showOK = false;
	
	private int m_currentIndex = 0;
	
	private AudioClipPlayer m_audioClipPlayer = null;
	
	public GUIViewTexture m_border = null;
	public GUIViewTexture m_highlight = null;
	public GUIViewTexture m_btnTexture = null;
	public Texture m_greyBtnTexture = null;
	public GUIViewTexture[] m_tutorialScreens = null;

	public GUIViewButton m_okBtn = null;
	
	public GUIViewText m_parachuteText = null;
	public GUIViewText m_parachuteTextDark = null;
	
	public void ParachuteButtonPressed(GUIViewButton button)
	{
		AdvanceTutorial();
		button.Toggle = false;
		m_highlight.Toggle = false;
	}
	
	protected override void ProcessToggle()
	{		
		if (Toggle)
		{
			if (AdMobManager.Instance != null) 
			{
				AdMobManager.Instance.HideBannerAd();
			}		
		}
	}
	void Start () 
	{
		Time.timeScale = 0.0f;
		
		int numParachutes = GameManager.GetInstance().GetNumParachutes();
		
		// With no parachutes the label still reads x1.
		if (numParachutes == 0)
		{
			string number = "x1";
			m_parachuteTextDark.DisplayText = number;
			m_parachuteText.DisplayText = number; 
		}
		else
		{	
			string number = "x" + numParachutes;
			m_parachuteTextDark.DisplayText = number;
			m_parachuteText.DisplayText = number; 
		}
		
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		for (int n = 0; n < m_tutorialScreens.Length; n++)
		{
			m_tutorialScreens[n].Toggle = false;
		}
		
		GameManager.GetInstance().SetCurrentTutorial(gameObject);
			
		m_okBtn.Toggle = false;
		m_border.Toggle = true;
		m_tutorialScreens[m_currentIndex].Toggle = true;
	}
	
	void Update () 
	{
		if (m_showOK) 
		{
		}
		else 
		{
			if (m_okBtn.Toggle == true)
			{
				m_okBtn.Toggle = false;
			}
		}
	}
	
	private void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");

		//Next state
		m_tutorialScreens[m_currentIndex].Toggle = false;
		
		++m_currentIndex;
									
		// This is tested before the index-1 branch, so a single-screen tutorial ends on the first
		// advance without spending a parachute.
		if (m_currentIndex == m_tutorialScreens.Length)
		{
			Time.timeScale = 1.0f;
			TutorialComplete();
		}
		else if (m_currentIndex == 1)
		{
            Time.timeScale = 1.0f;
			int parachuteCount = GameManager.GetInstance().DecrementParachuteCount();
			HUD.GetInstance().SetGUIParachuteText("x" + parachuteCount);
			
			GameManager.GetInstance().UseParachuteCam();
			GameManager.GetInstance().GetComponent<BaseScreenTransition>().InstantTransition(FollowCamera.GetInstance().camera);
			
			HUD.GetInstance().ParachuteButtonEnabled(false);
			StartCoroutine(WaitForTiltTutorial());
		}
        else 
		{
			m_tutorialScreens[m_currentIndex].Toggle = true;
		}
	}
	
	private void AdvanceButton(GUIViewButton button)
	{
		AdvanceTutorial();
	}
	
	private void TutorialComplete()
	{
		StatManager.GetInstance().ParachuteTutorialComplete();
		
		GameManager.GetInstance().SetCurrentTutorial(null);	
	
        //Switch to the real HUD
        MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
	}
	
	IEnumerator WaitForTiltTutorial()
	{
		m_btnTexture.guiTexture.texture = m_greyBtnTexture;
		
		string number = "x" + GameManager.GetInstance().GetNumParachutes();
		m_parachuteTextDark.DisplayText = number;
		m_parachuteText.DisplayText = number; 
		
		m_border.Toggle = false;
		
		// WaitForSeconds uses scaled time, so this wait runs at the 1.0 time scale set just before
		// the coroutine started.
		yield return new WaitForSeconds(1.5f);	
		m_border.Toggle = true;
		
		m_showOK = true;
		
		// WaitForOK runs up to its first yield right here, so the 0.0001 time scale it sets is
		// replaced by the 0 set at the end of this method.
		StartCoroutine(WaitForOK());
		
		m_okBtn.Toggle = false;
		
		m_displayedTime = 0.0f;
		
		m_tutorialScreens[m_currentIndex].Toggle = true;
		
		Time.timeScale = 0.0f;
	}
	
	IEnumerator WaitForOK()
	{
		Time.timeScale = 0.0001f;
		
		float waitEndTime = Time.realtimeSinceStartup + m_minDisplayTime;

    	// Real time is used because scaled timers barely advance with the time scale near zero.
    	while (Time.realtimeSinceStartup < waitEndTime)
		{
         	yield return null;
		}
		
		// The button appears only if the game has not ended meanwhile and it is not already
		// showing.
		if (!GameManager.GetInstance().GameEnded() && !m_okBtn.Toggle)
		{
			m_okBtn.Toggle = true;
		}
	}
}
