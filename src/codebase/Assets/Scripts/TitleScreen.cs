/*
 * Title screen that moves on after the first mouse click, or after the StartGame button handler.
 * It waits 1.5 s and then loads the playable title scene if the stats say it has not been shown
 * yet, otherwise the course select screen. Start resets the time scale, and ProcessToggle shows or
 * hides the beta text by a flag.
 */
using UnityEngine;
using System.Collections;


public class TitleScreen : GUIViewButtonEventList
{
	AudioClipPlayer m_player;
	public GUIViewText m_betaText;
	public bool m_shouldShowBeta;
    private bool m_alreadyPressed;

	protected override void ProcessToggle()
	{
		if (Toggle)
		{
			if (m_shouldShowBeta)
			{
				m_betaText.Toggle = true;
			}
			else
			{
				m_betaText.Toggle = false;
				
			}
		}
	}
	
	public void StartGame(GUIViewButton button)
	{
		StartCoroutine(FadeOut());
	}
	
	private IEnumerator FadeOut()
	{
		// Read before the wait, so the scene choice reflects the stats at the moment of the click.
		bool PTSCheck = StatManager.GetInstance().HasShownPlayableTitleScreen();
		
		yield return new WaitForSeconds(1.5f);
		if(!PTSCheck)
		{
			SceneTransition.GetInstance().FadeToLoad("playableTitle", false);
		}
		else
		{
			SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		}
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0) && !m_alreadyPressed)
		{
            // Set first so that later clicks neither replay the sound nor start a second fade
            // coroutine.
            m_alreadyPressed = true;
			m_player.PlaySound("Start_Once");
			StartCoroutine(FadeOut());
		}
	}
	
	void Start()
    {
        m_alreadyPressed = false;
		// WaitForSeconds in FadeOut runs on scaled time, so a time scale left at 0 by an earlier
		// scene would stall the load.
		Time.timeScale = 1.0f;
		m_player = GetComponent<AudioClipPlayer>();
		
		if (FlurryManager.Instance != null)
		{
			FlurryManager.Instance.InitializeFlurry();
		}
	}
}
