/*
 * End-of-hole tally screen that counts score and lives down into a total, then turns the total
 * into coins. Update drives a state machine. Waiting holds for a delay and then runs ShowCalcText,
 * which moves to CountingScore. Each counting state starts a coroutine, and Update advances once
 * that coroutine sets its done flag. The order is score, lives, total, coins and then Idle. A tap
 * during counting stops all coroutines and writes the final values at once. GetInstance returns
 * the object set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class VMEndGameController : GUIViewButtonEventList 
{
	public Camera m_guiCamera;
	public GameObject m_textView;
	public GUIViewText m_scoreCountDownText;
	public GUIViewText m_scoreCountUpText;
	public GUIViewText m_livesCountDownText;
	public GUIViewText m_livesCountUpText;
	public GUIViewText m_livesText;
	public GUIViewText m_calcText;
	public GUIViewText m_totalText;
	public GUIViewText m_bestText;
	public GUIViewText m_coinsText;
	public GUIViewText m_newText;
	public GUIViewButton[] m_buttons;
	public GUIViewButton m_leaderboardBtn;
	/// <summary>
	/// Coins are total / 150 in integer division, so a total of 449 gives 2.
	/// </summary>
	private static int m_coinDiviser = 150;
	
	int m_iScoreCount;
	int m_iLivesCount;
	
	bool m_scoreDone;
	bool m_livesDone;
	bool m_totalDone;
	bool m_coinsDone;
	bool m_alreadyTapped;
	bool m_alreadyDone;
	
	/// <summary>
	/// Count-up values shown beside the count-downs; their sum becomes the total used for coins at
	/// CountingCoins.
	/// </summary>
	int m_parUpVal;
	int m_livesUpVal;
	/// <summary>
	/// Seconds per tally step; CountTime clamps between these two.
	/// </summary>
	float m_slowerCountSpeed = 0.075f;
	float m_fasterCountSpeed = 0.015f;
	float m_delayToCount = 2.0f;
	int m_fasterVal;
	
	int m_iTotal;
	int m_iCoins;
	
	AudioClipPlayer m_player;
	
	enum TallyState{Waiting, CountingScore, CountingLives, CountingTotal, CountingCoins, Idle};	
	TallyState m_state;
	
	static VMEndGameController m_instance;
	
	protected override void ProcessToggle()
	{
		if(Toggle && AdMobManager.Instance != null)
		{
			AdMobManager.Instance.ShowBannerAd();
		}
	}
	public void Replay(GUIViewButton button)
	{
		SceneTransition.GetInstance().FadeToLoad(Application.loadedLevelName, false);
	}
	
	public void SelectCourse(GUIViewButton button)
	{
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen",false);
		if (AdMobManager.Instance != null)
		{
			AdMobManager.Instance.ShowInterstitialAd();
		}
	}
	
	public void ShowLeaderboard(GUIViewButton button)
	{
	}
	
	/// <summary>
	/// Hides every button and enters Waiting. It writes the stored best for this level into
	/// m_bestText, whose text is later parsed as an integer.
	/// </summary>
	public void StartTally()
	{
		m_player = GetComponent<AudioClipPlayer>();
		for(int i = 0; i < m_buttons.Length; i++)
		{
			m_buttons[i].Toggle = false;
		}
		ChangeState(TallyState.Waiting);
		int bestText = StatManager.GetInstance().GetHoleBest(Application.loadedLevelName);
		// Each GUIViewText has a dark copy from TextReaction that always gets the same string.
		m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + bestText;
		m_bestText.DisplayText = string.Empty + bestText;
		
	}
	
	public static VMEndGameController GetInstance()
	{
		return m_instance;
	}
	
	private IEnumerator CountDownScore()
	{
		GUIViewText darkDown = m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText(); 
		GUIViewText dark = m_scoreCountUpText.GetComponent<TextReaction>().GetDarkText(); 
		for(int i = m_iScoreCount; i >= 0; --i)
		{
			m_player.PlaySound("Increment_Once");
			m_scoreCountDownText.DisplayText = string.Empty + i;
			darkDown.DisplayText = string.Empty + i;
			m_scoreCountUpText.DisplayText = string.Empty + m_parUpVal;
			dark.DisplayText = string.Empty + m_parUpVal;
			// Keeps i + m_parUpVal equal to the score at each display. Large scores drop by 100
			// and two-digit scores jump 10 only in their first ten. A score of 250 shows 250, 150,
			// 50, 49 … 0 against 0, 100, 200, 201 … 250. The last pass still adds 1, so m_parUpVal
			// ends at score + 1.
			if(i > 20 && i > m_iScoreCount - 10 && i < 100)
			{
				i -=9;
				m_parUpVal +=10;
			}
			else if(i > 100)
			{
				i -=99;
				m_parUpVal +=100;
			}
			else
			{
				m_parUpVal++;
			}
			yield return new WaitForSeconds(CountTime(i, m_iScoreCount));
		}
		if(m_iScoreCount > 0)
		{
			m_player.PlaySound("Tally_Once");
			m_scoreCountUpText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_scoreCountUpText));
		}
		m_scoreDone = true;
	}
	
	private IEnumerator CountDownLives()
	{
		GUIViewText dark = m_livesCountUpText.GetComponent<TextReaction>().GetDarkText(); 
		GUIViewText darkDown = m_livesCountDownText.GetComponent<TextReaction>().GetDarkText(); 
		for(int i = m_iLivesCount; i >= 0; --i)
		{
			m_player.PlaySound("Decrement_Once");
			m_livesCountDownText.DisplayText = string.Empty + i;
			darkDown.DisplayText = string.Empty + i;
			m_livesCountUpText.DisplayText = string.Empty + m_livesUpVal;
			dark.DisplayText = string.Empty + m_livesUpVal;
			// Same pairing as the score: above 20 it steps by 10, below by 1, and m_livesUpVal
			// ends at lives*10 + 1.
			if(i > 20)
			{
				i -=9;
				m_livesUpVal +=10;
			}
			else
			{
				m_livesUpVal++;
			}
			yield return new WaitForSeconds(CountTime(i, m_iLivesCount));
		}
		if(m_iLivesCount > 0)
		{
			m_coinsText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
		}
		m_livesDone = true;
	}
	
	/// <summary>
	/// Reveals the lives, the multiplier text and lives*10 at half-second steps. After a further
	/// second it starts CountingScore, about 2.5 s in all.
	/// </summary>
	private IEnumerator ShowCalcText()
	{
		int lives = VMManager.GetInstance().GetLives();
		yield return new WaitForSeconds(0.5f);
		m_livesText.DisplayText = string.Empty + lives;
		m_livesText.GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + lives;
		yield return new WaitForSeconds(0.5f);
		m_calcText.DisplayText = "x 10 =";
		m_calcText.GetComponent<TextReaction>().GetDarkText().DisplayText = "x 10 =";
		yield return new WaitForSeconds(0.5f);
	
		m_livesCountDownText.DisplayText = string.Empty + (lives*10);
		m_livesCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + (lives*10);
		
		yield return new WaitForSeconds(1.0f);
		ChangeState(TallyState.CountingScore);

	}
	
	private IEnumerator CountUpTotal()
	{
		GUIViewText dark = m_totalText.GetComponent<TextReaction>().GetDarkText(); 
		for(int i = 0; i <= m_iTotal; ++i)
		{
			m_player.PlaySound("Increment_Once");
			m_totalText.DisplayText = string.Empty + i;
			dark.DisplayText = string.Empty + i;
			// Ticks by 1 up to 20, by 10 below 100 and by 100 above, then by 1 again once close to
			// the target, so the loop lands on m_iTotal exactly. A total of 57 shows 0 … 21, 31,
			// 41, 51, 52 … 57.
			if(i > 20 && i < (m_iTotal - 10) && i < 100)
			{
				i +=9;
			}
			else if(i > 100 && i < (m_iTotal - 100))
			{
				i +=99;
			}
			else if(i > 1000 && i < (m_iTotal - 1000))
			{
				i +=999;
			}
			yield return new WaitForSeconds(CountTime(i, m_iTotal));
		}
		m_player.PlaySound("Tally_Once");
		m_totalText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_totalText));
		m_totalDone = true;
	}
	
	private IEnumerator CountUpCoins()
	{
		GUIViewText dark = m_coinsText.GetComponent<TextReaction>().GetDarkText(); 
		for(int i = 0; i <= m_iCoins; ++i)
		{
			m_player.PlaySound("Increments_Once");
			m_coinsText.DisplayText = string.Empty + i;
			dark.DisplayText = string.Empty + i;
			if(i > 20 && i < (m_iCoins - 10) && i < 100)
			{
				i +=9;
			}
			else if(i > 100 && i < (m_iCoins - 100))
			{
				i +=99;
			}
			yield return new WaitForSeconds(CountTime(i, m_iCoins));
		}
		m_player.PlaySound("Tally_Once");
		m_coinsText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
		
		// On the web player only the last button is shown.
		if(!Application.isWebPlayer)
		{
			for(int i = 0; i < m_buttons.Length ; i++)
			{
				m_buttons[i].Toggle = true;
			}
		}
		else
		{
			m_buttons[ m_buttons.Length-1 ].Toggle = true;
		}
		m_leaderboardBtn.Toggle = false;
		m_coinsDone = true;
	}
	
	private float CountTime(int val, int max)
	{
		if(max <= 0)
		{
			return m_fasterCountSpeed;
		}
		// val / max is integer division: 0 while val < max, which clamps to the 0.015 s floor, and
		// 1 at val == max, which gives 0.075 s.
		float time = Mathf.Clamp(( val / max ), m_fasterCountSpeed, m_slowerCountSpeed);
		return time;
	}

	protected void Awake()
	{
		m_instance = this;
	}
	
	protected void Start()
	{
		StartTally();
		int score = VMManager.GetInstance().GetScore();
		m_scoreCountDownText.DisplayText = string.Empty + score;
		m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + score;
	}
	
	protected void Update()
	{
		// Taps are ignored while Waiting or Idle and after the first accepted tap. The state is
		// set directly rather than through ChangeState, so no entry work runs.
		if(Input.GetMouseButtonDown(0) && !m_alreadyTapped && m_state != TallyState.Waiting && m_state != TallyState.Idle)
		{
			StopAllCoroutines();
			m_state = TallyState.Idle;
			// m_iScoreCount and m_iLivesCount were set on entering CountingScore, which comes
			// before any state that accepts a tap.
			m_iTotal = m_iScoreCount + m_iLivesCount;
			m_livesCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = "0";
			m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesCountDownText.DisplayText = m_scoreCountDownText.DisplayText = "0";
			m_livesCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesCountUpText.DisplayText = string.Empty + m_iLivesCount;
			m_scoreCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_scoreCountUpText.DisplayText = string.Empty + m_iScoreCount;
			m_totalText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_totalText.DisplayText = string.Empty + m_iTotal;
			// int.Parse needs m_bestText to hold a plain integer, as written by StartTally.
			if(m_iTotal-1 > int.Parse(m_bestText.DisplayText))
			{
				m_player.PlaySound("Tally_Once");
				m_newText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_newText));
				m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = true;
				m_newText.GetComponent<TextReaction>().FlashText();
				StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, (m_iTotal));
				m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_bestText.DisplayText = string.Empty + m_iTotal;
				m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
			}
			// Integer division: a total of 300 gives 2 coins.
			int coins = m_iTotal / m_coinDiviser;
			m_coinsText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_coinsText.DisplayText = string.Empty + coins;
			
			StatManager.GetInstance().AddCoins(coins);
			if (!Application.isWebPlayer)
			{
				for (int i = 0; i < m_buttons.Length; ++i)
				{
					m_buttons[i].Toggle = true;
				}
			}
			else
			{
				m_buttons[m_buttons.Length - 1].Toggle = true;
			}
			m_alreadyTapped = true;
			m_leaderboardBtn.Toggle = false;
		}
		switch(m_state)
		{
		case TallyState.Waiting:
			m_delayToCount -=Time.deltaTime;
			// m_delayToCount is never reset, and m_alreadyDone keeps ShowCalcText from starting
			// again while the state stays Waiting.
			if(m_delayToCount < 0 && !m_alreadyDone)
			{
				m_guiCamera.gameObject.SetActive(true);
				GUICamera.GetInstance().SetToView();
				StartCoroutine(ShowCalcText());
				m_alreadyDone = true;
			}
			
			break;
		case TallyState.CountingScore:
			if(m_scoreDone)
			{
				ChangeState(TallyState.CountingLives);
			}
			break;
		
		case TallyState.CountingLives:
			if(m_livesDone)
			{
				ChangeState(TallyState.CountingTotal);
			}
			break;
		
		case TallyState.CountingTotal:
			if(m_totalDone)
			{
				ChangeState(TallyState.CountingCoins);
			}
			break;
		
		case TallyState.CountingCoins:
			if(m_coinsDone)
			{
				ChangeState(TallyState.Idle);
			}
			break;
		
		case TallyState.Idle:
			break;
				
		}
	}
	
	private void ChangeState(TallyState state)
	{
		switch(state)
		{
		case TallyState.Waiting:
			m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = false;
			break;
		case TallyState.CountingScore:
			m_iScoreCount = VMManager.GetInstance().GetScore();
			// Each life is worth 10 points, matching the multiplier text shown earlier.
			m_iLivesCount = VMManager.GetInstance().GetLives() *10;
			// With nothing to count, the buttons are shown straight away and the tally goes to
			// Idle.
			if(m_iLivesCount==0 && m_iScoreCount == 0)
			{
				if (!Application.isWebPlayer)
				{
					for(int i = 0; i < m_buttons.Length; i++)
					{
						m_buttons[i].Toggle = true;
					}
				}
				else
				{
					m_buttons[m_buttons.Length - 1].Toggle = true;
				}
				m_leaderboardBtn.Toggle = false;
				ChangeState(TallyState.Idle);
				// Returning skips the assignment below, which would otherwise overwrite Idle with
				// CountingScore.
				return;
			}
			StartCoroutine(CountDownScore());
			break;
		case TallyState.CountingLives:
			StartCoroutine(CountDownLives());
			break;
		case TallyState.CountingTotal:
			// Target for CountUpTotal, taken from the raw counts.
			m_iTotal = m_iScoreCount + m_iLivesCount;
			StartCoroutine(CountUpTotal());
			break;
		case TallyState.CountingCoins:
			// Each count-up accumulator ends one above its count, so this is score + lives*10 + 2,
			// which the -2 below removes. A score of 250 with 3 lives gives 251 + 31 = 282 and
			// stores 280 as the best.
			m_iTotal = m_parUpVal + m_livesUpVal;
			if(m_iTotal - 2 > int.Parse(m_bestText.DisplayText))
			{
				m_player.PlaySound("Tally_Once");
				m_newText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_newText));
				m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = true;
				m_newText.GetComponent<TextReaction>().FlashText();
				StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, (m_iTotal - 2));
				m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_bestText.DisplayText = string.Empty + (m_iTotal - 2);
				m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
			}
			// The total still includes the +2: 282 / 150 gives 1 coin, or 2 with the CoinDoubler
			// item.
			m_iCoins = m_iTotal / m_coinDiviser;
			
			if(StatManager.GetInstance().IsItemPurchased("CoinDoubler"))
			{
				m_iCoins = m_iCoins * 2;
			}
			
			StatManager.GetInstance().AddCoins(m_iCoins);
			m_alreadyTapped = true; // the coins are paid: a tap while they count up must not pay them again
			StartCoroutine(CountUpCoins());
			if(m_coinsDone)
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
		// Uses the inset's x plus half its width, and its y plus half its width, as a screen point
		// at the text's z. The observer camera then maps it to world space for the particle
		// effect.
		Vector3 coinsPos = new Vector3(text.guiTexture.pixelInset.x + text.guiTexture.pixelInset.width/2, text.guiTexture.pixelInset.y + text.guiTexture.pixelInset.width/2, text.gameObject.transform.position.z);
		
		Vector3 coinGUIPos = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(coinsPos);
		return coinGUIPos; 
	}
}
