/*
 * Tutorial that halts play. Start sets the time scale to 0 and starts a coroutine. The coroutine
 * sets a near-zero scale and waits m_minDisplayTime in real seconds, then shows OK if the game has
 * not ended. Advancing clears the tutorial, switches to the HUD, records completion and restores
 * the time scale to 1.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class BackspinTutorial : GUIViewButtonEventList 
{
	public GUIViewButton m_okBtn;
	
	private AudioClipPlayer m_audioClipPlayer;
	private float m_displayedTime;
	public float m_minDisplayTime = 2.0f;
	
	public void AdvanceTutorial()
	{
		m_audioClipPlayer.PlaySound("StepComplete_Once");

		GameManager.GetInstance().GetCannon().SetTutorialFire(false);
		GameManager.GetInstance().SetCurrentTutorial(null);
		GUIViewCore.Instance.SwitchController("HUD");
		StatManager.GetInstance().BackspinTutorialComplete();
		Time.timeScale = 1.0f;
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
		Time.timeScale = 0.0f;

		m_okBtn.Toggle = false;
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();

		GameManager.GetInstance().SetCurrentTutorial(gameObject);

		StartCoroutine(WaitForOK());
	}

	IEnumerator WaitForOK()
	{
		Time.timeScale = 0.0001f;

		// realtimeSinceStartup ignores the time scale. With m_minDisplayTime at 2, OK appears
		// after about 2 real seconds even though game time barely moves.
		float waitEndTime = Time.realtimeSinceStartup + m_minDisplayTime;
		while (Time.realtimeSinceStartup < waitEndTime)
		{
			yield return null;
		}

		if (GameManager.GetInstance ().GameEnded () == false)
		{
			if (!m_okBtn.Toggle)
			{
				m_okBtn.Toggle = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
