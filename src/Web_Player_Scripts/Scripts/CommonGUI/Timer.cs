/*
 * Runs a countdown from m_seconds on the HUD and ends a timed round. Awake finds and disables two
 * event zones, which ActivateEventZones later enables. Start resets the success count in
 * PlayerPrefs, attaches the view and hooks the skip button. When time runs out, Update shows a
 * times-up texture and blocks firing. Once no hamster or reward coin remains, it grants
 * achievement progress if the success count met the threshold. It then loads the course screen
 * after two seconds.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour
{
	private static Timer m_instance = null;

	public GUIViewText m_lightText;

	public GUIViewText m_darkText;

	public GameObject m_timesUpTexture;

	public GUIViewButton m_skipBtn;

	public int m_seconds;

	/// <summary>
	/// Index 0 holds EventZoneBoom and index 1 holds EventZoneGolf.
	/// </summary>
	private GameObject[] m_activateAfterFirstShot = new GameObject[2];

	private int m_secondsFormatted;

	private float m_startTime;

	private float m_restSeconds;

	private bool m_timesUp;

	private AudioClipPlayer m_player;

	private bool m_triggeredEnd;

	public void ActivateEventZones()
	{
		this.m_activateAfterFirstShot[0].SetActive(true);
		this.m_activateAfterFirstShot[1].SetActive(true);
	}

	private void Awake()
	{
		Timer.m_instance = this;
		this.m_activateAfterFirstShot[0] = GameObject.Find("EventZoneBoom");
		this.m_activateAfterFirstShot[1] = GameObject.Find("EventZoneGolf");
		// GameObject.Find cannot see inactive objects, so both zones are captured before they are
		// disabled.
		this.m_activateAfterFirstShot[0].SetActive(false);
		this.m_activateAfterFirstShot[1].SetActive(false);
	}

	private void Start()
	{
		PlayerPrefs.SetInt("TitleHoleSuccessCount", 0);
		this.m_startTime = Time.time;
		base.GetComponent<GUIView>().Parent = GUIViewCore.Instance;
		base.GetComponent<GUIView>().Toggle = true;
		this.m_player = base.GetComponent<AudioClipPlayer>();
		this.m_skipBtn.transform.parent = HUD.GetInstance().transform.parent.transform;
		this.m_skipBtn.RunTimeSetEvents[2].Add(new GUIViewButton.RunTimeAddedButtonEvent(this.Skip));
		GUIViewInputManager.Instance.Reset();
		this.m_skipBtn.Toggle = true;
	}

	public void Skip(GUIViewButton sender)
	{
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		StatManager.GetInstance().PlayableTitleScreenComplete();
	}

	private void Update()
	{
		if (!this.m_timesUp)
		{
			this.m_restSeconds = this.m_seconds - (Time.time - this.m_startTime);
			// CeilToInt keeps a second on screen until it has fully elapsed; 64.2 seconds left
			// shows 65, formatted as 1:05.
			int seconds = Mathf.CeilToInt(this.m_restSeconds);
			this.m_secondsFormatted = seconds % 60;
			this.m_lightText.DisplayText = this.m_darkText.DisplayText = string.Format("{0:0}:{1:00}", seconds / 60, this.m_secondsFormatted);
			if (this.m_restSeconds <= 0f)
			{
				StatManager.GetInstance().PlayableTitleScreenComplete();
				this.m_player.PlaySound("TimeUp_Once");
				GameObject timesUp = UnityEngine.Object.Instantiate(this.m_timesUpTexture, Vector3.zero, Quaternion.identity) as GameObject;
				timesUp.transform.parent = HUD.GetInstance().transform.parent.transform;
				timesUp.GetComponent<GUIViewTexture>().Parent = GUIViewCore.Instance;
				timesUp.GetComponent<GUIViewTexture>().LocalPositionInPointSpace = Vector2.zero;
				// Setting m_timesUp here makes the times-up block run only once.
				this.m_timesUp = true;
				if (AdMobManager.Instance != null)
				{
					AdMobManager.Instance.ShowBannerAd();
				}
			}
		}
		if (this.m_timesUp)
		{
			// Reapplied every frame once time is up, so firing stays disabled.
			GameManager.GetInstance().GetCannon().SetCanFire(false);
			// m_triggeredEnd makes the end sequence fire once, after no hamster is in play and no
			// reward coin is left.
			if (GameManager.GetInstance().GetCurrentHamster() == null && GameObject.Find("CoinReward(Clone)") == null && !this.m_triggeredEnd)
			{
				this.m_triggeredEnd = true;
				// The success count is compared with the TitleHole value from the achievement
				// dictionary.
				if (PlayerPrefs.GetInt("TitleHoleSuccessCount") >= AchievementManager.GetInstance().m_achievementDictionary["TitleHole"])
				{
					AchievementManager.GetInstance().AddAchievementProgress("TitleHole", 3f);
				}
				base.Invoke("DelayFadeToLoad", 2f);
			}
		}
	}

	private void DelayFadeToLoad()
	{
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
	}

	public bool TimesUp()
	{
		return this.m_timesUp;
	}

	public static Timer GetInstance()
	{
		return Timer.m_instance;
	}
}
