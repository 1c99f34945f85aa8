/*
 * Drives the course-selection menu. When the menu is shown, it reactivates the scrolling course
 * map and hides or locks the night-water courses according to a flag and a purchase. On Start it
 * recentres the map on the last view name saved in StatManager. Each frame, Update keeps the lock
 * overlay following the night-water view and steps a small state machine that shows an arrow only
 * while the scroller has a neighbour in that direction. Button handlers play a sound and then
 * either switch to another GUI controller or call FadeOut, which maps an integer code to a scene
 * and starts a fade-load.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Reacts to being shown or hidden through the inherited Toggle property and the ProcessToggle
/// override.
/// </summary>
public class SelectCourseController : GUIViewButtonEventList
{
    public GUIView m_notifyView;
    public GUIView m_scrollView;

    public GUIViewTexture m_up;
    public GUIViewTexture m_down;

    public GUIViewText m_notifyTextLight;
    public GUIViewText m_notifyTextDark;

    public GUIViewScrollView m_scroller;
    public float m_swipeSpeed = 15.0f;
    public float m_readjustSpeed = 2.0f;
    public float m_correctingSpeed = 5.0f;

    public GUIView m_waterNightLock;
    public GUIView m_waterNight;
    public bool m_hideWaterNight = false;
    public GUIView[] m_waterNightViews;
    public GUIView[] m_shiftDesert;
    
    /// <summary>
    /// Unit directions passed to GetViewFromCenterInDirection, with up as +y and down as -y.
    /// </summary>
    private Vector2 m_upDir = new Vector2(0,1);
    private Vector2 m_downDir = new Vector2(0, -1);
    private Vector2 m_origViewPos;
    private Vector2 m_newViewPos;
    private float m_xAccel;
    public Camera m_currentCamera;
    
    /// <summary>
    /// Counter moved by SwipedUp and SwipedDown, starting at 1 and compared against m_numOfLevels.
    /// </summary>
    private int m_currentLevel = 1;
    public int m_numOfLevels;

    private AudioClipPlayer m_player;

    private LevelState m_state;

    private GUIView m_startingLevel;
    private GUIViewScrollView m_scrollingCourseGUI;

    /// <summary>
    /// Set in Awake, so GetInstance returns null before this object has awoken; if several
    /// instances exist, the last one to wake wins.
    /// </summary>
    private static SelectCourseController m_instance = null;

    /// <summary>
    /// Starts at positive infinity so the first comparison in Update differs from any real position
    /// and the lock overlay is placed on the first frame.
    /// </summary>
    private float m_waterNightY = float.PositiveInfinity;

    /// <summary>
    /// Which arrows are showing: Starting means not yet decided, and each CantSwipe state hides the
    /// arrow for that direction.
    /// </summary>
    private enum LevelState
    {
        Starting,
        CanSwipeUpAndDown,
        CantSwipeUp,
        CantSwipeDown,
    }

    /// <summary>
    /// Runs when Toggle changes. On show, it hides both arrows and resets m_state to Starting so
    /// the next Update recomputes them from the scroller's neighbours. On hide, it only lowers the
    /// scroller's layer from 40 to 20.
    /// </summary>
    protected override void ProcessToggle()
    {
        if (Toggle)
        {
            m_scrollView.gameObject.SetActive(true);
            m_up.Toggle = m_down.Toggle = false;

            m_state = LevelState.Starting;
            m_scroller.LayerAboveParent = 40;


            // Hiding the night courses also stores WaterCourseTitleBtn as the selected scene, so
            // the saved selection names a view that stays active.
            if (m_hideWaterNight)
            {
                foreach (var view in m_waterNightViews)
                {
                    view.gameObject.SetActive(false);
                }

                StatManager.GetInstance().SetSceneSelected("WaterCourseTitleBtn");

                //shift desert title to the right place
                foreach (var view in m_shiftDesert)
                {
                    // Keeps each view's x and sets only its local y to -250 in point space.
                    view.LocalPositionInPointSpace = new Vector2(view.LocalPositionInPointSpace.x, -250);
                }
            }

            // The lock overlay is dismissed when the pack is bought or the night courses are
            // hidden; otherwise its GameObject is activated, and Update then positions it.
            if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels") || m_hideWaterNight)
            {
                m_waterNightLock.Toggle = false;
            }
            else
            {
                m_waterNightLock.gameObject.SetActive(true);
            }
        }
        else
        {
            m_scroller.LayerAboveParent = 20;
        }
    }

    /// <summary>
    /// Subscribed to the scroller's OnHitEvent in Start. hitGameObject must carry a GUIViewButton,
    /// because _parentButton is used without a null check.
    /// </summary>
    public void GetCourseSelected(GameObject hitGameObject)
    {
        var _parentButton = hitGameObject.GetComponent<GUIViewButton>();

        Debug.Log(hitGameObject);

        if (_parentButton.InputEnabled)
        {
            _parentButton.ForceSelect = true;
        }

        // The shop button's name is not saved, so Start's recentring never targets it.
        if (_parentButton.name != "ShopBtn")
            StatManager.GetInstance().SetSceneSelected(hitGameObject.name);

        // Only a hit on a button with a CourseHandler makes that course current and sets the
        // whole-course flag; Start clears that flag again on the next load of this menu.
        if (_parentButton.GetComponent<CourseHandler>() != null)
        {
            _parentButton.GetComponent<CourseHandler>().SetCurrentCourse();
            StatManager.GetInstance().SetWholeCourseSelected(true);
        }
    }

    public static SelectCourseController GetInstance()
    {
        return m_instance;
    }

    void Awake()
    {
        if (Application.isEditor)
        {
            if (StatManager.GetInstance())
            {
            }
        }
        // Stores this object for GetInstance.
        m_instance = this;
    }

    void Start()
    {
        m_player = GetComponent<AudioClipPlayer>();
        // Scaled time drives WaitForSeconds in WaitForButtonEnable, so a time scale left at 0 by a
        // paused scene would stall those waits.
        Time.timeScale = 1;

        if (StatManager.GetInstance())
        {
            // Clears the whole-course flag on every entry to this menu; GetCourseSelected sets it
            // again when a course is picked.
            StatManager.GetInstance().SetWholeCourseSelected(false);
        }

        // Set the output camera for drawing the GUIView
        MonoSingleton<GUIViewCore>.Instance.ObserverCamera = m_currentCamera;

        if (ScrollingCourseGUI != null)
        {
            // Goes through the property, which also fills m_scrollingCourseGUI; Update reads that
            // field directly and so relies on this lookup having run first.
            ScrollingCourseGUI.OnHitEvent += GetCourseSelected;
        }

        if (AdMobManager.Instance != null)
        {
            AdMobManager.Instance.ShowBannerAd();
        }

        // Scroll the course map back to where the user had last been
        string _lastViewSelected = (StatManager.GetInstance() != null) ? StatManager.GetInstance().GetSceneSelected() : null;
        // The saved name must match an active GameObject in this scene that carries a GUIView,
        // since Find and GetComponent are used unchecked.
        if (_lastViewSelected != null)
        {
            StartingLevel = GameObject.Find(_lastViewSelected).GetComponent<GUIView>();
            ScrollingCourseGUI.SetCenterView(StartingLevel, true);
        }

        // This line runs even when no selection was saved.
        ScrollingCourseGUI.InputEnabled = true;
    }

    /// <summary>
    /// The lock is moved only while StatManager exists, the pack is unbought and the night courses
    /// are shown. Its local y is the night view's absolute y minus 700; for example, an absolute y
    /// of 1200 gives 500. RunRecalculate runs only when that value changes, so a still map costs
    /// one comparison per frame.
    /// </summary>
    void Update()
    {
        if (StatManager.GetInstance() != null &&
            !StatManager.GetInstance().IsItemPurchased("WaterNightsLevels") && !m_hideWaterNight)
        {
            var newPos = m_waterNight.PositionInPointsSpaceAbsolute.y - 700.0f;
            if (m_waterNightY != newPos)
            {
                m_waterNightY = newPos;
                m_waterNightLock.LocalPositionInPointSpace = new Vector2(0, m_waterNightY);
                m_waterNightLock.RunRecalculate();
            }
        }
        // A null result from GetViewFromCenterInDirection means the centred view has no neighbour
        // that way, and that arrow is hidden. Each state tests only the transitions leading out of
        // it.
        switch (m_state)
        {
            case LevelState.Starting:
                // If neither neighbour exists, this first test wins, so the state becomes
                // CantSwipeUp with only the down arrow shown.
                if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) == null)
                {
                    m_up.Toggle = false;
                    m_down.Toggle = true;
                    m_state = LevelState.CantSwipeUp;
                }
                else if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) == null)
                {
                    m_down.Toggle = false;
                    m_up.Toggle = true;
                    m_state = LevelState.CantSwipeDown;
                }
                else if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) != null && m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) != null)
                {
                    m_up.Toggle = true;
                    m_down.Toggle = true;
                    m_state = LevelState.CanSwipeUpAndDown;
                }
                break;
            case LevelState.CanSwipeUpAndDown:
                if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) == null)
                {
                    m_up.Toggle = false;
                    m_down.Toggle = true;
                    m_state = LevelState.CantSwipeUp;
                }
                else if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) == null)
                {
                    m_down.Toggle = false;
                    m_up.Toggle = true;
                    m_state = LevelState.CantSwipeDown;
                }
                break;
            // State is kept while up is still missing and down exists; it moves on only when down
            // disappears or both directions open.
            case LevelState.CantSwipeUp:
                if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) == null)
                {
                    m_down.Toggle = false;
                    m_up.Toggle = true;
                    m_state = LevelState.CantSwipeDown;
                }
                else if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) != null && m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) != null)
                {
                    m_up.Toggle = true;
                    m_down.Toggle = true;
                    m_state = LevelState.CanSwipeUpAndDown;
                }
                break;
            // Mirrors CantSwipeUp: the state is kept while down is missing and up exists.
            case LevelState.CantSwipeDown:
                if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) == null)
                {
                    m_up.Toggle = false;
                    m_down.Toggle = true;
                    m_state = LevelState.CantSwipeUp;
                }
                else if (m_scrollingCourseGUI.GetViewFromCenterInDirection(m_downDir) != null && m_scrollingCourseGUI.GetViewFromCenterInDirection(m_upDir) != null)
                {
                    m_up.Toggle = true;
                    m_down.Toggle = true;
                    m_state = LevelState.CanSwipeUpAndDown;
                }
                break;
        }
    }

    /// <summary>
    /// Looks the scroller up by the scene name "ScrollView LevelSelect" and caches it once found;
    /// it returns null, and retries on the next get, while that object is absent.
    /// </summary>
    public GUIViewScrollView ScrollingCourseGUI
    {
        get
        {
            if (m_scrollingCourseGUI == null)
            {
                GameObject _scrollingCourseGO = GameObject.Find("ScrollView LevelSelect");
                if (_scrollingCourseGO != null)
                {
                    m_scrollingCourseGUI = _scrollingCourseGO.GetComponent<GUIViewScrollView>();
                }
            }
            return m_scrollingCourseGUI;
        }
    }

    /// <summary>
    /// Defaults to the GUIView on "CourseTitleBtn" when nothing has been set; assigning null makes
    /// the next get look it up again.
    /// </summary>
    public GUIView StartingLevel
    {
        get
        {
            if (m_startingLevel == null)
            {
                GameObject _startingLevelGO = GameObject.Find("CourseTitleBtn");
                if (_startingLevelGO != null)
                {
                    m_startingLevel = _startingLevelGO.GetComponent<GUIView>();
                }
            }
            return m_startingLevel;
        }

        set
        {
            m_startingLevel = value;
        }
    }

    /// <summary>
    /// Example: with m_numOfLevels 3 and the counter at 1, two calls reach 3 and hide m_down. Only
    /// an exact match hides the arrow.
    /// </summary>
    public void SwipedUp()
    {
        m_up.Toggle = true;
        m_currentLevel++;
        if (m_currentLevel == m_numOfLevels)
        {
            m_down.Toggle = false;
        }
    }

    /// <summary>
    /// Example: from 2, one call reaches 1 and hides m_up.
    /// </summary>
    public void SwipedDown()
    {
        m_down.Toggle = true;
        m_currentLevel--;
        if (m_currentLevel == 1)
        {
            m_up.Toggle = false;
        }
    }


    /// <summary>
    /// Coroutine that must be run with StartCoroutine: it yields once per frame while a transition
    /// is active, then switches to the shop controller.
    /// </summary>
    IEnumerator WaitTilTransitionFinished()
    {
        while (GUIViewTransition.TransitionActivated)
        {
            yield return null;
        }
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ShopController");
    }

    public void ShowShop(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        // Switches immediately, without waiting for an active transition.
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ShopController");
    }

    public void ShowOptions(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        MonoSingleton<GUIViewCore>.Instance.SwitchController("OptionsController");
    }

    public void ShowCustomization(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        MonoSingleton<GUIViewCore>.Instance.SwitchController("CustomizeController");
    }

    public void ShowCredits(GUIViewButton button)
    {
        // Code 14 is the credits scene in FadeOut's switch.
        FadeOut(14);
    }

    public void ChangeLevelWater1(GUIViewButton button)
    {
        // Each level button passes a fixed FadeOut code; the scene for each code is listed in
        // FadeOut.
        FadeOut(1);
    }

    public void ChangeLevelWater2(GUIViewButton button)
    {
        FadeOut(2);
    }

    public void ChangeLevelWater3(GUIViewButton button)
    {
        FadeOut(3);
    }

    public void ChangeLevelWater4(GUIViewButton button)
    {
        FadeOut(4);
    }

    public void ChangeLevelWater5(GUIViewButton button)
    {
        FadeOut(5);
    }

    public void ChangeLevelWater6(GUIViewButton button)
    {
        FadeOut(6);
    }

    public void ChangeLevelWater7(GUIViewButton button)
    {
        FadeOut(7);
    }

    public void ChangeLevelWater8(GUIViewButton button)
    {
        FadeOut(8);
    }

    public void ChangeLevelWater9(GUIViewButton button)
    {
        FadeOut(9);
    }

    public void ChangeLevelMinigame1(GUIViewButton button)
    {
        FadeOut(10);
    }

    public void ChangeToPlayableTitle(GUIViewButton button)
    {
        FadeOut(11);
    }

    /// <summary>
    /// The current course is set from the button's CourseHandler before any reads, so the checks
    /// below see this button's course; without a handler, the previous current course is used.
    /// Unbought night courses open the purchase screen. A saved level opens the continue prompt.
    /// Otherwise the course stats are reset and its first level loads through code 12.
    /// </summary>
    public void PlayWholeCourse(GUIViewButton button)
    {
        if (button.GetComponent<CourseHandler>() != null)
        {
            button.GetComponent<CourseHandler>().SetCurrentCourse();
        }
        else
        {
            Debug.LogError("Course button missing Course Handler!");
        }
        
        if (StatManager.GetInstance().GetCurrentCourse() == "WaterNight" 
            && !StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            // Puts the pressed button back to Enabled after 0.12 s of scaled time.
            StartCoroutine(WaitForButtonEnable(button, true));
        }
        else if (StatManager.GetInstance().ShouldLoadSavedLevel())
        {
            ContinueOrNewGamePrompt();
        }
        else
        {
            StatManager.GetInstance().ResetWholeCourseStats(StatManager.GetInstance().GetCurrentCourse());
            FadeOut(12);
        }
    }

    /// <summary>
    /// Unlike the level buttons, this handler leaves the pressed button's state alone.
    /// </summary>
    public void PurchaseWaterNight(GUIViewButton button)
    {
        m_scrollView.gameObject.SetActive(false);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
    }

    /// <summary>
    /// Night levels 1 to 9 use codes 15 to 23 once purchased; until then they follow the same
    /// purchase flow as PlayWholeCourse.
    /// </summary>
    public void ChangeLevelWaterNight1(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(15);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight2(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(16);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight3(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(17);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight4(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(18);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight5(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(19);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight6(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(20);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight7(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(21);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight8(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(22);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelWaterNight9(GUIViewButton button)
    {
        if (StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"))
        {
            FadeOut(23);
        }
        else
        {
            m_scrollView.gameObject.SetActive(false);
            MonoSingleton<GUIViewCore>.Instance.SwitchController("PurchaseCourseController");
            StartCoroutine(WaitForButtonEnable(button, true));
        }
    }

    public void ChangeLevelEndlessPepper(GUIViewButton button)
    {
        FadeOut(24);
    }

    /// <summary>
    /// The shop flag is cleared and the start sound plays before the switch. This happens even for
    /// codes without a case, which fall to default and load nothing.
    /// </summary>
    public void FadeOut(int level)
    {
        StatManager.GetInstance().SetShouldLoadShop(false);
        m_player.PlaySound("Start_Once");

        switch (level)
        {
            case 1:
                SceneTransition.GetInstance().FadeToLoad("Water1", false);
                break;
            case 2:
                SceneTransition.GetInstance().FadeToLoad("Water2", false);
                break;
            case 3:
                SceneTransition.GetInstance().FadeToLoad("Water3", false);
                break;
            case 4:
                SceneTransition.GetInstance().FadeToLoad("Water4", false);
                break;
            case 5:
                SceneTransition.GetInstance().FadeToLoad("Water5", false);
                break;
            case 6:
                SceneTransition.GetInstance().FadeToLoad("Water6", false);
                break;
            case 7:
                SceneTransition.GetInstance().FadeToLoad("Water7", false);
                break;
            case 8:
                SceneTransition.GetInstance().FadeToLoad("Water8", false);
                break;
            case 9:
                SceneTransition.GetInstance().FadeToLoad("Water9", false);
                break;
            case 10:
                SceneTransition.GetInstance().FadeToLoad("VelcroMinigame", false);
                break;
            case 11:
                SceneTransition.GetInstance().FadeToLoad("playableTitle", false);
                break;
            case 12:
                // Code 12 appends "1" to the current course name; for example, "WaterNight" loads
                // "WaterNight1".
                string _waterCourseLevel1 = StatManager.GetInstance().GetCurrentCourse() + "1";
                SceneTransition.GetInstance().FadeToLoad(_waterCourseLevel1, false);
                break;
            case 13:
                // Code 13 reloads whatever scene name LoadLastScene returns.
                string _resumeLevel = StatManager.GetInstance().LoadLastScene();
                SceneTransition.GetInstance().FadeToLoad(_resumeLevel, false);
                break;
            case 14:
                SceneTransition.GetInstance().FadeToLoad("CreditScreen", false);
                break;
            case 15:
                SceneTransition.GetInstance().FadeToLoad("WaterNight1", false);
                break;
            case 16:
                SceneTransition.GetInstance().FadeToLoad("WaterNight2", false);
                break;
            case 17:
                SceneTransition.GetInstance().FadeToLoad("WaterNight3", false);
                break;
            case 18:
                SceneTransition.GetInstance().FadeToLoad("WaterNight4", false);
                break;
            case 19:
                SceneTransition.GetInstance().FadeToLoad("WaterNight5", false);
                break;
            case 20:
                SceneTransition.GetInstance().FadeToLoad("WaterNight6", false);
                break;
            case 21:
                SceneTransition.GetInstance().FadeToLoad("WaterNight7", false);
                break;
            case 22:
                SceneTransition.GetInstance().FadeToLoad("WaterNight8", false);
                break;
            case 23:
                SceneTransition.GetInstance().FadeToLoad("WaterNight9", false);
                break;
            case 24:
                SceneTransition.GetInstance().FadeToLoad("EndlessPepperMinigame", false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the scroll view and the lock overlay, then hands control to ContinueController.
    /// </summary>
    private void ContinueOrNewGamePrompt()
    {
        m_scrollView.gameObject.SetActive(false);
        m_waterNightLock.gameObject.SetActive(false);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ContinueController");
    }

    /// <summary>
    /// Waits 0.12 s of scaled time, then sets the button to Enabled when val is true or Disabled
    /// when it is false.
    /// </summary>
    public IEnumerator WaitForButtonEnable(GUIViewButton button, bool val)
    {
        yield return new WaitForSeconds(0.12f);
        if (val)
        {
            button.CurrentState = GUIViewButton.ButtonState.Enabled;
        }
        else
        {
            button.CurrentState = GUIViewButton.ButtonState.Disabled;
        }
    }
}
