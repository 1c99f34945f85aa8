/*
 * Steps through m_tutorialScreens. Start shows screen 0 with the aim highlight and enables
 * tutorial rotation. Each AdvanceTutorial call hides the current screen and moves the index
 * forward. Step 2 stops the tutorial rotation, forces the projector on and arms the OK button.
 * Step 3 enables tutorial firing and the fire highlight and disarms OK. When the index reaches the
 * array length, the cannon is restored, the tutorial is cleared, the HUD takes over and completion
 * is recorded. Update shows OK only while armed, after m_minDisplayTime, and before the game ends.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AimingTutorial : GUIViewButtonEventList 
{
	public float m_minDisplayTime = 2.0f;
	public GUIViewTexture m_border;
	public GUIViewButton m_okBtn;
	public GUIViewTexture m_aimHighlight;
	public GUIViewTexture m_fireHighlight;
	public GUIViewTexture[] m_tutorialScreens;

	private int m_currentIndex = 0;
	private AudioClipPlayer m_audioClipPlayer;
	private float m_displayedTime;
	private bool m_showOK = false;

	public void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");

		m_displayedTime = 0;
		m_tutorialScreens[m_currentIndex].Toggle = false;
		++m_currentIndex;
		// At step 1, the border, the aim highlight and screen 1's GameObject are switched off. The
		// Toggle at the end of this method still sets screen 1 on.
		if (m_currentIndex == 1)
		{
			m_tutorialScreens[m_currentIndex].Toggle = false;
			m_border.Toggle = false;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(false);
			m_aimHighlight.Toggle = false;
		}

		if (m_currentIndex == 2)
		{
			m_showOK = true;
			GameManager.GetInstance().GetCannon().SetTutorialRotate(false);
			GameManager.GetInstance().GetCannon().ForceProjectorOn(true);
			
			m_tutorialScreens[m_currentIndex].Toggle = true;
			m_border.Toggle = true;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);
		}
		else if (m_currentIndex == 3)
		{
			m_showOK = false;
			GameManager.GetInstance().GetCannon().SetTutorialFire(true);
			m_fireHighlight.Toggle = true;
		}

		// This check comes after the step branches. With 4 screens, the call that reaches index 4
		// ends the tutorial and returns before it can index past the array.
		if (m_currentIndex == m_tutorialScreens.Length)
		{
			GameManager.GetInstance().GetCannon().ForceProjectorOn(false);
			GameManager.GetInstance().GetCannon().SetTutorialFire(false);
			GameManager.GetInstance().SetCurrentTutorial(null);
			GUIViewCore.Instance.SwitchController("HUD");
			StatManager.GetInstance().InitialTutorialComplete();
			GameManager.GetInstance().GetCannon().SetCanFire(true);
			return;
		}

		m_tutorialScreens[m_currentIndex].Toggle = true;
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
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();

		m_okBtn.Toggle = false;
		for (int index = 0; index < m_tutorialScreens.Length; ++index)
		{
			m_tutorialScreens[index].Toggle = (index == m_currentIndex);
		}
		m_aimHighlight.Toggle = true;
		m_fireHighlight.Toggle = false;
		
		// The guard lets Start run without a GameManager instance, as can happen under
		// ExecuteInEditMode in the editor.
		if (GameManager.GetInstance() != null)
		{
			GameManager.GetInstance().SetCurrentTutorial(gameObject);
			GameManager.GetInstance().GetCannon().SetTutorialRotate(true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_showOK)
		{
			m_displayedTime += Time.deltaTime;
			// m_displayedTime resets on each advance, so OK reappears only after m_minDisplayTime
			// seconds of the current step.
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
		else
		{
			if (m_okBtn.Toggle)
			{
				m_okBtn.Toggle = false;
			}
		}
	}

}
