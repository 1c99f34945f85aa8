/*
 * Shows a per-hole score card over a frozen game. When shown, it picks a mode: after a finished
 * whole-course run it rearranges the buttons, shows the course total and waits to record a new
 * best; otherwise it pauses with the stats so far. FillUpStats copies per-hole string arrays from
 * StatManager into matching text arrays and stops time, so every exit resets the time scale before
 * leaving. The save buttons try to store progress, then show a confirm view on success or load
 * course select on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class ScoreCardController : GUIViewButtonEventList {

    public GUIViewText[] m_timeTexts;
    public GUIViewText[] m_timeParTexts;
    public GUIViewText[] m_shotsTexts;
    public GUIViewText[] m_parTexts;
    public GUIViewText[] m_deathsTexts;
    public GUIViewText[] m_pointsTexts;
    public GUIViewText m_totalText;
    public GUIViewText m_bestText;
    public GUIViewButton m_backButton;
    public GUIViewButton m_courseBtn;
    public GUIViewButton m_leaderBtn;
    public GUIViewButton m_shopBtn;
    public GUIView m_scoreCardView;
    public GUIView m_confirmView;

    private string[] m_timeArray;
    private string[] m_timeParArray;
    private string[] m_shotsArray;
    private string[] m_parArray;
    private string[] m_deathsArray;
    private string[] m_scoreArray;
    /// <summary>
    /// Starts true; Update takes m_countMax as the best only once this is true, and CountUpTotal
    /// sets it when finished.
    /// </summary>
    private bool m_countingDone = true;
    private int m_countMax;
	private string m_currentCourseName;
	
	private float m_slowerCountSpeed = 0.015f;
    private float m_fasterCountSpeed = 0.075f;

    private CardState m_state;

    protected override void ProcessToggle() {
        if (Toggle) { // turning on
            m_confirmView.Toggle = false;


            if (AdMobManager.Instance != null) {
                AdMobManager.Instance.ShowBannerAd();
            }

			m_currentCourseName = StatManager.GetInstance().GetCurrentCourse();

            // Disables cannon fire while the card is up; Back turns it back on.
            if (GameManager.GetInstance().GetCannon() != null) {
                GameManager.GetInstance().GetCannon().SetCanFire(false);
            }

            // Finished whole-course run: the course button takes the back button's place, and the
            // run total becomes the count target.
            if (GameManager.GetInstance().CourseEnded()
            && StatManager.GetInstance().GetWholeCourseSelected()) {
                StatManager.GetInstance().SetShouldLoadSavedLevel(false);
                m_courseBtn.Toggle = false;
                m_shopBtn.Toggle = false;
                m_backButton.Toggle = false;
                m_courseBtn.LocalPositionInPointSpace = m_backButton.LocalPositionInPointSpace;
                m_courseBtn.Toggle = true;
                m_countMax = StatManager.GetInstance().GetOverallTotal(m_currentCourseName);
                ChangeState(CardState.CountingUp);
            }
            else {
                // Mid-course: the leaderboard button is hidden and the totals show as dashes.
                ChangeState(CardState.Paused);
                m_leaderBtn.Toggle = false;
            }
        }
    }

    private void OnEnable() {
    }

    /// <summary>
    /// Resets the time scale that FillUpStats froze. Mid-course it returns to the HUD and
    /// re-enables the cannon only when neither a HamsterTracker nor a Putting instance exists.
    /// </summary>
    public void Back(GUIViewButton button) {
        if (AdMobManager.Instance != null) {
            AdMobManager.Instance.HideBannerAd();
        }

        if (GameManager.GetInstance().CourseEnded()) {
            Time.timeScale = 1.0f;
            SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
        }
        else {
            Time.timeScale = 1.0f;

            if (GameManager.GetInstance().GetCannon() != null
            && HamsterTracker.GetInstance() == null
            && Putting.GetInstance() == null) {
                GameManager.GetInstance().GetCannon().SetCanFire(true);
            }

            GUIViewCore.Instance.SwitchController("HUD");

            HUD.GetInstance().RestoreHUDState();
        }
    }

    /// <summary>
    /// SaveProgress returning true shows the confirm view, and false goes straight to course
    /// select. ConfirmToShop is the same except that it sets the shop flag to true.
    /// </summary>
    public void ConfirmToCourseSelect(GUIViewButton button) {
        StatManager.GetInstance().SetShouldLoadShop(false);
        if (StatManager.GetInstance().SaveProgress(Application.loadedLevelName)) {
            m_confirmView.Toggle = true;
            m_scoreCardView.Toggle = false;
        }
        else {
            Time.timeScale = 1.0f;
            SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
        }
    }

    public void GoToLeaderboard(GUIViewButton button) {
    }

    public void ConfirmToShop(GUIViewButton button) {
        StatManager.GetInstance().SetShouldLoadShop(true);
        if (StatManager.GetInstance().SaveProgress(Application.loadedLevelName)) {
            m_confirmView.Toggle = true;
            m_scoreCardView.Toggle = false;
        }
        else {
            Time.timeScale = 1.0f;
            SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
        }
    }

    public void Ok(GUIViewButton button) {
        Time.timeScale = 1.0f;
        SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
    }

    private void Update() {
        switch (m_state) {
            case CardState.Idle:
            break;
            case CardState.CountingUp:
            // Checked every frame; if the total never beats the stored best, the state stays
            // CountingUp. Example: a total of 5400 over a best of 5200 writes 5400 as the best
            // text and goes Idle.
            if (m_countingDone
            && m_countMax > StatManager.GetInstance().GetOverallBest(m_currentCourseName)) {
                m_bestText.DisplayText = (string.Empty + m_countMax);
                ChangeState(CardState.Idle);
            }
            break;
            case CardState.Paused:
            break;
        }
    }

    /// <summary>
    /// Loops over the time array's length, so every other stat array and text array must be at
    /// least that long or indexing throws.
    /// </summary>
    private void FillUpStats() {
		m_timeArray = StatManager.GetInstance().GetTimeStats(m_currentCourseName);
		m_timeParArray = StatManager.GetInstance().GetTimeParStats(m_currentCourseName);
        m_shotsArray = StatManager.GetInstance().GetParStats(m_currentCourseName);
        m_parArray = StatManager.GetInstance().GetHoleParExpectedStats(m_currentCourseName);
        m_deathsArray = StatManager.GetInstance().GetDeathsStats(m_currentCourseName);
        m_scoreArray = StatManager.GetInstance().GetScoreStats(m_currentCourseName);
        for (int i = 0; i < m_timeArray.Length; ++i) {
            m_timeTexts[i].DisplayText = m_timeArray[i];
			m_timeParTexts[i].DisplayText = m_timeParArray[i];
            m_shotsTexts[i].DisplayText = m_shotsArray[i];
            m_parTexts[i].DisplayText = m_parArray[i];
            m_deathsTexts[i].DisplayText = m_deathsArray[i];
            m_pointsTexts[i].DisplayText = m_scoreArray[i];
        }
        // Both branches stop time; mid-course the best and total read as dashes.
        if (!GameManager.GetInstance().CourseEnded()) {
            m_bestText.DisplayText = "-";
            m_totalText.DisplayText = "-";
            Time.timeScale = 0.0f;
        }
        else {
			m_bestText.DisplayText = (string.Empty + StatManager.GetInstance().GetOverallBest(m_currentCourseName));
			m_totalText.DisplayText = (string.Empty + StatManager.GetInstance().GetOverallTotal(m_currentCourseName));
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Counts up to m_countMax, showing each value before jumping ahead. Example: 500 shows 0 to
    /// 21, then 31, 41 through 91, then 101, 201, 301, then every value from 401 to 500.
    /// </summary>
    private IEnumerator CountUpTotal() {
        for (int i = 0; i <= m_countMax; ++i) {
            m_totalText.DisplayText = "" + i;

            // jumps for runtime efficiency
            if (i > 20 && i < (m_countMax - 10) && i < 100) {
                i += 9;
            }
			else if (i > 100 && i < (m_countMax - 100)) {
                i += 99;
            }
			else if (i > 1000 && i < (m_countMax - 1000)) {
                i += 999;
            }
            yield return new WaitForSeconds(CountTime(i, m_countMax));
        }
        m_countingDone = true;
    }
	
	/// <summary>
	/// Per-step delay; a non-positive max returns m_fasterCountSpeed.
	/// </summary>
	private float CountTime(int val, int max)
	{
		if(max <= 0)
		{
			return m_fasterCountSpeed;
		}
		float time = Mathf.Clamp((val / max), m_fasterCountSpeed, m_slowerCountSpeed);
		return time;
	}

    /// <summary>
    /// CountingUp and Paused both refill the stats; CountingUp then overrides the total text with
    /// m_countMax.
    /// </summary>
    private void ChangeState(CardState state) {
        switch (state) {
            case CardState.Idle:
            break;
            case CardState.CountingUp:
                FillUpStats();
				m_bestText.DisplayText = (string.Empty + StatManager.GetInstance().GetOverallBest(m_currentCourseName));
				m_totalText.DisplayText = (string.Empty + m_countMax);
            break;
            case CardState.Paused:
                FillUpStats();
            break;
        }

        m_state = state;
    }

    /// <summary>
    /// Idle means done, CountingUp means waiting to record a best, and Paused is the mid-course
    /// view.
    /// </summary>
    private enum CardState {
        Idle,
        CountingUp,
        Paused
    }
}
