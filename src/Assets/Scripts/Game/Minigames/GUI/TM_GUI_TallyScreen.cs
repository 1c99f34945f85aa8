/*
 * Runs the end-of-round tally for the target minigame. After a two-second wait it shows the lives
 * calculation, counts the score down into a running figure, counts the lives bonus down the same
 * way, counts up the combined total and finally counts up the coins earned. Update moves a
 * TallyState machine along by polling the done flag each counting coroutine sets when it finishes,
 * and ChangeState starts the next coroutine. Score and lives come from TargetMinigameManager,
 * while the stored best and coins go through StatManager. A tap during counting stops every
 * coroutine, writes the final figures at once and pays the coins unless they were already paid.
 */
using UnityEngine;
using System.Collections;
 
public class TMTallyScreen : GUIViewButtonEventList
{
    public Camera m_guiCamera = null;
    public GameObject m_textView = null;
 
    /// <summary>
    /// Every write to one of these texts also goes to the dark copy from its TextReaction, so both
    /// layers always show the same value.
    /// </summary>
    public GUIViewText m_scoreCountDownText = null;
    public GUIViewText m_scoreCountUpText = null;
 
    public GUIViewText m_livesCountDownText = null;
    public GUIViewText m_livesCountUpText = null;
 
    public GUIViewText m_livesText = null;
    public GUIViewText m_calcText = null;
 
    public GUIViewText m_totalText = null;
    public GUIViewText m_bestText = null;
 
    public GUIViewText m_coinsText = null;
 
    public GUIViewText m_newText = null; 
 
    public GUIViewButton m_replayBtn = null;
 
    /// <summary>
    /// Bounds in seconds for the per-step delay CountTime returns: each counting step waits between
    /// 0.015 and 0.075 s.
    /// </summary>
    private float m_slowerCountSpeed = 0.075f;
    private float m_fasterCountSpeed = 0.015f;
    /// <summary>
    /// Seconds the Waiting state counts down in Update before the tally screen is shown.
    /// </summary>
    private float m_delayToCount = 2.0f;
 
    /// <summary>
    /// Score and lives bonus (lives times ten), captured when CountingScore is entered; the tap
    /// path in Update also sums them for the final total.
    /// </summary>
    private int m_iScoreCount = 0;
    private int m_iLivesCount = 0;
    private bool m_scoreDone = false;
    private bool m_livesDone = false;
    private bool m_totalDone = false;
    private bool m_coinsDone = false;
    /// <summary>
    /// Set once coins have been paid, either by a tap or on entering CountingCoins, so a later tap
    /// does nothing.
    /// </summary>
    private bool m_alreadyTapped = false;
 
    /// <summary>
    /// Stops the Waiting branch of Update from starting ShowCalcText again, because the state stays
    /// Waiting until that coroutine ends.
    /// </summary>
    private bool m_alreadyDone = false;
 
    /// <summary>
    /// Running figures the two count-down coroutines build. Each ends one above its count (see
    /// CountDownScore), and CountingCoins adds them together.
    /// </summary>
    private int m_parUpVal = 0;
    private int m_livesUpVal = 0;
    private int m_fasterVal = 0;
	
	private int m_iTotal = 0;
	private int m_iCoins = 0;
 
	/// <summary>
	/// Coins are the total divided by this using integer division, so 400 points earn 2 coins and
	/// 149 earn none.
	/// </summary>
	private static int m_coinDiviser = 150;
    
	private AudioClipPlayer m_player = null;
	
    /// <summary>
    /// Set in Awake; GetInstance returns the most recently awakened tally screen.
    /// </summary>
    private static TMTallyScreen m_instance = null;
    private enum TallyState
    {
        Waiting,
        CountingScore,
        CountingLives,
        CountingTotal,
        CountingCoins,
        Idle
    }
 
    /// <summary>
    /// When the view is toggled on, shows the banner ad if an AdMobManager instance exists.
    /// </summary>
    protected override void ProcessToggle()
    {
        if (Toggle)
        {
            if (AdMobManager.Instance != null)
            {
                AdMobManager.Instance.ShowBannerAd();
            }
        }
    }
 
    /// <summary>
    /// Button handler that reloads the current level through SceneTransition's fade.
    /// </summary>
    public void Replay(GUIViewButton button)
    {
        SceneTransition.GetInstance().FadeToLoad(Application.loadedLevelName, false);
    }
 
    private TallyState m_state = TallyState.Waiting;
    /// <summary>
    /// Resets the screen: hides the replay button, enters Waiting (which hides the new-best text)
    /// and shows the stored best for this level. The best must be written here, because later code
    /// parses m_bestText.DisplayText as an int.
    /// </summary>
    public void StartTally()
    {
	    m_player = GetComponent<AudioClipPlayer>();
			
        m_replayBtn.Toggle = false;
        ChangeState(TallyState.Waiting);
        m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_bestText.DisplayText = "" + StatManager.GetInstance().GetHoleBest(Application.loadedLevelName);
    }
 
    public static TMTallyScreen GetInstance()
    {
        return m_instance;
    }
 
    /// <summary>
    /// Counts the score display down to zero while a second display counts up from zero. Each pass
    /// shows the values first and then steps, so m_parUpVal ends at the score plus one: score 5
    /// shows 0 to 5 and leaves 6. Large counts jump: with score 50, i goes from 50 to 41 while
    /// m_parUpVal gains 10, then moves one at a time; above 100 each pass moves by 100. Every jump
    /// in i (the skip plus the loop's decrement) adds the same amount to m_parUpVal.
    /// </summary>
    private IEnumerator CountDownScore()
    {
        GUIViewText textDarkDown = m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText();
        GUIViewText textDark = m_scoreCountUpText.GetComponent<TextReaction>().GetDarkText();
 
        for (int i = m_iScoreCount; i >= 0; i--)
        {
 
			m_player.PlaySound("Increment_Once");
			
            m_scoreCountDownText.DisplayText = textDarkDown.DisplayText = "" + i;
            m_scoreCountUpText.DisplayText = textDark.DisplayText = "" + m_parUpVal;
 
            if (i > 20 && i > m_iScoreCount - 10 && i < 100)
            {
                i -= 9;
                m_parUpVal += 10;
            }
            else if (i > 100)
            {
                i -= 99;
                m_parUpVal += 100;
            }
            else
            {
                m_parUpVal += 1;
            }
 
            yield return new WaitForSeconds(CountTime(i, m_iScoreCount));
        }
 
        // The finishing sound and particles play only for a positive score. m_scoreDone is set
        // either way so that Update moves on to lives.
        if (m_iScoreCount > 0)
        {
			m_player.PlaySound("Tally_Once");
			
            m_scoreCountUpText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_scoreCountUpText));
        }
 
        m_scoreDone = true;
    }
 
    /// <summary>
    /// Same count-down for the lives bonus, stepping by ten above 20. m_livesUpVal also ends at the
    /// count plus one: 30 jumps to 21 with 10 added, then goes down to 0 one at a time, leaving 31.
    /// </summary>
    private IEnumerator CountDownLives()
    {
        GUIViewText darkText = m_livesCountUpText.GetComponent<TextReaction>().GetDarkText();
        GUIViewText darkTextDown = m_livesCountDownText.GetComponent<TextReaction>().GetDarkText();
 
        for (int i = m_iLivesCount; i >= 0; i--)
        {
			m_player.PlaySound("Decrement_Once");
			
            m_livesCountDownText.DisplayText = darkTextDown.DisplayText = "" + i;
            m_livesCountUpText.DisplayText = darkText.DisplayText = "" + m_livesUpVal;
 
            if (i > 20)
            {
                i -= 9;
                m_livesUpVal += 10;
            }
           else
            {
                m_livesUpVal += 1;
            }
 
            
            yield return new WaitForSeconds(CountTime(i, m_iLivesCount));
        }
 
        // Particles play on the coins text here, not on the lives text, and only when there was a
        // bonus.
        if (m_iLivesCount > 0)
        {
            m_coinsText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
        }
 
        m_livesDone = true;
    }
 
    /// <summary>
    /// Lives are read before the first wait. The lives, the multiplier and the product then appear
    /// half a second apart, and after one more second the score count starts. For example, 3 lives
    /// shows 3, "x 10 =" and 30.
    /// </summary>
    private IEnumerator ShowCalcText()
    {
        int lives = TargetMinigameManager.GetInstance().GetLives();
        yield return new WaitForSeconds(0.5f);
        m_livesText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesText.DisplayText = ""+lives;
        yield return new WaitForSeconds(0.5f);
        m_calcText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_calcText.DisplayText = "x 10 =";
        yield return new WaitForSeconds(0.5f);
        m_livesCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesCountDownText.DisplayText = ""+lives * 10;
        yield return new WaitForSeconds(1.0f);
        ChangeState(TallyState.CountingScore);
    }
 
    /// <summary>
    /// Counts the total up from zero. While below 100 and more than 10 short of the total it steps
    /// by 10; while above 100 and more than 100 short it steps by 100. The final stretch therefore
    /// always runs one by one to the exact total.
    /// </summary>
    private IEnumerator CountUpTotal()
    {
        GUIViewText textDark = m_totalText.GetComponent<TextReaction>().GetDarkText();
 
        for (int i = 0; i <= m_iTotal; i++)
        {
			m_player.PlaySound("Increment_Once");
			
            m_totalText.DisplayText = textDark.DisplayText = "" + i;
 
            if (i > 20 && i < m_iTotal - 10 && i < 100)
            {
                i += 9;
            }
            else if (i > 100 && i < m_iTotal - 100)
            {
                i += 99;
            }
            else if (i > 1000 && i < m_iTotal - 1000)
            {
                i += 999;
            }
 
            yield return new WaitForSeconds(CountTime(i, m_iTotal));
        }
		
		m_player.PlaySound("Tally_Once");
			
        m_totalText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_totalText));
 
        m_totalDone = true;
    }
 
    /// <summary>
    /// Same count-up for coins, then shows the replay button and sets m_coinsDone. The coins were
    /// already added in ChangeState; this only animates them.
    /// </summary>
    private IEnumerator CountUpCoins()
    {
        GUIViewText textDark = m_coinsText.GetComponent<TextReaction>().GetDarkText();
 
        for (int i = 0; i <= m_iCoins; i++)
        {
			m_player.PlaySound("Increments_Once");
			
            m_coinsText.DisplayText = textDark.DisplayText = "" + i;
 
            if (i > 20 && i < m_iCoins - 10 && i < 100)
            {
                i += 9;
            }
            else if (i > 100 && i < m_iCoins - 100)
            {
                i += 99;
            }
 
            yield return new WaitForSeconds(CountTime(i, m_iCoins));
        }
		
		m_player.PlaySound("Tally_Once");
						
        m_coinsText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_coinsText));
        m_replayBtn.Toggle = true;
        m_coinsDone = true;
    }
 
    /// <summary>
    /// Delay for one counting step. val / max is integer division, so it is 0 while val is below
    /// max, which clamps up to 0.015 s, and 1 or more once val reaches max, which clamps down to
    /// 0.075 s. A max of zero or less returns 0.015 s directly.
    /// </summary>
    private float CountTime(int val, int max)
    {
        if (max <= 0)
            return m_fasterCountSpeed;
 
        float time = Mathf.Clamp((val / max), m_fasterCountSpeed, m_slowerCountSpeed);
        return time;
    }
 
    protected void Awake()
    {
        m_instance = this;
    }
 
    /// <summary>
    /// Runs the reset and puts the final score in the count-down text before the tally begins.
    /// </summary>
    protected void Start()
    {
        StartTally();
 
        int score = TargetMinigameManager.GetInstance().GetScore();
        m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_scoreCountDownText.DisplayText = "" + score;
 
    }
 
    protected void Update()
    {
        // A tap during any counting state skips to the end. Taps are ignored while Waiting or
        // Idle, and after the coins are paid.
        if (Input.GetMouseButtonDown(0) && !m_alreadyTapped && m_state != TallyState.Waiting && m_state != TallyState.Idle)
        {
            // Stops every counting coroutine, so their done flags stay unset. The state is forced
            // to Idle so the switch below no longer polls them.
            this.StopAllCoroutines();
            m_state = TallyState.Idle;
 
            // Uses the exact counts rather than the running figures, which each carry an extra
            // one.
            m_iTotal = m_iScoreCount + m_iLivesCount;
            m_scoreCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_scoreCountDownText.DisplayText =
            m_livesCountDownText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesCountDownText.DisplayText = "0";
 
            m_livesCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_livesCountUpText.DisplayText = "" + m_iLivesCount;
            m_scoreCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_scoreCountUpText.DisplayText = "" + m_iScoreCount;
            m_totalText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_totalText.DisplayText = "" + m_iTotal;
 
            // Relies on the number StartTally wrote into m_bestText. A new best is stored only
            // when the total beats the old best by two or more: best 100 needs a total of 102.
            if (m_iTotal - 1 > int.Parse(m_bestText.DisplayText))
            {
				m_player.PlaySound("Tally_Once");
				
                m_newText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_newText));
                m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = true;
                m_newText.GetComponent<TextReaction>().FlashText();
                StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal);
                m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_bestText.DisplayText = "" + m_iTotal;
                m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
            }
            
			// Integer division by 150, so a total of 320 pays 2 coins.
			int coins = m_iTotal / m_coinDiviser;
			m_coinsText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_coinsText.DisplayText = "" + coins;
 
            StatManager.GetInstance().AddCoins(coins);
 
            m_replayBtn.Toggle = true;
 
            m_alreadyTapped = true;
        }
 
        switch (m_state)
        {
            case TallyState.Waiting:
 
                // Counts the two-second delay down. Once it runs out, the first pass shows the GUI
                // camera and starts the lives calculation.
                m_delayToCount -= Time.deltaTime;
                if (m_delayToCount < 0.0f)
                {
                    if (!m_alreadyDone)
                    {
                        m_guiCamera.gameObject.SetActive(true);
                        GUICamera.GetInstance().SetToView();
                        StartCoroutine(ShowCalcText());
                        m_alreadyDone = true;
                    }
                }
 
                break;
            // Each counting state only waits for its coroutine's done flag, then lets ChangeState
            // start the next stage.
            case TallyState.CountingScore:
                if (m_scoreDone)
                {
                    ChangeState(TallyState.CountingLives);
                }
 
                break;
            case TallyState.CountingLives:
 
                if (m_livesDone)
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
            case TallyState.CountingCoins:
                if (m_coinsDone) ChangeState(TallyState.Idle);
                break;
            case TallyState.Idle:
 
                break;
        }
 
    }
 
    /// <summary>
    /// Runs the entry work for a state and records the state at the end. Entry code may itself call
    /// ChangeState, so whichever assignment runs last wins.
    /// </summary>
    private void ChangeState(TallyState state)
    {
        switch (state)
        {
            case TallyState.Waiting:
                m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = false;
                break;
            case TallyState.CountingScore:
                m_iScoreCount = TargetMinigameManager.GetInstance().GetScore();
                m_iLivesCount = TargetMinigameManager.GetInstance().GetLives() * 10;
 
                // With nothing to count, the tally goes straight to Idle. The return skips the
                // final assignment, so m_state is not overwritten with CountingScore.
                if (m_iLivesCount == 0 && m_iScoreCount == 0)
                {
                    m_replayBtn.Toggle = true;
                    ChangeState(TallyState.Idle);
                    return;
                }
 
                StartCoroutine(CountDownScore());
 
                break;
            case TallyState.CountingLives:
                StartCoroutine(CountDownLives());
 
                break;
            case TallyState.CountingTotal:
                // This m_iTotal comes from the exact counts and only drives the count-up
                // animation.
                m_iTotal = m_iScoreCount + m_iLivesCount;
                StartCoroutine(CountUpTotal());
                break;
            case TallyState.CountingCoins:
                // Recomputed from the running figures, each one above its count, which is why 2 is
                // taken off below. Score 50 and 3 lives give 51 + 31 = 82, and 80 is compared and
                // stored.
                m_iTotal = m_parUpVal + m_livesUpVal;
                if (m_iTotal - 2 > int.Parse(m_bestText.DisplayText))
                {
					m_player.PlaySound("Tally_Once");
					
                    m_newText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_newText));
                    m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = true;
                    m_newText.GetComponent<TextReaction>().FlashText();
                    StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotal - 2);
                    m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_bestText.DisplayText = "" + (m_iTotal - 2);
                    m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
                }
 
                // Integer division of m_iTotal by 150. If CoinDoubler was purchased, the result is
                // doubled.
                m_iCoins = m_iTotal / m_coinDiviser;
 
                if (StatManager.GetInstance().IsItemPurchased("CoinDoubler"))
                {
                    m_iCoins *= 2;
                }
 
                // The coins are added to the stats before the count-up animation starts.
                StatManager.GetInstance().AddCoins(m_iCoins);
                m_alreadyTapped = true; // the coins are paid: a tap while they count up must not pay them again
 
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
 
    /// <summary>
    /// Turns a text's pixel inset into a world point for its particle effect. x is taken at the
    /// centre of the inset, z from the text object, and the point is converted through
    /// GUIViewCore's ObserverCamera, which TargetMinigameManager sets to the aim camera.
    /// </summary>
    private Vector3 CalcGUIPos(GUIViewText text)
    {
 
        Vector3 position = new Vector3(text.guiTexture.pixelInset.x + text.guiTexture.pixelInset.width / 2,
        text.guiTexture.pixelInset.y + text.guiTexture.pixelInset.width / 2, text.gameObject.transform.position.z);
 
        Vector3 worldPos = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(position);
 
        return worldPos;
    }
 
}
