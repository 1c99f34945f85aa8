/*
 * Runs the end-of-hole tally screen. It counts the time, par and deaths scores up on screen one
 * after another, then counts the hole total and the coins. It saves totals, bests and coins
 * through StatManager and then shows the navigation buttons. Callers pass in the scores and texts
 * through the Set methods, then call StartTally, which works out the total and coins and enters
 * Waiting. Update waits, then ChangeState starts one coroutine per stage, and Update moves on when
 * that stage's done flag is set. A tap skips the counting and pays out at once, and
 * m_alreadyTapped stops the two paths from both paying.
 */
using UnityEngine;
using System.Collections;

public class TallyScreenController : GUIViewButtonEventList 
{
	/// <summary>
	/// Stages in the order Update steps through them. Waiting is the first member, so it is also
	/// the state the field holds before StartTally runs.
	/// </summary>
	private enum TallyState {Waiting,
							 CountingTime,
							 CountingPar,
							 CountingDeaths,
							 CountingTotal,
							 CountingCoins,
							 Idle};
	
	public GUIViewText m_parCountUpText;
	public GUIViewText m_timeCountUpText;
	public GUIViewText m_deathsCountUpText;
	
	public GUIViewText m_parExpectedText;
	public GUIViewText m_timeExpectedText;
	public GUIViewText m_deathsExpectedText;
	
	public GUIViewText m_parText;
	public GUIViewText m_timeText;
	public GUIViewText m_deathsText;

	public GUIViewText m_totalText;
	public GUIViewText m_bestText;
	public GUIViewText m_coinsText;
	
	public GUIViewTexture m_newTexture;
	
	public GUIViewButton[] m_buttons;
	public GUIViewButton m_menuBtn;
	public GUIViewButton m_nextButton;
	public GUIViewButton m_leaderboardBtn;
	public GUIViewButton m_replayBtn;
	
	public GUIViewTexture m_screen;
	public GUIView m_confirmationView;
	
	/// <summary>
	/// Raw scores passed in by SetParScore, SetTimerScore and SetDeathsScore. They must be set
	/// before StartTally, which works out m_iTotal from them.
	/// </summary>
	private int m_iParCount;
	private int m_iTimeCount;
	private int m_iDeathCount;
	
	/// <summary>
	/// Each counting coroutine sets its flag when it ends, and Update polls the flags to advance to
	/// the next stage.
	/// </summary>
	private bool m_parDone = false;
	private bool m_timeDone = false;
	private bool m_deathsDone = false;
	private bool m_totalDone = false;
	private bool m_coinsDone = false;
	/// <summary>
	/// Becomes true once results are paid, either by the tap path in Update or on entering
	/// CountingTotal, so stats and coins are added once.
	/// </summary>
	private bool m_alreadyTapped = false;
	
	private bool m_wholeCourseSelected = false;
	private string m_currentCourseName;
	private int m_overallBest;
	private int m_overallTotal;
	private int m_holeBest;
	
	/// <summary>
	/// Running values shown by the count-down coroutines. They start at zero and end equal to the
	/// matching raw score.
	/// </summary>
	private int m_parUpVal;
	private int m_timeUpVal;
	private int m_deathsUpVal;
	
	private int m_iTotal;
	private int m_iCoins;
	
	/// <summary>
	/// Per-step delays in seconds, chosen by CountTime.
	/// </summary>
	private float m_slowerCountSpeed = 0.075f;
	private float m_fasterCountSpeed = 0.025f;
	
	/// <summary>
	/// Seconds Update spends in Waiting before counting starts. It is only ever decremented.
	/// </summary>
	private float m_delayToCount = 2.0f;
	
	private AudioClipPlayer m_player;
	
	static private TallyScreenController m_instance;
	private TallyState m_state;
	/// <summary>
	/// Points per coin. A total of 70 gives 70 / 10 = 7 coins, and integer division drops any
	/// remainder.
	/// </summary>
	private static int m_coinDiviser = 10;
	
	protected override void ProcessToggle()
	{
		// When shown, hides the confirmation view and caches the course mode, the course name and
		// the best scores. StartTally writes m_holeBest into the best text, so this must run
		// first.
		if (Toggle)
		{
			m_confirmationView.Toggle = false;
			m_wholeCourseSelected = StatManager.GetInstance().GetWholeCourseSelected();
			m_currentCourseName = StatManager.GetInstance().GetCurrentCourse();
			m_overallBest = StatManager.GetInstance().GetOverallBest(m_currentCourseName);
			if (m_wholeCourseSelected)
			{
				m_holeBest = StatManager.GetInstance().GetWholeCourseHoleBest(Application.loadedLevelName);
			}
			else 
			{
				m_holeBest = StatManager.GetInstance().GetHoleBest(Application.loadedLevelName);
			}
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.ShowBannerAd();
			}
		}
		else 
		{
			// When hidden, only the new-best badge is reset.
			m_newTexture.Toggle = false;
		}
	}
	
	private void StartAnim()
	{
		if (m_screen != null)
		{
			m_screen.GetComponent<GUIViewAnimation>().Toggle = true;
		}
	}
	
	
	public void OpenLeaderboard(GUIViewButton button)
	{
	}
		
	public void Next(GUIViewButton button)
	{
		// Strips every non-digit from the scene name to get the hole number. A name ending in 3
		// gives 3, so the next scene is the current course name plus 4. A name with no digits
		// makes int.Parse throw FormatException.
		int currentHole = int.Parse(System.Text.RegularExpressions.Regex.Replace(Application.loadedLevelName, "[^0-9]", ""));
		currentHole++;
		string newCourseName = StatManager.GetInstance().GetCurrentCourse() + currentHole;
		// In whole-course mode, once GameManager reports the course ended, the score card is shown
		// instead of loading another hole.
		if (GameManager.GetInstance().CourseEnded() && m_wholeCourseSelected)
		{
			MonoSingleton<GUIViewCore>.Instance.SwitchController("ScoreCard");
		}
		else 
		{
			StatManager.GetInstance().SaveProgress(newCourseName);
			SceneTransition.GetInstance().FadeToLoad(newCourseName, false);
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.ShowInterstitialAd();
			}
		}
	}
	
	public void Back(GUIViewButton button)
	{
		int currentHole = int.Parse(System.Text.RegularExpressions.Regex.Replace(Application.loadedLevelName, "[^0-9]", ""));
		currentHole--;
		string newCourseName = StatManager.GetInstance().GetCurrentCourse() + currentHole;
		// A build index above 1 loads the previous hole, index 1 returns to course select, and
		// index 0 does nothing.
		if (Application.loadedLevel > 1)
		{
			SceneTransition.GetInstance().FadeToLoad(newCourseName, false);
		}
		else if (Application.loadedLevel == 1)
		{
			SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		}
	}
	
	public void Replay(GUIViewButton button)
	{
		SceneTransition.GetInstance().FadeToLoad(Application.loadedLevelName, false);
	}
	
	
	public void SelectCourse(GUIViewButton button)
	{
		// Mid-course in whole-course mode, progress is saved at the next hole. If SaveProgress
		// returns true, a confirmation view replaces this screen; otherwise course select loads
		// after a short delay.
		if (m_wholeCourseSelected && !GameManager.GetInstance().CourseEnded())
		{
			int currentHole = int.Parse(System.Text.RegularExpressions.Regex.Replace(Application.loadedLevelName, "[^0-9]", ""));
			currentHole++;
			string newCourseName = StatManager.GetInstance().GetCurrentCourse() + currentHole;
			if (StatManager.GetInstance().SaveProgress(newCourseName))
			{
				m_confirmationView.Toggle = true;
				m_screen.Toggle = false;
				StatManager.GetInstance().SetShouldLoadShop(false);
			}
			else 
			{
				StartCoroutine(DelayLoadSC());
			}
		}
		else
		{
			StartCoroutine(DelayLoadSC());
		}
	}
	
	public void Ok(GUIViewButton button)
	{
		// Restores normal time before leaving, since Time.timeScale is global and stays as set
		// across scene loads.
		Time.timeScale = 1;
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		if(AdMobManager.Instance != null)
		{
			AdMobManager.Instance.ShowInterstitialAd();
		}
	}
	
	private IEnumerator DelayLoadSC()
	{
		// Waits 0.125 seconds of scaled time before fading to course select.
		yield return new WaitForSeconds(0.125f);
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
		if(AdMobManager.Instance != null)
		{
			AdMobManager.Instance.ShowInterstitialAd();
		}
	}
	
	public void StartTally()
	{
		// The total is par plus time minus deaths, floored at zero. For example, 30 + 45 - 5 = 70
		// gives 7 coins, while 0 + 3 - 10 becomes 0 with 0 coins.
		m_iTotal = m_iParCount + m_iTimeCount - m_iDeathCount;
		if (m_iTotal < 0)
		{
			m_iTotal = 0;	
		}
		m_iCoins = m_iTotal / m_coinDiviser;
		m_player = GetComponent<AudioClipPlayer>();
		// Buttons stay hidden until the coin count finishes or the player taps.
		for (int i = 0; i < m_buttons.Length; i++)
		{
			m_buttons[i].Toggle = false;	
		}
		m_nextButton.Toggle = false;
		// StartAnim plays the screen animation after 0.2 seconds. Entering Waiting hides the
		// new-best badge.
		Invoke("StartAnim", 0.2f);
		ChangeState(TallyState.Waiting);
		
		// The best text is displayed and is also later read back with int.Parse to detect a new
		// best, so it must hold the plain number.
		m_bestText.DisplayText = m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_holeBest;
		
		// Sends ActivateText to every object under the parent, so each TextReaction slides its
		// text into place.
		transform.parent.BroadcastMessage("ActivateText");
	}
	
	public static TallyScreenController GetInstance()
	{
		return m_instance;	
	}
	
	public void SetParText(string par, string parExpected)
	{
		m_parText.DisplayText = m_parText.GetComponent<TextReaction>().GetDarkText().DisplayText = par;
		m_parExpectedText.DisplayText = m_parExpectedText.GetComponent<TextReaction>().GetDarkText().DisplayText = parExpected;
	}
	
	public void SetParScore(int score)
	{
		m_iParCount = score;
	}
	
	public void SetDeathsText(int num)
	{
		m_deathsText.DisplayText = m_deathsText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + num;
		m_deathsExpectedText.DisplayText = m_deathsExpectedText.GetComponent<TextReaction>().GetDarkText().DisplayText = "0";
	}
	
	public void SetTimerScore(int num)
	{
		m_iTimeCount = num;
	}
	
	public void SetDeathsScore(int num)
	{
		m_iDeathCount = num;
	}
	
	public void SetTimerText(string val, string timeExpected)
	{
		m_timeText.DisplayText = m_timeText.GetComponent<TextReaction>().GetDarkText().DisplayText = val;
		m_timeExpectedText.DisplayText = m_timeExpectedText.GetComponent<TextReaction>().GetDarkText().DisplayText = timeExpected;
	}
	
	private IEnumerator CountDownPar()
	{	
		GUIViewText parDarkText = m_parCountUpText.GetComponent<TextReaction>().GetDarkText();
		// i counts down from the score while m_parUpVal counts up, and above 20 each step jumps by
		// 10. For a score of 25, the first pass shows 0, sets i to 16 and the value to 10. Then i
		// runs from 15 to 0, showing 10 to 25, so the last value equals the score.
		for (int i = m_iParCount; i >= 0; i--)
		{
			m_player.PlaySound("Increment_Once");
			m_parCountUpText.DisplayText = parDarkText.DisplayText = "" + m_parUpVal;
			if (i > 20)
			{
				i -= 9;
				m_parUpVal += 10;
			}
			else 
			{
				m_parUpVal++;
			}
			yield return new WaitForSeconds(CountTime(i, m_iParCount));
		}
		
		// The closing sound and particles play only for a score above zero. A score of 0 still
		// shows 0 once.
		if (m_iParCount > 0)
		{
			m_player.PlaySound("Tally_Once");
			m_parCountUpText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_parCountUpText));
		}
		m_parDone = true;
	}
	
	private IEnumerator CountDownTime()
	{
		GUIViewText timeDarkText = m_timeCountUpText.GetComponent<TextReaction>().GetDarkText();
		// Uses the same stepping as the par count, applied to the time score.
		for (int i = m_iTimeCount; i >= 0; i--)
		{
			m_player.PlaySound("Increment_Once");
			m_timeCountUpText.DisplayText = timeDarkText.DisplayText = "" + m_timeUpVal;
			if (i > 20)
			{
				i -= 9;
				m_timeUpVal += 10;
			}
			else 
			{
				m_timeUpVal++;
			}
			yield return new WaitForSeconds(CountTime(i, m_iTimeCount));
		}
		if (m_iTimeCount > 0)
		{
			m_player.PlaySound("Tally_Once");
			m_timeCountUpText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_timeCountUpText));
		}
		m_timeDone = true;
	}
	
	private IEnumerator CountDownDeath()
	{
		GUIViewText deathsDarkText = m_deathsCountUpText.GetComponent<TextReaction>().GetDarkText();
		// With no deaths nothing is shown and the stage ends at once. Otherwise values are shown
		// with a leading minus, stepping as in the par count.
		if (m_iDeathCount > 0)
		{
			for (int i = m_iDeathCount; i >= 0; i--)
			{
				m_player.PlaySound("Decrement_Once");
				m_deathsCountUpText.DisplayText = deathsDarkText.DisplayText = "- " + m_deathsUpVal;
				if (i > 20)
				{
					i -= 9;
					m_deathsUpVal += 10;
				}
				else 
				{
					m_deathsUpVal++;
				}
				yield return new WaitForSeconds(CountTime(i, m_iDeathCount));
			}
			m_deathsCountUpText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
		}
		m_deathsDone = true;
	}
	
	private IEnumerator CountUpTotal()
	{
		GUIViewText totalDarkText = m_totalText.GetComponent<TextReaction>().GetDarkText();
		for (int i = 0; i <= m_iTotal; i++)
		{	
			m_player.PlaySound("Increment_Once");
			m_totalText.DisplayText = totalDarkText.DisplayText = "" + i;
			// Jumps by 10 only while more than 10 remain, so the last value shown is exactly the
			// total. For 50, it shows 0 to 21, then 31, 41, and 42 to 50.
			if (i > 20 && i < m_iTotal - 10)
			{
				i += 9;
			}
			yield return new WaitForSeconds(CountTime(i, m_iTotal));
		}
		m_player.PlaySound("Tally_Once");
		m_totalText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_totalText));
		m_totalDone = true;
	}
	
	private IEnumerator CountUpCoins()
	{
		GUIViewText coinsDarkText = m_coinsText.GetComponent<TextReaction>().GetDarkText();
		// Counts one coin per step with no jumps. ChangeState has already added these coins to the
		// saved total.
		for (int i = 0; i <= m_iCoins; i++)
		{
			m_player.PlaySound("Increments_Once");
			m_coinsText.DisplayText = coinsDarkText.DisplayText = "" + i;
			yield return new WaitForSeconds(CountTime(i, m_iCoins));
		}
		m_player.PlaySound("Tally_Once");
		m_coinsText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
		// Shows every button, then narrows the set. In whole-course mode on a scene name ending in
		// 9 the menu button is hidden. Single holes get replay, while whole courses get next.
		for (int i = 0; i < m_buttons.Length; i++)
		{
			m_buttons[i].Toggle = true;	
		}
		if (Application.loadedLevelName.Substring(Application.loadedLevelName.Length - 1) == "9" && m_wholeCourseSelected)
		{
			m_menuBtn.Toggle = false;	
		}
		if (!StatManager.GetInstance().GetWholeCourseSelected())
		{
			m_leaderboardBtn.Toggle = false;
			m_replayBtn.Toggle = true;
		}
		else 
		{
			m_nextButton.Toggle = true;
			m_replayBtn.Toggle = false;
		}
		
		m_leaderboardBtn.Toggle = false;	
		m_coinsDone = true;
	}
	
	private float CountTime(int val, int max)
	{
		// A non-positive max, as for a zero score, returns the faster delay.
		if (max <= 0)
		{
			return m_fasterCountSpeed;
		}
		// val / max is integer division, so it is 0 while val is below max and at least 1 once val
		// reaches max. After clamping, the result is 0.025 seconds in the first case and 0.075 in
		// the second.
		float speed = Mathf.Clamp(val / max, m_fasterCountSpeed, m_slowerCountSpeed);
		return speed;
	}
	
	protected void Awake()
	{
		// Stores this object as the instance returned by GetInstance.
		m_instance = this;	
	}
	
	protected void Update()
	{
		// The first tap before results are paid skips the animation. Coroutines stop, the state
		// goes to Idle, and every final value is written and saved directly, repeating the work of
		// the CountingTotal and CountingCoins entries in ChangeState.
		if (Input.GetMouseButtonDown(0) && !m_alreadyTapped)
		{
			StopAllCoroutines();
			m_state = TallyState.Idle;
			if (m_iDeathCount > 0)
			{
				m_deathsCountUpText.DisplayText = m_deathsCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = "- " + m_iDeathCount;
			}
			m_timeCountUpText.DisplayText = m_timeCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iTimeCount;
			m_parCountUpText.DisplayText = m_parCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iParCount;
			m_totalText.DisplayText = m_totalText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iTotal;
			
			if (m_wholeCourseSelected)
			{
				if (Application.loadedLevelName == m_currentCourseName + 9)
				{
					StatManager.GetInstance().CheckForCourseStats(m_currentCourseName);
				}
				StatManager.GetInstance().SetCurrentHoleTotal(Application.loadedLevelName, m_iTotal);
				StatManager.GetInstance().SetOverallTotal(m_currentCourseName, m_iTotal);
				m_overallTotal = StatManager.GetInstance().GetOverallTotal(m_currentCourseName);
				if (m_overallTotal > m_overallBest)
				{
					StatManager.GetInstance().SetOverallBest(m_currentCourseName, m_overallTotal);
					m_overallBest = StatManager.GetInstance().GetOverallBest(m_currentCourseName);	
				}
			}
			
			// Compares the total against the best text that StartTally filled in.
			if (m_iTotal > int.Parse(m_bestText.DisplayText))
			{
				m_player.PlaySound("Tally_Once");
				m_newTexture.Toggle = true;
				m_newTexture.GetComponent<GUIViewAnimation>().Toggle = true;
				if (m_wholeCourseSelected)
				{
					StatManager.GetInstance().SetWholeCourseHoleBest(Application.loadedLevelName, m_iTotal);
					StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal);
				}
				else 
				{
					StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal);
				}
				m_bestText.DisplayText = m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iTotal;
				m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
			}			
			// Doubling is applied after StartTally sets m_iCoins and before the coins are shown
			// and added.
			if (StatManager.GetInstance().IsItemPurchased("CoinDoubler"))
			{
				m_iCoins *= 2;
			}
			m_coinsText.DisplayText = m_coinsText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iCoins;
			StatManager.GetInstance().AddCoins(m_iCoins);
			for (int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].Toggle = true;	
			}
			if (Application.loadedLevelName.Substring(Application.loadedLevelName.Length - 1) == "9" && m_wholeCourseSelected)
			{
				m_menuBtn.Toggle = false;
			}
			if (!StatManager.GetInstance().GetWholeCourseSelected())
			{
				m_leaderboardBtn.Toggle = false;
				m_replayBtn.Toggle = true;
			}
			else 
			{
				m_nextButton.Toggle = true;
				m_replayBtn.Toggle = false;
			}
			
			m_leaderboardBtn.Toggle = false;
			m_alreadyTapped = true;
		}
		
		switch (m_state)
		{
		case TallyState.Waiting:
			// Once the delay runs out, activates the GUI camera, points the GUI at the follow
			// camera and starts the first stage, the time count.
			m_delayToCount -= Time.deltaTime;
			if (m_delayToCount < 0.0f)
			{
				GUICamera.GetInstance().gameObject.SetActive(true);
				GUICamera.GetInstance().SetToView();
				MonoSingleton<GUIViewCore>.Instance.ObserverCamera = FollowCamera.GetInstance().camera;
				ChangeState(TallyState.CountingTime);
			}
			break;
			
		case TallyState.CountingTime:
			if (m_timeDone)
			{
				ChangeState(TallyState.CountingPar);	
			}
			break;
		
		case TallyState.CountingPar:
			if (m_parDone)
			{
				ChangeState(TallyState.CountingDeaths);	
			}
			break;
			
		case TallyState.CountingDeaths:
			if (m_deathsDone)
			{
				ChangeState(TallyState.CountingTotal);	
			}
			break;
		case TallyState.CountingTotal:
			if (m_totalDone)
			{
				ChangeState(TallyState.CountingCoins);
			}
			break;
			
		// Nothing is polled here, because the coins coroutine shows the buttons itself.
		case TallyState.CountingCoins:
			break;
			
		case TallyState.Idle:
			break;	
		}
		
	}
	
	private void ChangeState(TallyState state)
	{
		// Each case does the entry work for the new state, and the state is stored only after the
		// switch.
		switch (state)
		{
		case TallyState.Waiting:
			m_newTexture.Toggle = false;
			break;
		
		case TallyState.CountingTime:
			StartCoroutine(CountDownTime());
			break;
		
		case TallyState.CountingPar:
			StartCoroutine(CountDownPar());
			break;
		
		case TallyState.CountingDeaths:
			StartCoroutine(CountDownDeath());
			break;
		
		case TallyState.CountingTotal:
			m_alreadyTapped = true; // the total and coins are paid from here: a later tap (a button press) must not pay them again
			// Saves the hole total and adds it to the course total. The course best is raised only
			// when the new overall total beats the cached best. When the scene name is the course
			// name plus 9, CheckForCourseStats runs first.
			if (m_iTotal < 0)
			{
				m_iTotal = 0;	
			}
			if (m_wholeCourseSelected)
			{
				if (Application.loadedLevelName == m_currentCourseName + 9)
				{
					StatManager.GetInstance().CheckForCourseStats(m_currentCourseName);
				}
				StatManager.GetInstance().SetOverallTotal(m_currentCourseName, m_iTotal);
				m_overallTotal = StatManager.GetInstance().GetOverallTotal(m_currentCourseName);
				
				if (m_overallTotal > m_overallBest)
				{
					StatManager.GetInstance().SetOverallBest(m_currentCourseName, m_overallTotal);
					m_overallBest =StatManager.GetInstance().GetOverallBest(m_currentCourseName);	
				}
				StatManager.GetInstance().SetCurrentHoleTotal(Application.loadedLevelName, m_iTotal);
				
			}
			StartCoroutine(CountUpTotal());
			break;
		
		case TallyState.CountingCoins:
			// A new hole best lights the badge, saves the bests and updates the best text before
			// the coins are added and counted.
			if (m_iTotal > int.Parse(m_bestText.DisplayText))
			{
				m_player.PlaySound("Tally_Once");
				m_newTexture.Toggle = true;
				m_newTexture.GetComponent<GUIViewAnimation>().Toggle = true;
				
				if (m_wholeCourseSelected)
				{
					StatManager.GetInstance().SetWholeCourseHoleBest(Application.loadedLevelName, m_iTotal);
					StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal);
				}
				else 
				{
					StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal);
				}
				
				m_bestText.DisplayText = m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = "" + m_iTotal;
				m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
			}			
			if (StatManager.GetInstance().IsItemPurchased("CoinDoubler"))
			{
				m_iCoins *= 2;
			}
			StatManager.GetInstance().AddCoins(m_iCoins);
			StartCoroutine(CountUpCoins());
			if (m_coinsDone)
			{
				ChangeState(TallyState.Idle);	
			}
			break;
		
		case TallyState.Idle:
			break;	
		}
		m_state = state;
	}
	
	private Vector3 CalcGUIPos(GUIViewText text)
	{
		// Builds a screen point from the centre x of the pixel inset, its y plus half its width,
		// and the object's z. It converts that point to world space with the observer camera, for
		// placing particles.
		Vector3 pos = new Vector3(text.guiTexture.pixelInset.x + text.guiTexture.pixelInset.width / 2,
									text.guiTexture.pixelInset.y + text.guiTexture.pixelInset.width / 2,
									text.gameObject.transform.position.z);
		Vector3 newPos = MonoSingleton<GUIViewCore>.Instance.ObserverCamera.ScreenToWorldPoint(pos);
		return newPos;
	}
}
