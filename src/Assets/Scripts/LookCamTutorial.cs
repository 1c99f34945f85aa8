/*
 * Runs a step-by-step camera tutorial. Each AdvanceTutorial call hides the current screen, moves
 * m_currentIndex on and swaps which FreeLookCamera tutorial mode is enabled: free look at step 0,
 * then look-around, rotate and return at steps 1 to 3. Reaching the end of m_tutorialScreens
 * clears the GameManager's current tutorial, switches to the HUD controller, records completion
 * and lets the cannon fire. ShowCurrentHelp and HideCurrentHelp show or hide the current step
 * without changing it.
 */
using UnityEngine;

public class LookCamTutorial : GUIViewButtonEventList
{	
	private int m_currentIndex = 0;
	private AudioClipPlayer m_audioClipPlayer = null;
	
	public GUIViewTexture m_border = null;
	public GUIViewTexture[] m_tutorialScreens = null;
	
	/// <summary>
	/// Set in Awake, so GetInstance returns null until an instance has woken, and a later instance
	/// replaces an earlier one.
	/// </summary>
	public static LookCamTutorial m_instance = null;
	
	protected override void ProcessToggle()
	{		
	}
	void Awake()
	{
		m_instance = this;
	}
	void Start () 
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		// Every screen starts hidden and inactive, so only the screen at index 0 is shown below.
		for (int n = 0; n < m_tutorialScreens.Length; n++)
		{
			m_tutorialScreens[n].Toggle = false;
			m_tutorialScreens[n].gameObject.SetActive(false);
		}
		
		GameManager.GetInstance().SetCurrentTutorial(gameObject);
			
		m_border.Toggle = true;
		m_tutorialScreens[m_currentIndex].Toggle = true;
		m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
			
		FreeLookCamera.GetInstance().SetTutorialEnableFreeLook(true);
		
		GameManager.GetInstance().GetCannon().SetCanFire(true);
	}
	
	public void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");
		
		//Next state
		m_tutorialScreens[m_currentIndex].Toggle = false;
		m_tutorialScreens[m_currentIndex].gameObject.SetActive(false);
		
		++m_currentIndex;
		// Each step disables the previous camera mode before enabling the next, so only one
		// tutorial mode is on at a time.
		if (m_currentIndex == 1)
		{
			FreeLookCamera.GetInstance().SetTutorialEnableFreeLook(false);
			FreeLookCamera.GetInstance().SetTutorialLookAround(true);

			m_border.Toggle = true;
			m_tutorialScreens[m_currentIndex].Toggle = true;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
		}
		else if (m_currentIndex == 2)
		{
			FreeLookCamera.GetInstance().SetTutorialLookAround(false);
			FreeLookCamera.GetInstance().SetTutorialRotate(true);
			
			m_border.Toggle = true;
			m_tutorialScreens[m_currentIndex].Toggle = true;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
		}
		else if (m_currentIndex == 3)
		{
			FreeLookCamera.GetInstance().SetTutorialRotate(false);
			FreeLookCamera.GetInstance().SetTutorialReturn(true);
			
			m_border.Toggle = true;
			m_tutorialScreens[m_currentIndex].Toggle = true;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
		}
		
		// This is tested after the step branches. With four screens, the fourth call moves the
		// index to 4 and ends the tutorial. In any other case the new screen's Toggle is set
		// again.
		if (m_currentIndex == m_tutorialScreens.Length)
		{
			FreeLookCamera.GetInstance().SetTutorialReturn(false);
			
			GameManager.GetInstance().SetCurrentTutorial(null);	
		
            //Switch to the real HUD
            MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
			
			StatManager.GetInstance().LookCamTutorialComplete();
			GameManager.GetInstance().GetCannon().SetCanFire(true);
		}
		else
		{
			m_tutorialScreens[m_currentIndex].Toggle = true;
		}
	}
	
	//Functions used to help fade in and out the game to perform quick tasks
	public void ShowCurrentHelp()
	{
		m_border.Toggle = true;
		m_tutorialScreens[m_currentIndex].Toggle = true;
		m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
	}
	public void HideCurrentHelp()
	{
		m_border.Toggle = false;
		m_tutorialScreens[m_currentIndex].Toggle = false;
		m_tutorialScreens[m_currentIndex].gameObject.SetActive(false);
	}
	
	public static LookCamTutorial GetInstance()
	{
		return m_instance;	
	}
}
