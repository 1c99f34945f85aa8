/*
 * Steps through a sequence of tutorial screens and only lets the player advance once each screen
 * has been shown long enough. Start hides every screen except index 0, and Update keeps the OK
 * button enabled only after m_minDisplayTime seconds while the game has not ended. AdvanceButton
 * swaps in the next screen and plays a sound. After the last screen it clears the current
 * tutorial, switches to the HUD, records the stat and lets the cannon fire.
 */
using UnityEngine;

public class AimHintTutorialController : GUIViewButtonEventList {

	public GUIViewButton m_okBtn;
	public GUIViewTexture[] m_tutorialScreens;
	public float m_minDisplayTime = 2.0f;

	private int m_currentIndex = 0;
	private AudioClipPlayer m_player;

	private float m_displayedTime;
	
	protected override void ProcessToggle()
	{
	}

	// Use this for initialization
	void Start () {
		m_player = GetComponent<AudioClipPlayer>();

		m_okBtn.Toggle = false;

		// The loop starts at 1, so the first screen keeps whatever state it already has and is the
		// one shown.
		for(int i = 1; i < m_tutorialScreens.Length; ++i) {

			m_tutorialScreens[i].Toggle = false;
			m_tutorialScreens[i].gameObject.SetActive(false);

		}

		GameManager.GetInstance().SetCurrentTutorial(gameObject);

	}

	void Update() {

		m_displayedTime += Time.deltaTime;
		// The button's Toggle is written only when it changes, not every frame.
		if(m_displayedTime > m_minDisplayTime && GameManager.GetInstance().GameEnded() == false) {

			if(m_okBtn.Toggle == false) {
				m_okBtn.Toggle = true;
			}
		} else {

			if(m_okBtn.Toggle == true) {
				m_okBtn.Toggle = false;
			}
		}
	}

	void AdvanceButton(GUIViewButton button) {
		AdvanceTutorial();
	}

	void AdvanceTutorial() {

		// Resetting the timer makes each following screen wait the full minimum time again.
		m_displayedTime = 0;

		m_player.PlaySound("StepComplete_Once");

		m_tutorialScreens[m_currentIndex].Toggle = false;
		m_tutorialScreens[m_currentIndex].gameObject.SetActive(false);

		m_currentIndex++;

		// The index has already been incremented, so equality means the last screen was just
		// hidden; with 3 screens, the third press moves the index from 2 to 3.
		if(m_currentIndex == m_tutorialScreens.Length) {

			GameManager.GetInstance().SetCurrentTutorial(null);

			// switch to hud controller
			GUIViewCore.Instance.SwitchController("HUD");

			// record stats
			StatManager.GetInstance().AimHintTutorialComplete();


			// enable the cannon
			GameManager.GetInstance().GetCannon().SetCanFire(true);

		} else {

			m_tutorialScreens[m_currentIndex].Toggle = true;
			m_tutorialScreens[m_currentIndex].gameObject.SetActive(true);

		}

	}

}
