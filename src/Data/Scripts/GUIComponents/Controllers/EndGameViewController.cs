/*
 * End-of-game screen. When it is enabled, it takes the current gameplay camera, stops the shark
 * position updates and the music, plays a game-over sound, and then drifts the camera backward
 * every frame until the timer runs out. Continue reloads the current scene. Replay resets the
 * course and loads its first hole. In whole-course play, Main Menu saves progress and either shows
 * a confirmation panel, whose Ok leads to course selection, or goes there directly.
 */
using UnityEngine;

public class EndGameViewController : GUIViewButtonEventList
{
	public GUIView m_confirm;
	public GUIView m_gameover;
	public GUIView m_continue;
	public GUIView m_replay;
	public GUIView m_mainMenu;
	private Camera m_currentCamera;
	/// <summary>
	/// Seconds of backward camera drift that remain. The timer keeps falling below zero afterward,
	/// but only the positive check matters.
	/// </summary>
	private float m_timer = 10.0f;

	protected override void ProcessToggle()
	{
		if (Toggle)
		{
			m_confirm.Toggle = false;

			if (AdMobManager.Instance != null)
			{
				AdMobManager.Instance.ShowBannerAd();
			}
		}
	}

	void OnEnable()
	{
		m_currentCamera = GameManager.GetInstance().GetCurrentCamera();
		FollowCamera.GetInstance().AllowSharkPosUpdate(false);

		AudioManager.GetInstance().StopMusic();
		GetComponent<AudioClipPlayer>().PlaySound("GameOver_Once");
	}

	public void MainMenu(GUIViewButton button)
	{
		if(StatManager.GetInstance().GetWholeCourseSelected() == true)
		{
			// A true result swaps every other panel for the confirmation view. A false result
			// loads course selection immediately.
			if(StatManager.GetInstance().SaveProgress(Application.loadedLevelName))
			{
				m_confirm.Toggle = true;
				m_gameover.Toggle = false;
				m_continue.Toggle = false;
				m_replay.Toggle = false;
				m_mainMenu.Toggle = false;
			}
			else
			{
				SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
			}
		}
	}

	public void Ok(GUIViewButton button)
	{
		SceneTransition.GetInstance ().FadeToLoad("SelectCourseScreen", false);
	}

	public void Continue(GUIViewButton button)
	{
		SceneTransition.GetInstance ().FadeToLoad (Application.loadedLevelName, false);
	}
	
	public void Replay(GUIViewButton button)
	{
		string currentCourse = StatManager.GetInstance().GetCurrentCourse();
		StatManager.GetInstance().ResetWholeCourseStats(currentCourse);
		// The first hole's scene name is the course name with "1" appended.
		SceneTransition.GetInstance().FadeToLoad(currentCourse + "1", false);
	}


	void Update()
	{
		m_timer -= Time.deltaTime;
		if (m_timer > 0.0f)
		{
			// Moves the camera 5 units per second opposite to its forward direction, scaled by
			// frame time.
			m_currentCamera.transform.Translate(-m_currentCamera.transform.forward * Time.deltaTime * 5.0f);
		}
	}
}
