/*
 * Runs one timed cannon-target round: it tracks score, lives and a countdown, and drives a small
 * state machine (Starting or LoadingHamster, then Playing, WaitingForEnd and ShowingEnd) from
 * Update. Other scripts call in through the static instance. They report hits (IncrementScore,
 * NotifyScoreIncrement), deaths (DeathZoneDecrementLives) and shot outcomes (ShotFailure,
 * SetHamsterFlying), and the manager re-arms or locks the cannon in reply. The round starts only
 * when ChangeStateToPlaying is called. It then ends either by the timer reaching zero or by
 * running out of lives, and both paths converge on the EndGameScreen controller.
 */
using UnityEngine;
using System.Collections;

public class TargetMinigameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so GetInstance returns null to any caller that runs before this object
    /// has awoken.
    /// </summary>
    private static TargetMinigameManager m_instance = null;

    public GameObject m_currentLauncher = null;
    
    //--------------------------- Used to freeze game
    public GameObject[] m_animatedObjects = null;
    
    private bool m_useTouch = false;
    private bool m_useMultiTouch = false;

    //--------------------------- Score
    public GUIViewText m_scoreText = null;
    public GUIViewText m_scoreTextDark = null;
    public GameObject m_GUIScoreIncrement = null;
    private int m_scoreVal = 0;
    private GameObject m_currentGUIIncrement = null;
    private Texture m_GUIIncrementTexture = null;
    public float m_GUIScrollSpeed = 0.5f;

    //--------------------------- Hamster Lives
    public GUIViewText m_hamsterLives = null;
    public GUIViewText m_hamsterLivesDark = null;
    private int m_hamsterLivesVal = 3;

    //---------------------------
    public GUIViewTexture m_timeExtendedTexture = null;
    public GUIViewTexture m_timesUpTexture = null;
    /// <summary>
    /// Score step added to the threshold after each time extension.
    /// </summary>
    private int m_incrementNextNum = 500;
    /// <summary>
    /// Score that must be exceeded to earn the next ten-second extension.
    /// </summary>
    private int m_nextHighScore = 500;
    public Camera m_currentAimCam = null;

    //----------------------- Game End
    public bool m_failGame = false;
    bool m_hamsterFlying = false;


    //--------------------------- Time
    public GUIViewText m_timeText = null;
    public GUIViewText m_timeTextDark = null;
    public GameObject m_startLookPos = null;

    private float m_startTime = 0;
    private int m_restSeconds = 60;
    private int m_countDownSeconds = 60;
    private int m_roundedRestSeconds = 0;
    private int m_displaySeconds = 0;
    private int m_displayMinutes = 0;
    private float m_secondTimer = 1.0f;
    /// <summary>
    /// Grace period in seconds, counted down in WaitingForEnd before the end screen may appear.
    /// </summary>
    private float m_endGameTimer = 3.0f;
    private bool m_gameEnded = false;

    //--------------------------- Sound Support
    private bool m_alreadyTriggered = false;
    /// <summary>
    /// Score at the moment of the last lost life; the consecutive-points achievement measures
    /// progress from here.
    /// </summary>
    private float m_scoreLastFail = 0;

    //-------- Music
    string m_titleMusicFile = "TitleMusic.ogg";
    string m_gameMusicFile = "HamsterMoogJazz01.ogg";
    AudioClip m_titleMusicRecieved = null;
    AudioClip m_gameMusicRecieved = null;
    bool m_titleMusicPlaying = false;

    public AudioSource m_titleMusic = null;
    public AudioSource m_gameMusic = null;
    private AudioClipPlayer m_audioClipPlayer = null;
	
	//loading hamster screen
	public IntroHamsterController m_loadHamster = null;
	
    private enum GameState
    {
		LoadingHamster,
        Starting,
        Playing,
        WaitingForEnd,
        ShowingEnd,
    }

    public static TargetMinigameManager GetInstance()
    {
        return m_instance;
    }

    /// <summary>
    /// Clears the flying flag that WaitingForEnd waits on, and re-arms the cannon unless the round
    /// is over.
    /// </summary>
    public void ShotFailure()
    {
        m_hamsterFlying = false;

        if (!GameEnded())
        {
            m_currentLauncher.GetComponent<TMAimCannon>().SetCanFire(true);
        }
    }

    public TMAimCannon GetCannon()
    {
        return m_currentLauncher.GetComponent<TMAimCannon>();
    }

    public bool UseMultiTouch()
    {
        return m_useMultiTouch;
    }

    private void PlayHiScoreSound()
    {
        m_audioClipPlayer.PlaySound("ScoreHigh_Once");
    }

    private void PlayLoScoreSound()
    {
        m_audioClipPlayer.PlaySound("ScoreLow_Once");
    }

    /// <summary>
    /// Hit sounds play on every call, but points are added only while the round is neither failed
    /// nor out of time. For example, with a score of 490 and the threshold at 500, a 40-point hit
    /// gives 530, which adds 10 seconds and moves the threshold to 1000. Only one extension is
    /// granted per call, even if a large hit crosses several thresholds.
    /// </summary>
    public void IncrementScore(int hitScore)
    {
        m_audioClipPlayer.PlaySound("HitSound_Once");

        if (hitScore <= 40)
        {
            Invoke("PlayLoScoreSound", 0.25f);
        }
        else
        {
            Invoke("PlayHiScoreSound", 0.25f);
        }

        if (!m_failGame && m_restSeconds > 0)
        {
            m_scoreVal += hitScore;

            m_scoreText.DisplayText = m_scoreTextDark.DisplayText = "Score " + m_scoreVal;

            if (m_scoreVal >= AchievementManager.GetInstance().m_achievementDictionary["VelcroPoints"])
            {
                AchievementManager.GetInstance().AddAchievementProgress("VelcroPoints", 1);
            }

            if (m_scoreVal - m_scoreLastFail > AchievementManager.GetInstance().m_achievementDictionary["VelcroConsecutivePoints"])
            {
                AchievementManager.GetInstance().AddAchievementProgress("VelcroConsecutivePoints", 1);
            }
        }

        if (m_scoreVal > m_nextHighScore)
        {
            // Both counters grow together, because Update recomputes rest seconds as countdown
            // minus elapsed time and the extension would otherwise be lost on the next frame.
            m_restSeconds += 10;
            m_countDownSeconds += 10;

            m_nextHighScore = m_incrementNextNum + m_nextHighScore;
            m_timeExtendedTexture.gameObject.SetActive(true);
            m_timeExtendedTexture.Toggle = true;
        }
    }

    public void SetHamsterFlying(bool val)
    {
        m_hamsterFlying = val;
    }

    public void SetCannonToFire()
    {
        if (!GameEnded())
        {
            m_currentLauncher.GetComponent<TMAimCannon>().SetCanFire(true);
        }
    }

    public bool UseTouch()
    {
        return m_useTouch;
    }

    /// <summary>
    /// Only one score popup exists at a time; a new hit destroys the previous one before spawning
    /// its own.
    /// </summary>
    public void NotifyScoreIncrement(Texture scoreGUI, Vector3 collisionNormal)
    {
        if (m_currentGUIIncrement != null)
        {
            Destroy(m_currentGUIIncrement);
        }

        // Places the popup 3 units ahead of the hamster, along the tracker's forward axis.
        Vector3 offset = TMHamsterTracker.GetInstance().transform.forward * 3;

        m_currentGUIIncrement = Instantiate(m_GUIScoreIncrement, TMHamsterTracker.GetInstance().GetHamsterPos() + offset, Quaternion.identity) as GameObject;
        m_currentGUIIncrement.transform.right =  -TMAimCamera.GetInstance().gameObject.transform.forward.normalized;
        // Keeps only the yaw from the camera-facing orientation, so the popup stays upright.
        m_currentGUIIncrement.transform.rotation = Quaternion.Euler(0, m_currentGUIIncrement.transform.eulerAngles.y, 0);

        m_currentGUIIncrement.renderer.material.mainTexture = scoreGUI;
    }

    /// <summary>
    /// Lives start at 3 and the display shows 2, 1 and 0 as they are lost, so failure comes on the
    /// fourth death, when the value reaches -1. Nothing further happens once the round is failed.
    /// </summary>
    public void DeathZoneDecrementLives()
    {
        if (!m_failGame)
        {
            m_scoreLastFail = m_scoreVal;

            m_hamsterLivesVal--;

            if (m_hamsterLivesVal > -1)
            {
                m_hamsterLives.DisplayText = m_hamsterLivesDark.DisplayText = "" + m_hamsterLivesVal;
            }

            if (m_hamsterLivesVal == -1)
            {
                m_failGame = true;
                m_currentLauncher.GetComponent<TMAimCannon>().LockCannon();

                // If the end screen is already showing, nothing else is done beyond locking the
                // cannon.
                if (GUIViewCore.Instance.ActiveController.name != "EndGameScreen")
                {
                    for (int i = 0; i < m_animatedObjects.Length; i++)
                    {
                        m_animatedObjects[i].BroadcastMessage("StopAnimations");
                    }

                    if (!m_gameEnded)
                    {
                        GUIViewCore.Instance.SwitchController("GameOverHUD");
                        AudioManager.GetInstance().StopMusic();
                        m_audioClipPlayer.PlaySound("Fail_Once");

                    }
                    else
                    {
                        m_hamsterLivesVal = 0;
                        ChangeState(GameState.ShowingEnd);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Guarded by m_alreadyTriggered, so only the first call starts the round: it starts the music,
    /// enables the animated objects and resets the clock to 60 seconds.
    /// </summary>
    public void ChangeStateToPlaying()
    {
        if (!m_alreadyTriggered)
        {
            m_alreadyTriggered = true;
			
			m_gameMusic.Play();
			
            foreach (GameObject gameObject in m_animatedObjects) 
			{
                gameObject.SetActive( true );
            }

            m_countDownSeconds = m_restSeconds = 60;
            m_startTime = Time.time;

            ChangeState(GameState.Playing);
            m_timeText.Toggle = m_timeTextDark.Toggle = true;
        }
    }

    public bool GameEnded()
    {
        return (m_failGame || m_gameEnded);
    }

    public int GetScoreVal() { return m_scoreVal; }
    public int GetScore() { return m_scoreVal; }
	public int GetLives() { return m_hamsterLivesVal; }
	
	public void SetLives(int lives){m_hamsterLivesVal = lives;}
		
    /// <summary>
    /// Screen.width divided by Screen.dpi gives the screen width in inches. For example, 2048 px at
    /// 264 dpi is about 7.8 inches, which enables multi-touch, while 1080 px at 440 dpi is about
    /// 2.5 inches, which does not. Desktop platforms keep both flags false.
    /// </summary>
    void Awake()
    {
        GUIViewCore.Instance.ReCalculate();

        m_instance = this;
        m_alreadyTriggered = false;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            m_useTouch = true;

            float dpiRat = Screen.width / Screen.dpi;
            m_useMultiTouch = dpiRat > 5;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            m_useTouch = true;

            float dpiRat = Screen.width / Screen.dpi;
            Debug.Log("Screen Width - " + dpiRat);
            m_useMultiTouch = dpiRat > 5;
        }
    }

    void Start()
    {
        StartCoroutine(LoadMusic());

        // Resets the time scale so that the timers, which are driven by Time.time and
        // Time.deltaTime, run at normal speed.
        Time.timeScale = 1;

        m_audioClipPlayer = GetComponent<AudioClipPlayer>();

        m_timeText.Toggle = m_timeTextDark.Toggle = false;

        // The aim camera follows the cannon base, and the GUI system uses that same camera as its
        // observer.
        m_currentAimCam.gameObject.GetComponent<TMAimCamera>().SetAttachObject(m_currentLauncher.GetComponent<TMAimCannon>().GetCannonBase());
        GUIViewCore.Instance.ObserverCamera = m_currentAimCam;

        m_gameEnded = false;

		m_state = GameState.Starting;
		
		GetCannon().SetStartPosition(m_startLookPos.transform.position);
    }

    private GameState m_state = GameState.Starting;
    /// <summary>
    /// Runs the entry actions for the target state first and only then records it.
    /// TriggerHamsterLoad and Start set m_state directly, so no entry actions run for
    /// LoadingHamster or Starting.
    /// </summary>
    private void ChangeState(GameState state)
    {

        switch (state)
        {
            case GameState.Playing:

                if (AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.HideBannerAd();
                }

                break;
            case GameState.WaitingForEnd:
                // Setting m_gameEnded here makes GameEnded true, which stops ShotFailure and
                // SetCannonToFire from re-arming the cannon.
                m_gameEnded = true;
                m_currentLauncher.GetComponent<TMAimCannon>().LockCannon();
                m_audioClipPlayer.PlaySound("TimesUp_Once");

                m_timesUpTexture.gameObject.SetActive(true);
                m_currentLauncher.GetComponent<TMAimCannon>().LockCannon();

                break;
            case GameState.ShowingEnd:

                for (int i = 0; i < m_animatedObjects.Length; i++)
                {
                    m_animatedObjects[i].BroadcastMessage("StopAnimations");
                }

                GUIViewCore.Instance.SwitchController("EndGameScreen");
                AudioManager.GetInstance().StopMusic();
                m_titleMusic.GetComponent<AudioFade>().ImmediateFullVolume();
                m_audioClipPlayer.PlaySound("HappyMusic");

                break;
        }

        m_state = state;
    }

    void Update()
    {
        // Scrolls the popup upward every frame and schedules its destruction 2 seconds out.
        if (m_currentGUIIncrement != null)
        {
            m_currentGUIIncrement.transform.position += Vector3.up * Time.deltaTime * m_GUIScrollSpeed;
            Destroy(m_currentGUIIncrement.gameObject, 2.0f);
        }

        switch (m_state)
        {
            case GameState.Starting:
                break;
			case GameState.LoadingHamster:				
				break;
            case GameState.Playing:

                if (!m_failGame)
                {
                    // Elapsed time is truncated to whole seconds. For example, after 12.7 s with a
                    // 60 s countdown, 48 seconds remain and the display reads 0:48.
                    float currentTime = Time.time - m_startTime;

                    // Rest seconds are no longer recomputed once they reach 0, so the value holds
                    // at zero after the round time runs out.
                    if (m_restSeconds > 0 && !m_failGame)
                    {
                        m_restSeconds = m_countDownSeconds - (int)(currentTime);
                    }

                    m_roundedRestSeconds = Mathf.CeilToInt(m_restSeconds);
                    m_displaySeconds = m_roundedRestSeconds % 60;
                    m_displayMinutes = m_roundedRestSeconds / 60;

                    m_timeText.DisplayText = m_timeTextDark.DisplayText = string.Format("{0:0}:{1:00}", m_displayMinutes, m_displaySeconds);

                    // This compares only the seconds within the current minute. With 70 seconds
                    // left, 1:10 shows 10 here and the tick sound starts; it then repeats once per
                    // second through the timer.
                    if (m_displaySeconds <= 10)
                    {

                        m_secondTimer -= Time.deltaTime;
                        if (m_secondTimer < 0)
                        {
                            m_audioClipPlayer.PlaySound("TimeLow_Once");
                            m_secondTimer = 1.0f;
                        }
                    }
                    // The exact zero check works because the value drops by one per whole elapsed
                    // second, which takes many frames at normal frame rates.
                    if (m_restSeconds == 0)
                    {
                        ChangeState(GameState.WaitingForEnd);
                    }
                }
                else
                {
                    m_currentLauncher.GetComponent<TMAimCannon>().LockCannon();
                }

                break;
            case GameState.WaitingForEnd:
                // The end screen waits until 3 seconds have passed and no hamster is still in
                // flight, so a last shot can land and score. A loss of lives during this state
                // goes to ShowingEnd through DeathZoneDecrementLives instead.
                m_endGameTimer -= Time.deltaTime;
                if (m_endGameTimer < 0.0f && !m_hamsterFlying && !m_failGame)
                {
                    ChangeState(GameState.ShowingEnd);
                }
                
                break;
            case GameState.ShowingEnd:
                break;
        }
    }

    public AudioSource GetTitleMusic()
    {
        return m_titleMusic;
    }
	
	/// <summary>
	/// Sets the state without calling ChangeState, so Update idles in LoadingHamster until
	/// ChangeStateToPlaying is called.
	/// </summary>
	public void TriggerHamsterLoad()
	{
		m_audioClipPlayer.PlaySound("LoadSound_Once");
		m_loadHamster.SignalLoad();
		m_state = GameState.LoadingHamster;
	}

    public void PlayStartHamsterSound()
    {
        m_audioClipPlayer.PlaySound("HamsterStart_Once");
    }
    private IEnumerator LoadMusic()
    {
		yield return true;
    }
}
