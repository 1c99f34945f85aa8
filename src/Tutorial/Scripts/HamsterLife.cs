using UnityEngine;

//Lives and deaths of the golf hamster on this hole. Lives start at GameManager.m_numberOfLives and are only spent when
//the whole course is played; when they run out the game is failed and the game over screen comes up.
public class HamsterLife : MonoBehaviour
{
	private int m_numOfLives;
	private int m_numOfDeaths;
	private bool m_failed;

	private static HamsterLife m_instance = null;

	public static HamsterLife GetInstance()
	{
		return m_instance;
	}

	public int GetNumOfLives()
	{
		return m_numOfLives;
	}

	public int GetNumOfDeaths()
	{
		return m_numOfDeaths;
	}

	public void SetFailed(bool failed)
	{
		m_failed = failed;
	}

	public bool GameFailed()
	{
		return m_failed;
	}

	public void DecrementLives()
	{
		++m_numOfDeaths;
		if(StatManager.GetInstance().GetWholeCourseSelected())
		{
			--m_numOfLives;
			UpdateLivesText();
		}
		SetFailed(m_numOfLives <= 0);
		if(m_failed)
		{
			HUD.GetInstance().SwitchToEndHUD();
		}
	}

	public void AddLife()
	{
		++m_numOfLives;
		UpdateLivesText();
	}

	void Awake()
	{
		m_instance = this;
	}

	void Start()
	{
		m_numOfLives = GameManager.GetInstance().m_numberOfLives;
		UpdateLivesText();
	}

	private void UpdateLivesText()
	{
		if(HUD.GetInstance() != null)
		{
			GUIViewText text = HUD.GetInstance().GetGUILivesText();
			text.GetComponent<TextReaction>().GetDarkText().DisplayText = text.DisplayText = string.Empty + m_numOfLives;
		}
	}
}
