/*
 * Runs the end-of-hole tally screen. After a short delay it shows the distance and the stored
 * best, then counts up the coin bonus, the kill bonus and the total in turn, each in its own
 * coroutine. Update polls the done flags that the coroutines set and calls ChangeState to start
 * the next stage, so the stages run Waiting, Coins, Kills, Total, Idle. A tap during counting
 * stops the coroutines and jumps to Idle, which writes every final value at once, records a new
 * best when one is earned and shows the buttons. Start reads the round's figures and caches the
 * audio player before anything counts.
 */
using UnityEngine;
using System.Collections;

public class PepperTally : GUIViewButtonEventList {

    /// <summary>
    /// Stages in the order Update advances them; Idle is final and ignores further taps.
    /// </summary>
    private enum TallyState {
        Waiting,
        Coins,
        Kills,
        Total,
		Idle
    }
	
	// View to be turned on for display
	public GameObject m_textView;
	public GUIViewText m_distText;
	public GUIViewText m_coinText;
	public GUIViewText m_coinsCountUpText;
	public GUIViewText m_killText;
	public GUIViewText m_killsCountUpText;
	public GUIViewText m_totalCountUpText;
	public GUIViewText m_bestText;
	public GUIViewText m_newText;
	
	public GUIViewButton[] m_buttons;
	
    private bool m_distDone;
    /// <summary>
    /// Set true by CountCoins, CountKills and CountTotal as each loop finishes; Update polls them
    /// to start the next stage.
    /// </summary>
    private bool m_coinsDone;
    private bool m_killsDone;
    private bool m_totalDone;
    /// <summary>
    /// Let a tap skip the count only once, and keep the Waiting reveal from running twice.
    /// </summary>
    private bool m_alreadyTapped = false;
    private bool m_alreadyDone = false;

    /// <summary>
    /// Running values shown by the count-up texts; they start at zero and only grow during a tally.
    /// </summary>
    private int m_coinsUpVal;
    private int m_killsUpVal;
    private int m_totalUpVal;

    private AudioClipPlayer m_player;
    private static PepperTally m_instance;
    private TallyState m_state;
	
	/// <summary>
	/// Figures for this round, filled in by Start; the coin count is reduced by three per kill.
	/// </summary>
	private int m_iCoinCount;
	private int m_iKillCount;
	private int m_iTotalCount;
	private int m_iDistTraveled;
	
	/// <summary>
	/// Per-step delays for the count-up loops, and the seconds Waiting holds before the reveal;
	/// m_delayToCount is decremented in place, so it covers one tally.
	/// </summary>
	private float m_slowerCountSpeed = 0.075f;
    private float m_fasterCountSpeed = 0.015f;
	private float m_delayToCount = 2.0f; // 2 seconds
	
	/// <summary>
	/// Shows the banner ad when this view is toggled on; turning it off does nothing here.
	/// </summary>
	protected override void ProcessToggle()
	{

		if (Toggle) // turning on
		{
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.ShowBannerAd();	
			}
		}
	}
	
	/// <summary>
	/// Reloads the current scene through the fade transition, which restarts the hole.
	/// </summary>
	public void Replay( GUIViewButton button )
	{
		SceneTransition.GetInstance().FadeToLoad(Application.loadedLevelName);
	}

    /// <summary>
    /// Starts the fade to the course select screen, then asks for an interstitial if the ad manager
    /// exists.
    /// </summary>
    public void SelectCourse(GUIViewButton button) {
        SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
		
		if(AdMobManager.Instance != null)
		{
			AdMobManager.Instance.ShowInterstitialAd();	
		}
    }

    public void ShowLeaderboard(GUIViewButton button) {
    }

    /// <summary>
    /// Resets the screen for a new tally: caches the audio player the coroutines use, hides every
    /// button until Idle shows them again, and enters Waiting.
    /// </summary>
    public void StartTally() {
        m_player = GetComponent<AudioClipPlayer>();
		for(int  i = 0; i < m_buttons.Length; i++)
		{	
        	m_buttons[i].Toggle = false;
		}
        ChangeState(TallyState.Waiting);
    }

    /// <summary>
    /// Returns the instance set in Awake; it is null before any PepperTally has awoken.
    /// </summary>
    public static PepperTally GetInstance() {
        return m_instance;
    }

    /// <summary>
    /// Shows the coin line, waits one second, then counts m_coinsUpVal up to five per coin, ten per
    /// step while more than ten remain and then one at a time. Example: 3 coins gives loop 15; i=0
    /// jumps to 9 and shows 10, then i=10 to 14 show 11 through 15.
    /// </summary>
    private IEnumerator CountCoins() {
		GUIViewText text = m_coinText;
		string txt = (string.Empty + m_iCoinCount + " x 5 =");
		// Each label has a dark copy reached through TextReaction, and both get the same string.
		m_coinText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
		text.DisplayText = txt;
		yield return new WaitForSeconds(1.0f);
        int loop = m_iCoinCount * 5;
        for (int i = 0; i < loop; i++) {
            if (i + 10 < loop) {
                i += 9;
                m_coinsUpVal += 10;
            }
            else {
                ++m_coinsUpVal;
            }
			m_player.PlaySound("Decrement_Once");
			GUIViewText numText = m_coinsCountUpText; 
			string numTxt = (string.Empty + m_coinsUpVal);
			m_coinsCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = numTxt;
            numText.DisplayText = numTxt;
            // The delay for each step comes from CountTime, so the count spreads across frames
            // instead of finishing at once.
            yield return new WaitForSeconds(CountTime(i, m_iCoinCount));
        }
        // Reached only when the loop ends normally; after a tap's StopAllCoroutines the flag stays
        // false, and Idle no longer polls it.
        m_coinsDone = true;
    }

    /// <summary>
    /// Same scheme as CountCoins, at ten per kill. Example: 2 kills gives loop 20; the first step
    /// shows 10, then 11 through 20.
    /// </summary>
    private IEnumerator CountKills() {
		GUIViewText text = m_killText;
		string txt = (string.Empty + m_iKillCount + " x 10 =" );
		m_killText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
		text.DisplayText = txt;
		yield return new WaitForSeconds(1.0f);
        int loop = m_iKillCount * 10;
        for (int i = 0; i < loop; i++) {
            if (i + 10 < loop) {
                i += 9;
                m_killsUpVal += 10;
            }
            else {
                ++m_killsUpVal;
            }
			m_player.PlaySound("Decrement_Once");
			GUIViewText numText = m_killsCountUpText; 
			string numTxt = (string.Empty + m_killsUpVal);
			m_killsCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = numTxt;
            numText.DisplayText = numTxt;
            yield return new WaitForSeconds(CountTime(i, m_iKillCount));
        }
        m_killsDone = true;
    }

    /// <summary>
    /// Counts from zero to m_iTotalCount, which already includes distance, fifty per step while
    /// more than fifty remain, then one at a time. Example: a total of 120 shows 50, 100, then 101
    /// through 120.
    /// </summary>
    private IEnumerator CountTotal() {
        for (int i = 0; i < m_iTotalCount; i++) {
            if (i + 50 < m_iTotalCount) {
                i += 49;
                m_totalUpVal += 50;
            }
            else {
                ++m_totalUpVal;
            }
			m_player.PlaySound("Decrement_Once");
			GUIViewText text = m_totalCountUpText; 
			string txt = (string.Empty + m_totalUpVal);
			m_totalCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
            text.DisplayText = txt;
            yield return new WaitForSeconds(CountTime(i, m_iTotalCount));
        }
        m_totalDone = true;
    }
	
	/// <summary>
	/// Delay between count-up steps; a non-positive max returns m_fasterCountSpeed instead of
	/// dividing by zero.
	/// </summary>
	private float CountTime(int val, int max)
	{
		if(max <= 0)
		{
			return m_fasterCountSpeed;
		}
		float time = Mathf.Clamp((val / max), m_slowerCountSpeed, m_fasterCountSpeed);
		return time;
	}
	
	/// <summary>
	/// Registers the static instance before any Start runs, so GetInstance works early.
	/// </summary>
	protected void Awake() {
        m_instance = this;
    }

    protected void Start() {
		m_iDistTraveled = EPManager.GetInstance().GetDistanceTraveled();
		m_iKillCount = EPManager.GetInstance().GetEnemiesKilled();
		// Example: 20 coins earned with 4 kills leave 8 coins; the total is then distance plus 8*5
		// plus 4*10, that is distance plus 80.
		m_iCoinCount = EPManager.GetInstance().GetCoinsEarned() - (m_iKillCount*3);
		m_iTotalCount = m_iDistTraveled + ((m_iCoinCount * 5) + (m_iKillCount * 10));
        StartTally();
    }

    protected void Update() {
        // A click while a count runs stops every coroutine and jumps to Idle, which writes the
        // final numbers. Clicks during Waiting or Idle, or after the first skip, are ignored.
        if (Input.GetMouseButtonDown(0) && !m_alreadyTapped
            && m_state != TallyState.Waiting
            && m_state != TallyState.Idle) {
                StopAllCoroutines();
                ChangeState(TallyState.Idle);
                m_alreadyTapped = true;
        }

        switch (m_state) {
            case TallyState.Waiting:
			// Counts the delay down in scaled time. When it runs out, this turns on the GUI
			// camera, shows the distance and the stored best, and starts the coin count.
			m_delayToCount -= Time.deltaTime;
			if( m_delayToCount < 0.0f &&
				m_alreadyDone == false)
			{
				GUICamera.GetInstance().gameObject.SetActive(true);	
				GUICamera.GetInstance().SetToView();
				GUIViewText text = m_distText;
				string txt = (string.Empty + m_iDistTraveled);
				m_distText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
				text.DisplayText = txt;
				text = m_bestText;
				// Idle later parses this best text, so it must be numeric by then; taps cannot
				// reach Idle before this runs.
				txt = (string.Empty + StatManager.GetInstance().GetHoleBest(Application.loadedLevelName));
				m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
				text.DisplayText = txt;
                ChangeState(TallyState.Coins);
                m_alreadyDone = true;
			}
            break;
            case TallyState.Coins:
            // Each stage hands off only once its coroutine has set its flag.
            if (m_coinsDone) {
                ChangeState(TallyState.Kills);
            }
            break;
            case TallyState.Kills:
            if (m_killsDone) {
                ChangeState(TallyState.Total);
            }
            break;
            case TallyState.Total:
            if (m_totalDone) {
                ChangeState(TallyState.Idle);
            }
            break;
            case TallyState.Idle:
            break;
        }
    }

    /// <summary>
    /// Runs the entry work for the new state, then records it; m_state changes only after the
    /// switch.
    /// </summary>
    private void ChangeState(TallyState state) {
        switch (state) {
            case TallyState.Waiting:
			// Hides the new-best label and its dark copy until Idle decides whether to show them.
			m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = false;
			
            break;
            case TallyState.Coins:
            StartCoroutine(CountCoins());
            break;
            case TallyState.Kills:
            StartCoroutine(CountKills());
            break;
            case TallyState.Total:
            StartCoroutine(CountTotal());
            break;
            case TallyState.Idle:
			// Writes every final figure directly, so the screen is complete even when a tap cut a
			// coroutine short.
			GUIViewText text = m_coinText;
			string txt = (string.Empty + m_iCoinCount + " x 5 =");
			m_coinText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
			text.DisplayText = txt;
			
			text = m_coinsCountUpText;
			txt = (string.Empty + (m_iCoinCount * 5));
			m_coinsCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
			text.DisplayText = txt;
			
			text = m_killText;
			txt = (string.Empty + m_iKillCount + " x 10 =" );
			m_killText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
			text.DisplayText = txt;
			
			text = m_killsCountUpText;
			txt = (string.Empty + (m_iKillCount * 10));
			m_killsCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
			text.DisplayText = txt;
			
			text = m_totalCountUpText;
			txt = (string.Empty + m_iTotalCount);
			m_totalCountUpText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
			text.DisplayText = txt;
			
			// Compares against the best shown since Waiting. Example: a total of 100 against a
			// best of 98 passes, since 99 > 98. It then plays the sound, shows and flashes the new
			// label, saves the best and updates its text with particles.
			if(m_iTotalCount - 1 > int.Parse(m_bestText.DisplayText))
			{
				m_player.PlaySound("Tally_Once");
				m_newText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_newText));
				m_newText.guiText.enabled = m_newText.GetComponent<TextReaction>().GetDarkText().guiText.enabled = true;
				m_newText.GetComponent<TextReaction>().FlashText();
				StatManager.GetInstance().SetHoleBest(Application.loadedLevelName, m_iTotalCount);
				text = m_bestText;
				txt = (string.Empty + m_iTotalCount);
				m_bestText.GetComponent<TextReaction>().GetDarkText().DisplayText = txt;
				text.DisplayText = txt;
				m_bestText.GetComponent<TextReaction>().ParticleEffect(CalcGUIPos(m_bestText));
			}
			
			// Buttons hidden in StartTally reappear only here.
			for(int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].Toggle = true;
			}
			
            break;
        }

        m_state = state;
    }
	
	/// <summary>
	/// Builds a screen point from the text's pixel inset and converts it to world space through the
	/// observer camera, to place particle effects.
	/// </summary>
	private Vector3 CalcGUIPos(GUIViewText text)
	{
        float x = text.guiTexture.pixelInset.x + (text.guiTexture.pixelInset.width / 2);
        float y = text.guiTexture.pixelInset.y + (text.guiTexture.pixelInset.width / 2);
        Vector3 pos = new Vector3(x, y, text.gameObject.transform.position.z);
        Vector3 updated = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(pos);		
		return updated;
	}
}
