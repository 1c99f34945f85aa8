/*
 * Shows a single tutorial screen whose OK button appears after m_minDisplayTime seconds while the
 * game has not ended. Pressing it clears the current tutorial, returns to the HUD, turns off the
 * jalapeno, parachute and glue buttons, records the tutorial as complete and lets the cannon fire.
 */
using UnityEngine;

public class KatKillTutorial : GUIViewButtonEventList
{
	public GUIViewButton m_okBtn;

	private AudioClipPlayer m_player;
	private float m_displayedTime = 0.0f;
	public float m_minDisplayTime = 2.0f;

	protected override void ProcessToggle()
	{

	}

	void Start()
	{
		m_okBtn.Toggle = false;
		m_player = GetComponent<AudioClipPlayer>();
		// Registering the tutorial here is undone in AdvanceTutorial by passing null.
		GameManager.GetInstance().SetCurrentTutorial(this.gameObject);
	}

	void Update()
	{
		m_displayedTime += Time.deltaTime;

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
		m_player.PlaySound("StepComplete_Once");
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("HUD");
		HUD.GetInstance().JalapenoButtonEnabled(false);
		HUD.GetInstance().ParachuteButtonEnabled(false);
		HUD.GetInstance().GlueButtonEnabled(false);
		StatManager.GetInstance().KatKillTutorialComplete();
		GameManager.GetInstance().GetCannon().SetCanFire(true);
	}

	//////////////   EVENTS START   /////////////////       
	void AdvanceButton(GUIViewButton button)
	{
		AdvanceTutorial();
	}
}
