/*
 * Drives a paused, multi-screen jalapeno tutorial. Start hides the banner, shows the first screen
 * and freezes time, and each advance hides the current screen and shows the next. Reaching the
 * second screen resumes time and enables the jalapeno, then WaitForTiltHelp lets play run for a
 * few seconds before freezing it again and showing that screen. WaitForOK keeps the OK button
 * hidden for a minimum real-time span. Passing the last screen restores time and hands control
 * back to the HUD.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class PepperTutorial : GUIViewButtonEventList
{
	public GUIViewTexture m_border;
	
	public GUIViewTexture m_btnHighlight;
	
	public GUIViewButton m_okBtn;
	
	public GUIViewButton m_jalBtn;
	
	public GUIViewTexture[] m_tutorialScreens;
	
	public GUIViewText m_jalText;
    public GUIViewText m_jalTextDark;
	
	public GUIViewTexture m_jalBtnTexture;
	public Texture m_jalGreyTexture;
	
	public float m_minDisplayTime = 2.0f;
	
	private int m_currentIndex;
	
	private AudioClipPlayer m_audioClipPlayer;
	
	private bool m_showOK;
	private float m_displayedTime;
	private bool m_alreadyPressed;
	private float m_startPauseTime;
	
	/// <summary>
	/// Acts on the first press only: it advances, then greys out and hides the button, its count
	/// text, the border and the highlight.
	/// </summary>
	public void JalapenoButtonPressed(GUIViewButton button)
	{
		if(!m_alreadyPressed)
		{
			m_alreadyPressed = true;
			AdvanceTutorial();
			m_jalBtn.Toggle = false;
			
			m_jalBtnTexture.guiTexture.texture = m_jalGreyTexture;
			
			m_border.Toggle = false;
			m_btnHighlight.Toggle = false;
			m_jalBtnTexture.Toggle = false;
			m_jalText.Toggle = m_jalTextDark.Toggle = false;
		}
	}
	
	protected override void ProcessToggle()
	{
		if(Toggle)
		{ // turning on	
		}
	}
	
	private void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		if(AdMobManager.Instance != null)
		{
			AdMobManager.Instance.HideBannerAd();	
		}
		
		for(int i = 0; i < m_tutorialScreens.Length; i++)
		{
			m_tutorialScreens[i].Toggle = false;	
		}
		
		GameManager.GetInstance().SetCurrentTutorial(gameObject);
		
		m_border.Toggle = true;
		m_tutorialScreens[m_currentIndex].Toggle = true;
		
		// Shows x1 when the count is zero, otherwise the actual count.
		int jals = GameManager.GetInstance().GetNumJalapenos();
		if (jals == 0) {
			m_jalText.DisplayText = 
			m_jalTextDark.DisplayText = 
				"x1";
		}
		else {
			m_jalText.DisplayText = 
			m_jalTextDark.DisplayText = 
				"x" + jals;
		}

		m_okBtn.Toggle = false;
        Time.timeScale = 0.0f;
	}
	
	private void Update()
	{
		// Until WaitForTiltHelp sets m_showOK, the OK button is forced off every frame.
		if(m_showOK){
		}
		else
		{
			if(m_okBtn.Toggle == true)
			{
				m_okBtn.Toggle = false;
			}
		}
	}
	
	private void AdvanceTutorial()
	{
		Debug.Log("Tutorial Advanced!");	
		m_displayedTime = 0.0f;
		if(m_audioClipPlayer != null)
		{
			m_audioClipPlayer.PlaySound("StepComplete_Once");
		}
		
		if(m_tutorialScreens[m_currentIndex] != null)
		{
			m_tutorialScreens[m_currentIndex].Toggle = false;
		}
		
		m_currentIndex++;
		
		// Passing the last screen ends the tutorial. Index 1 is a special case: its screen appears
		// only after WaitForTiltHelp, not here.
		if(m_currentIndex == m_tutorialScreens.Length)
		{
            Time.timeScale = 1.0f;
			TutorialComplete();
		}
		else if(m_currentIndex == 1)
		{
            Time.timeScale = 1.0f;
			if(JalapenoController.GetInstance() != null)
			{
				JalapenoController.GetInstance().EnableJalapeno(true);
			}
			
			StartCoroutine(WaitForTiltHelp());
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
		StatManager.GetInstance().PepperTutorialComplete();
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("HUD");
	}
	
	private IEnumerator WaitForTiltHelp()
		{
			m_border.Toggle = false;
			// Waits in scaled time, so the 6.5 seconds pass while play runs at normal speed.
			yield return new WaitForSeconds(6.5f);
            Time.timeScale = 0.0f;
			m_border.Toggle = true;
			m_showOK = true;
			StartCoroutine(WaitForOK());
			m_startPauseTime = Time.time;
			m_okBtn.Toggle = false;
			m_displayedTime = 0.0f;
			m_tutorialScreens[m_currentIndex].Toggle = true;
		}
	
	private IEnumerator WaitForOK()
	{
		// Replaces the zero time scale that WaitForTiltHelp just set, since a started coroutine
		// runs straight to its first yield. The wait uses real time because scaled time barely
		// moves.
		Time.timeScale = 0.0001f;
		float waitEndTime = Time.realtimeSinceStartup + m_minDisplayTime;
		while(Time.realtimeSinceStartup < waitEndTime){
			yield return null;
		}
        // OK appears only if the game has not ended.
        if (!GameManager.GetInstance().GameEnded()
        && !m_okBtn.Toggle) {
            m_okBtn.Toggle = true;
        }
	}
}
