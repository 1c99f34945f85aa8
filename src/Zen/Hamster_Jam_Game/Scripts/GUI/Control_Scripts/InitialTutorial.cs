/*
 * Steps through an array of tutorial screens inside a border, playing the matching sound from
 * m_sounds for each one. The OK button appears only after m_minDisplayTime seconds on the current
 * screen, and only while the game has not ended. Pressing it plays a step sound and advances.
 * After the last screen, the tutorial clears itself from GameManager and switches to the aiming
 * tutorial controller.
 */
using UnityEngine;

public class InitialTutorial : GUIViewButtonEventList
{
	public GUIViewTexture m_border;
	public GUIViewTexture[] m_tutorialScreens;
	public GUIViewButton m_okBtn;
	/// <summary>
	/// Indexed by the same m_currentIndex as m_tutorialScreens, so it needs at least as many
	/// entries as there are screens.
	/// </summary>
	private string[] m_sounds = new string[]{"CrowdAww_Once", "CrowdOoh_Once", "Hamster_Once", "Cannon_Once", "CannonFire_Once", "CrowdYay_Once"}; 
	
	private int m_currentIndex = 0;

	private AudioClipPlayer m_audioClipPlayer;
	private float m_displayedTime = 0.0f;
	public float m_minDisplayTime = 2.0f;

	protected override void ProcessToggle()
	{
		if(Toggle)
		{
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.HideBannerAd();
			}
		}
	}

	//////////////   EVENTS START   /////////////////       
	void AdvanceButton(GUIViewButton button)
	{
		AdvanceTutorial();
		m_audioClipPlayer.PlaySound("StepComplete_Once");
	}
	//////////////   EVENTS END   /////////////////   

	// Use this for initialization
	void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();

		m_okBtn.Toggle = false;

		for (int i = 0; i < m_tutorialScreens.Length; i++)
		{
			m_tutorialScreens[i].Toggle = false;
		}

		if (GameManager.GetInstance() != null)
		{
			GameManager.GetInstance().SetCurrentTutorial(this.gameObject);
		}

		//Starting a tutorial will show the border and the first screen

		m_border.Toggle = true;
		// Index 0 is used directly here, so m_tutorialScreens must not be empty.
		m_tutorialScreens[m_currentIndex].Toggle = true;
		m_audioClipPlayer.PlaySound(m_sounds[m_currentIndex]);
	}

	// Update is called once per frame
	void Update()
	{
		m_displayedTime += Time.deltaTime;

		// Shows the button after the minimum time and hides it otherwise, including once the game
		// has ended.
		if (m_displayedTime > m_minDisplayTime && GameManager.GetInstance().GameEnded() == false)
		{
			if (m_okBtn.Toggle == false)
			{
				m_okBtn.Toggle = true;
			}
		}
		else
		{
			if (m_okBtn.Toggle == true)
			{
				m_okBtn.Toggle = false;
			}
		}
	}

	void AdvanceTutorial()
	{
		// Resetting the timer gives each new screen its own minimum display time before OK
		// reappears.
		m_displayedTime = 0.0f;
		
		m_tutorialScreens[m_currentIndex].Toggle = false;
		m_currentIndex++;
		
		//End The Tutorial
		if (m_currentIndex == m_tutorialScreens.Length)
		{
			TutorialComplete();
		}
		else
		{
			m_tutorialScreens[m_currentIndex].Toggle = true;
			//play the audio for the tutorial screen
			m_audioClipPlayer.PlaySound(m_sounds[m_currentIndex]);
		}
	}

	void TutorialComplete()
	{
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("AimingTutorialController");
	}
}
