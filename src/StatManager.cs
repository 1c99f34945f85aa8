/*
 * Acts as the game's save layer: counters, best scores, tutorial flags, purchases and course
 * progress all live in PlayerPrefs or PlayerPrefsX. Each value sits under a key built from a
 * course or scene name, an optional hole number and a suffix. Most readers and incrementers fetch
 * the stored value each time, so the fields serve as scratch copies and the prefs stay
 * authoritative. Callers reach the object through GetInstance, which is set in Awake, and the
 * nine-hole array readers need Start to have allocated their buffers. CheckForCourseStats combines
 * those readers with the expected pars to add achievement progress.
 */
using UnityEngine;

public class StatManager : MonoBehaviour
{
    /// <summary>
    /// Inspector switch: ticking it at runtime wipes the stats on the next Update, and then it
    /// clears itself.
    /// </summary>
    public bool m_deleteAllStats = false;

    //Analytics variables
    public int m_starAchv = 10;
    /// <summary>
    /// Like m_starAchv above, each target is the divisor GetAchievementProgress uses for its stat,
    /// so 100 putts reads as 100 percent.
    /// </summary>
    public int m_puttingAchv = 100;
    public int m_launchedAchv = 20;
    public int m_enemyAchv = 10;
    public int m_itemAchv = 10;
    public int m_bestScoreAchv = 10;
    public int m_failAchv = 10;
    public int m_flightAchv = 2000;

    /// <summary>
    /// Scratch copies of the stored counters; each increment method reloads its field from
    /// PlayerPrefs before adding.
    /// </summary>
    int m_starStat = 0;
    int m_puttingStat = 0;
    int m_launchedStat = 0;
    int m_enemyStat = 0;
    int m_itemStat = 0;
    int m_failStat = 0;
    int m_bestScoreStat = 0;
    float m_flightStat = 0;

    /// <summary>
    /// Reusable nine-slot buffers, one slot per hole, returned directly by the Get*Stats methods; a
    /// later call overwrites what an earlier caller received.
    /// </summary>
    string[] m_parArray;
    string[] m_parExpectedArray;
    string[] m_timeArray;
    string[] m_timeParArray;
    string[] m_deathsArray;
    string[] m_scoreArray;

    int m_overallTotal = 0;
    int m_bestScore;

    float m_currentStat = 0;
    int m_currentAchv = 0;
    int m_currentPercentage = 0;
    
    /// <summary>
    /// Holds the most recently awakened instance; GetInstance returns it, or null before any Awake
    /// has run.
    /// </summary>
    static StatManager m_instance = null;

    int m_coinCount = 0;
    
    string m_currentAchvString = "";

    void Awake()
    {
        // A later instance replaces an earlier one rather than being rejected.
        m_instance = this;
    }

    void Start()
    {
        // Sized for nine holes to match the 1 to 9 loops below; a Get*Stats call made before Start
        // runs finds these arrays null.
        m_parArray = new string[9];
        m_timeArray = new string[9];
        m_timeParArray = new string[9];
        m_deathsArray = new string[9];
        m_parExpectedArray = new string[9];
        m_scoreArray = new string[9];

        m_coinCount = PlayerPrefs.GetInt("CoinCount", 0);
    }

    void Update()
    {
        if (m_deleteAllStats)
        {
            DeleteAllStats();
            m_deleteAllStats = false;
        }
    }

    /// <summary>
    /// Each tutorial pair shares one PlayerPrefsX key: Has… reads it and …Complete sets it true.
    /// The key names are not uniform (the look-cam key has no Shown prefix), so a new pair must
    /// match its key exactly.
    /// </summary>
    public bool HasShownKrabTutorial() { return PlayerPrefsX.GetBool("ShownKrabKillTutorial"); }
    public void KrabTutorialComplete() { PlayerPrefsX.SetBool("ShownKrabKillTutorial", true); }

	public bool HasShownAimHintTutorial()   { return PlayerPrefsX.GetBool("ShownAimHintTutorial"); }
	public void AimHintTutorialComplete()   { PlayerPrefsX.SetBool("ShownAimHintTutorial", true);    }

	public bool HasShownInitialTutorial() { return PlayerPrefsX.GetBool("ShownInitialTutorial"); }

    public bool HasShownLookCamTutorial() { return PlayerPrefsX.GetBool("LookCamTutorial"); }
    public void LookCamTutorialComplete() { PlayerPrefsX.SetBool("LookCamTutorial", true); }

    public void InitialTutorialComplete() { PlayerPrefsX.SetBool("ShownInitialTutorial", true); }

    

    //backspin tutorial
    public bool HasShownBackspinTutorial() { return PlayerPrefsX.GetBool("ShownBackspinTutorial"); }
    public void BackspinTutorialComplete() { PlayerPrefsX.SetBool("ShownBackspinTutorial", true); }

    public bool HasShownPuttingTutorial() { return PlayerPrefsX.GetBool("ShownPuttingTutorial"); }
    public void PuttingTutorialComplete() { PlayerPrefsX.SetBool("ShownPuttingTutorial", true); }

    public bool HasShownAvoidObstaclesTutorial() { return PlayerPrefsX.GetBool("ShownAvoidObstaclesTutorial"); }
    public void AvoidObstaclesTutorialComplete() { PlayerPrefsX.SetBool("ShownAvoidObstaclesTutorial", true); }

    public bool HasShownShortcutTutorial() { return PlayerPrefsX.GetBool("ShownShortcutTutorial"); }
    public void ShortcutTutorialComplete() { PlayerPrefsX.SetBool("ShownShortcutTutorial", true); }

    public bool HasShownPepperTutorial() { return PlayerPrefsX.GetBool("ShownPepperTutorial"); }
    public void PepperTutorialComplete() { PlayerPrefsX.SetBool("ShownPepperTutorial", true); }

    public bool HasShownParachuteTutorial() { return PlayerPrefsX.GetBool("ShownParachuteTutorial"); }
    public void ParachuteTutorialComplete() { PlayerPrefsX.SetBool("ShownParachuteTutorial", true); }

    public bool HasShownKatKillTutorial() { return PlayerPrefsX.GetBool("ShownKatKillTutorial"); }
    public void KatKillTutorialComplete() { PlayerPrefsX.SetBool("ShownKatKillTutorial", true); }

    public bool HasShownHurtleKillTutorial() { return PlayerPrefsX.GetBool("ShownHurtleKillTutorial"); }
    public void HurtleKillTutorialComplete() { PlayerPrefsX.SetBool("ShownHurtleKillTutorial", true); }

    //coins, shop related functions
    public void IncrementCoinCount(int num)
    {
        // Reloads the stored total first so that coins added elsewhere are not lost to a stale
        // field; with CoinDoubler purchased, num 5 adds 10.
        m_coinCount = PlayerPrefs.GetInt("CoinCount", 0);
        if(IsItemPurchased("CoinDoubler"))
        {
            m_coinCount += num*2;
        }
        else
        {
            m_coinCount += num;
        }
        
        PlayerPrefs.SetInt("CoinCount", m_coinCount);

    }

    public void AddCoins(int coins)
    {
        // Unlike IncrementCoinCount, this adds the amount exactly as given and ignores
        // CoinDoubler.
        m_coinCount = PlayerPrefs.GetInt("CoinCount", 0);
        m_coinCount += coins;
        PlayerPrefs.SetInt("CoinCount", m_coinCount);
    }
    public void DecrementCoins(int coins)
    {
        m_coinCount = PlayerPrefs.GetInt("CoinCount", 0);
        // No lower bound is applied: removing 50 from a stored 30 leaves -20.
        m_coinCount -= coins;
        PlayerPrefs.SetInt("CoinCount", m_coinCount);
    }
	
	public int GetCoinCount()
	{
        // Refreshes the field from storage so every caller sees the persisted balance.
        m_coinCount = PlayerPrefs.GetInt("CoinCount", 0);
        return m_coinCount;
	}

    //Analytics stat functions
    public void IncrementStarStat()
    {
        m_starStat = PlayerPrefs.GetInt("StarCount", 0);
        m_starStat++;
        Debug.Log("Stars: " + m_starStat);
        PlayerPrefs.SetInt("StarCount", m_starStat);

        //Unlock Snail Course
        if (m_starStat == 3)
        {
            // Runs only when the count reaches exactly three. It writes false to Minigame3, which
            // isMinigameLocked reads as unlocked, and later stars leave the key alone.
            bool val = PlayerPrefsX.GetBool("Minigame3", true);
            PlayerPrefsX.SetBool("Minigame3", false);
        }

    }

    public void IncrementPuttingStat()
    {
        m_puttingStat = PlayerPrefs.GetInt("PuttingCount", 0);
        m_puttingStat++;
        Debug.Log("Putts: " + m_puttingStat);
        PlayerPrefs.SetInt("PuttingCount", m_puttingStat);

        //Unlock Targets
        if (m_puttingStat == 10)
        {
            // Same pattern as the star unlock: the tenth putt writes false to Minigame2, and later
            // putts leave it unchanged.
            bool val = PlayerPrefsX.GetBool("Minigame2", true);
            PlayerPrefsX.SetBool("Minigame2", false);
        }

    }

    public void IncrementLaunchStat()
    {
        // Launch, enemy, item, fail and best-score counters all follow the same read, add one, log
        // and store sequence under their own keys.
        m_launchedStat = PlayerPrefs.GetInt("LaunchedCount", 0);
        m_launchedStat++;
        Debug.Log("Launches: " + m_launchedStat);
        PlayerPrefs.SetInt("LaunchedCount", m_launchedStat);

    }

    public void IncrementEnemyDestroyStat()
    {
        m_enemyStat = PlayerPrefs.GetInt("EnemiesDestroyedCount", 0);
        m_enemyStat++;
        Debug.Log("Enemies Hit: " + m_enemyStat);
        PlayerPrefs.SetInt("EnemiesDestroyedCount", m_enemyStat);

    }

    public void IncrementItemsUsedStat()
    {
        m_itemStat = PlayerPrefs.GetInt("ItemCount", 0);
        m_itemStat++;
        Debug.Log("Items Used: " + m_itemStat);
        PlayerPrefs.SetInt("ItemCount", m_itemStat);

    }

    public void UpdateTotalFlightDistanceStat(float dist)
    {
        // Accumulates a float distance rather than a count; GetAchievementProgress reads it with
        // GetFloat, so the key must stay float-typed.
        m_flightStat = PlayerPrefs.GetFloat("FlightDistance", 0);
        m_flightStat += dist;
        Debug.Log("Flight Distance: " + m_flightStat);
        PlayerPrefs.SetFloat("FlightDistance", m_flightStat);

    }

    public void IncrementFailStat()
    {
        m_failStat = PlayerPrefs.GetInt("FailCount", 0);
        m_failStat++;
        Debug.Log("Fails: " + m_failStat);
        PlayerPrefs.SetInt("FailCount", m_failStat);

    }

    public void IncrementBestScoreStat()
    {
        m_bestScoreStat = PlayerPrefs.GetInt("BestScoreCount", 0);
        m_bestScoreStat++;
        Debug.Log("Best Scores:" + m_bestScoreStat);
        PlayerPrefs.SetInt("BestScoreCount", m_bestScoreStat);

    }

    public int GetWholeCourseHoleBest(string sceneName)
    {
        // Returns 0 when no best is stored, so a missing record looks the same as a stored zero.
        m_bestScore = PlayerPrefs.GetInt(sceneName + "WholeCourseHoleBest", 0);
        return m_bestScore;
    }

    public void SetWholeCourseHoleBest(string sceneName, int newScore)
    {
        // Overwrites the stored best unconditionally; the read before it only refreshes
        // m_bestScore, so any better-than comparison is the caller's job.
        m_bestScore = PlayerPrefs.GetInt(sceneName + "WholeCourseHoleBest", 0);
        PlayerPrefs.SetInt(sceneName + "WholeCourseHoleBest", newScore);
    }

    public int GetHoleBest(string sceneName)
    {
        m_bestScore = PlayerPrefs.GetInt(sceneName + "HoleBest", 0);
        return m_bestScore;
    }

    public void SetHoleBest(string sceneName, int newScore)
    {
        // As with the whole-course best, the new score replaces the old one without comparison.
        m_bestScore = PlayerPrefs.GetInt(sceneName + "HoleBest", 0);
        PlayerPrefs.SetInt(sceneName + "HoleBest", newScore);
    }
    public bool GetWholeCourseSelected()
    {
        // Keyed by CurrentCourse (default Water), not by CurrentCourseName (default LostIslands),
        // which is the key the saved-scene entries use.
        string buildCourseName = GetCurrentCourse();
        return PlayerPrefsX.GetBool(buildCourseName + "WholeSelected", false);
    }

    public void SetWholeCourseSelected(bool val)
    {
        string buildCourseName = GetCurrentCourse();
        PlayerPrefsX.SetBool(buildCourseName + "WholeSelected", val);
    }

    public string[] GetScoreStats(string buildCourseName)
    {

        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            // Keys look like Water4CurrentHoleTotal; zero or negative totals, including holes
            // never stored, show as a dash.
            int score = PlayerPrefs.GetInt(buildCourseName + holeIndex +  "CurrentHoleTotal", 0);

            if (score <= 0)
            {
                m_scoreArray[arrayCount] = "-";
            }
            else
            {
                m_scoreArray[arrayCount] = "" + score;
            }

            
            arrayCount ++;
        }

        return m_scoreArray;
    }

    public string[] GetParStats(string buildCourseName)
    {
        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            // Stored par strings are copied as they are; holes with no entry read as a dash.
            m_parArray[arrayCount] = PlayerPrefs.GetString(buildCourseName + holeIndex + "Par", "-");
            arrayCount ++;
        }

        return m_parArray;
    }

    public string[] GetHoleParExpectedStats(string buildCourseName)
    {
        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            // Holes without a stored expected par read as a dash here, while GetHoleParExpected
            // falls back to 3 for the same missing key.
            m_parExpectedArray[arrayCount] = PlayerPrefs.GetString(buildCourseName + holeIndex + "ParExpected", "-");
            arrayCount++;
        }

        return m_parExpectedArray;
    }

    public void SetHolePar(string sceneName, string currentPar)
    {
        PlayerPrefs.GetString(sceneName + "Par", "-");
        // Written under sceneName plus Par, which is the key GetParStats reads when sceneName is a
        // course prefix plus a hole number, such as Water3.
        PlayerPrefs.SetString(sceneName + "Par", currentPar);
    }

    public string[] GetTimeStats(string buildCourseName)
    {
        
        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            // A stored time of exactly 0, which is also what a missing entry returns, shows as a
            // dash.
            float timeVal = GetHoleTime(buildCourseName + holeIndex);
            if (timeVal == 0)
            {
                m_timeArray[arrayCount] = "-";
            }
            else
            {
                // Splits seconds into m:ss: 125.7 gives minutes 2 and seconds floor(5.7) = 5,
                // formatted as 2:05.
                int minutes = Mathf.FloorToInt(timeVal / 60F);
                int seconds = Mathf.FloorToInt(timeVal - minutes * 60);
                m_timeArray[arrayCount] = string.Format("{0:0}:{1:00}", minutes, seconds);
            }
            
            arrayCount++;
        }

        return m_timeArray;
    }

    public string[] GetTimeParStats(string buildCourseName)
    {

        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            float timeVal = GetHoleTimeParVal(buildCourseName + holeIndex);
            // Unlike GetTimeStats there is no dash case, so a missing time par shows as 0:00.
            int minutes = Mathf.FloorToInt(timeVal / 60F);
            int seconds = Mathf.FloorToInt(timeVal - minutes * 60);
            m_timeParArray[arrayCount] = string.Format("{0:0}:{1:00}", minutes, seconds);

            arrayCount ++;
        }

        return m_timeParArray;
    }

    public void SetHoleFormattedTime(string sceneName, string currentTime)
    {
        PlayerPrefs.GetString(sceneName + "TimeFormatted", "-");
        PlayerPrefs.SetString(sceneName + "TimeFormatted", currentTime);
    }

    public string[] GetDeathsStats(string buildCourseName)
    {
        int arrayCount = 0;
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            // Deaths are stored as strings; holes without an entry read as a dash.
            m_deathsArray[arrayCount] = PlayerPrefs.GetString(buildCourseName + holeIndex + "Deaths", "-");
            arrayCount ++;
        }

        return m_deathsArray;
    }

    public bool SaveProgress(string sceneName)
    {
        // Refuses to save on any scene whose name ends in 1, such as Water1, or once the course
        // has ended in whole-course mode. An empty name throws, because index -1 is read.
        if (sceneName[sceneName.Length-1] == '1' || (GameManager.GetInstance().CourseEnded() && GetInstance().GetWholeCourseSelected()))
        {
            return false;
        }

        // The save slot is per CurrentCourseName and is then flagged, so ShouldLoadSavedLevel
        // reports true for that course.
        PlayerPrefs.SetString("SavedScene" + GetCurrentCourseName(), sceneName);
        SetShouldLoadSavedLevel(true);

        return true;
    }

    public string LoadLastScene()
    {
        // Falls back to Water1 when nothing has been saved for the current course.
        return PlayerPrefs.GetString("SavedScene" + GetCurrentCourseName(), "Water1");
    }

    public void SetShouldLoadSavedLevel(bool val)
    {
        PlayerPrefsX.SetBool("ShouldLoadSavedLevel" + GetCurrentCourseName(), val);
    }

    public bool ShouldLoadSavedLevel()
    {
        return PlayerPrefsX.GetBool("ShouldLoadSavedLevel" + GetCurrentCourseName(), false);
    }

    public void SetShouldLoadShop(bool val)
    {
        PlayerPrefsX.SetBool("ShouldLoadShop", val);
    }

    public bool ShouldLoadShop()
    {
        return PlayerPrefsX.GetBool("ShouldLoadShop", false);
    }

    public void ResetWholeCourseStats(string buildCourseName)
    {

        // Clears the per-hole run data for holes 1 to 9, plus the course total and the save slot.
        // Hole and course bests, expected pars, time pars and hole names are kept.
        for (int holeIndex = 1; holeIndex <= 9; ++holeIndex)
        {
            PlayerPrefs.DeleteKey(buildCourseName + holeIndex + "Deaths");
            PlayerPrefs.DeleteKey(buildCourseName + holeIndex + "TimeVal");
            PlayerPrefs.DeleteKey(buildCourseName + holeIndex + "Par");
            PlayerPrefs.DeleteKey(buildCourseName + holeIndex + "CurrentHoleTotal");            
        }
        
        PlayerPrefs.DeleteKey(buildCourseName + "CourseTotal");
        PlayerPrefs.DeleteKey("SavedScene" + GetCurrentCourseName());
        PlayerPrefs.DeleteKey("ShouldLoadSavedLevel" + GetCurrentCourseName());
    }

    public void SetHoleDeaths(string sceneName, string currentDeaths)
    {
        PlayerPrefs.GetString(sceneName + "Deaths", "-");
        PlayerPrefs.SetString(sceneName + "Deaths", currentDeaths);
    }

    public void SetCurrentHoleTotal(string sceneName, int total)
    {
        // Holds the score for one hole; GetScoreStats reads it back per hole index.
        PlayerPrefs.SetInt(sceneName + "CurrentHoleTotal", total);
    }

    public int GetCurrentHoleTotal(string sceneName)
    {
        return PlayerPrefs.GetInt(sceneName + "CurrentHoleTotal", 0);
    }

    public int GetOverallTotal(string buildCourseName)
    {
        return PlayerPrefs.GetInt(buildCourseName + "CourseTotal", 0);
    }

    public void SetOverallTotal(string buildCourseName, int addedScore)
    {
        // Adds to the stored total rather than replacing it: a stored 30 plus 4 becomes 34.
        int oldTotal = GetOverallTotal(buildCourseName);
        int newTotal = oldTotal + addedScore;
        PlayerPrefs.SetInt(buildCourseName + "CourseTotal", newTotal);
    }

    public void SetOverallBest(string buildCourseName, int newBest)
    {
        // Overwrites regardless of the previous best.
        PlayerPrefs.SetInt(buildCourseName + "CourseBest", newBest);
    }

    public int GetOverallBest(string buildCourseName)
    {
        return PlayerPrefs.GetInt(buildCourseName + "CourseBest", 0);
    }

    public void SetCurrentCourse(string name)
    {
        PlayerPrefs.SetString("CurrentCourse", name);
    }

    public string GetCurrentCourse()
    {
        return PlayerPrefs.GetString("CurrentCourse", "Water");
    }
    
    public int GetCurrentCourseIndex()
    {
        // Drops the last character of the loaded scene's name to get the course. For example,
        // WaterNight3 gives WaterNight and index 1, while Water10 leaves Water1 and falls to -1.
        string currentScene = Application.loadedLevelName;
        string courseName = currentScene.Remove(currentScene.Length-1);

        switch(courseName)
        {
            case "Water":
                return 0;
            case "WaterNight":
                return 1;
            default:
                return -1;

        }
    }

    public void SetCurrentCourseName(string name)
    {
        PlayerPrefs.SetString("CurrentCourseName", name);
    }

    public string GetCurrentCourseName()
    {
        return PlayerPrefs.GetString("CurrentCourseName", "LostIslands");
    }

    public string GetCourseHamsterShader(string sceneName)
    {
        return PlayerPrefs.GetString(sceneName + "HamsterShader", "Custom/ColoredReflectiveDiffuseWithShadows");
    }

    public float GetHoleTimeParVal(string sceneName)
    {
        return PlayerPrefs.GetFloat(sceneName + "TimeParVal", 0);
    }

    public string GetHoleTimeParFormatted(string sceneName)
    {
        float timeVal = GetHoleTimeParVal(sceneName);
        int minutes = Mathf.FloorToInt(timeVal / 60F);
        int seconds = Mathf.FloorToInt(timeVal - minutes * 60);

        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public void SetHoleTimeParVal(string sceneName, float timeVal)
    {
        // Writes only when the value differs from the stored one, and a missing key reads as 0, so
        // storing 0 for a new hole writes nothing.
        if (GetHoleTimeParVal(sceneName) != timeVal)
        {
            PlayerPrefs.SetFloat(sceneName + "TimeParVal", timeVal);
        }
    }

    public void SetHoleTime(string sceneName, float timeVal)
    {
        PlayerPrefs.SetFloat(sceneName + "TimeVal", timeVal);
    }


    public float GetHoleTime(string sceneName)
    {
        return PlayerPrefs.GetFloat(sceneName + "TimeVal", 0);
    }

    public string GetHoleParExpected(string sceneName)
    {
        return PlayerPrefs.GetString(sceneName + "ParExpected", "3");
    }

    public void SetHoleName(string sceneName, string holeName)
    {
        // Compared against the default CourseName when nothing is stored, so passing that exact
        // text for a new hole writes nothing.
        if (GetHoleName(sceneName) != holeName )
        {
            PlayerPrefs.SetString(sceneName + "Name", holeName);
        }
    }

    public string GetHoleName(string sceneName)
    {
        return PlayerPrefs.GetString(sceneName + "Name", "CourseName");
    }

    public void PlayableTitleScreenComplete()
    {
        PlayerPrefsX.SetBool("PlayableTitleLoaded",true);
    }
    
    public bool HasShownPlayableTitleScreen() { return PlayerPrefsX.GetBool("PlayableTitleLoaded"); }

    public string GetSceneSelected()
    {
        return PlayerPrefs.GetString("SceneSelected", "WaterCourseTitleBtn");
    }

    public void SetSceneSelected(string val)
    {
        PlayerPrefs.SetString("SceneSelected", val);
    }

    public void DeleteAllStats()
    {
        // Removes every PlayerPrefs key, including coins, course records and saved scenes; it is
        // reached from the inspector switch through Update.
        PlayerPrefs.DeleteAll();
    }

    void OnApplicationPause(bool isPaused)
    {
        // Acts only when the analytics manager exists: pausing ends its session, and resuming
        // initializes it again.
        if ( FlurryManager.Instance != null )
        {
            if(isPaused)
            {
                FlurryManager.Instance.EndSession();
            }
            else
            {
                FlurryManager.Instance.InitializeFlurry();
            }
        }
    }

    public void OnApplicationQuit()
    {
        if ( FlurryManager.Instance != null )
        {
            // Closes the analytics session on quit, under the same null check as the pause
            // handler.
            FlurryManager.Instance.EndSession();
        }
        
    }

    public static StatManager GetInstance()
    {
        return m_instance;
    }
    
    //Shop related functions
    public bool isMinigameLocked(string name)
    {
        // Defaults to true, so a minigame stays locked until false is written, as the star and
        // putting counters do for Minigame3 and Minigame2.
        return PlayerPrefsX.GetBool(name, true);
    }
    
    public bool IsItemPurchased(string itemName)
    {
        // Purchases are stored under Purchased plus the item name; IncrementCoinCount checks
        // CoinDoubler this way.
        return PlayerPrefsX.GetBool("Purchased"+itemName, false);
    }
    
    public void SetToPurchased(string itemName)
    {
        PlayerPrefsX.SetBool("Purchased"+itemName, true);
    }
    
    public void SetCurrentHat(string Objname)
    {
        PlayerPrefs.SetString("CurrentHat", Objname);
    }
    
    public void SetCurrentTrail(string Objname)
    {
        PlayerPrefs.SetString("CurrentTrail", Objname);
    }
    
    public void SetCurrentHamsterSkin(string Objname)
    {
        PlayerPrefs.SetString("CurrentHamsterSkin", Objname);
    }
    
    public string GetCurrentHat()
    {
        // Returns none when nothing has been equipped; the trail and skin getters use the same
        // default.
        return PlayerPrefs.GetString("CurrentHat", "none");
    }
    
    public string GetCurrentTrail()
    {
        return PlayerPrefs.GetString("CurrentTrail", "none");
    }
    
    public string GetCurrentHamsterSkin()
    {
        return PlayerPrefs.GetString("CurrentHamsterSkin", "none");
    }
    
    public void SetSavedCurrentItemIndex(string itemName, int index)
    {
        PlayerPrefs.SetInt(itemName + "SavedIndex", index);
    }
    
    public int GetSavedCurrentItemIndex(string itemName)
    {
        // Defaults to index 0 for items with no saved position.
        return PlayerPrefs.GetInt(itemName + "SavedIndex", 0);
    }
    
    public void SetSavedItemSelected(string itemType, string currentViewName)
    {
        PlayerPrefs.SetString(itemType + "CurrentCustomView", currentViewName);
    }
    
    public string GetSavedItemSelected(string itemType)
    {
        return PlayerPrefs.GetString(itemType + "CurrentCustomView", "none");
    }

    public void GetAchievementProgress(string statName)
    {
        // Loads the named stat and its target into shared fields. An unrecognised name matches no
        // case and reuses the stat, target and label from the previous call.
        switch (statName)
        {
                
            case "StarCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_starAchv;
                m_currentAchvString = "Star Achievement Completion: ";
                break;

            case "PuttingCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_puttingAchv;
                m_currentAchvString = "Putting Achievement Completion: ";
                break;

            case "LaunchedCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_launchedAchv;
                m_currentAchvString = "Launch Achievement Completion: ";
                break;

            case "EnemiesDestroyedCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_enemyAchv;
                m_currentAchvString = "Enemies Destroyed Achievement Completion: ";
                break;

            case "ItemCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_itemAchv;
                m_currentAchvString = "Launch Achievement Completion: ";
                break;

            case "FlightDistance":

                m_currentStat = PlayerPrefs.GetFloat(statName, 0);
                m_currentAchv = m_flightAchv;
                m_currentAchvString = "Flight Distance Achievement Completion: ";
                break;

            case "FailCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_failAchv;
                m_currentAchvString = "Fail Achievement Progress: ";
                break;

            case "BestScoreCount":

                m_currentStat = PlayerPrefs.GetInt(statName, 0);
                m_currentAchv = m_bestScoreAchv;
                m_currentAchvString = "Best Score Achievement Progress: ";
                break;
        }

        // m_currentStat is a float, so the division is not truncated: 7 stars against a target of
        // 10 gives 70, and a flight distance of 1500 against 2000 gives 75.
        m_currentPercentage = Mathf.RoundToInt(m_currentStat / m_currentAchv * 100f);

        Debug.Log(m_currentAchvString + m_currentPercentage);


    }

    public void CheckForCourseStats(string buildCourseName)
    {
        // Each par flag starts true and is cleared by any hole that misses it; noDeath works the
        // other way and turns true once any hole records deaths.
        bool isPar = true;
        bool isBirdie = true;
        bool isEagle = true;
        bool noDeath = false;

        // These are the shared buffers filled from storage, so their contents reflect the prefs at
        // this moment.
        string[] allDeaths = GetDeathsStats(buildCourseName);
        string[] allPars = GetParStats(buildCourseName);

        for (int x = 0; x < allDeaths.Length; x++)
        {
            int newInt = 0;
            // A dash or other non-numeric entry fails TryParse and leaves 0, which counts as a
            // hole without deaths.
            int.TryParse(allDeaths[x], out newInt);
            if (newInt != 0)
            {
                noDeath = true;
                break;
            }
        }

        for (int i = 1; i <= 9; i++)
        {
            int newInt = 0;
            // An unplayed hole's dash par parses as 0, which passes all three checks. The expected
            // par uses int.Parse, so a non-numeric stored value throws.
            int.TryParse(allPars[i - 1], out newInt);
            int parVal = int.Parse(GetHoleParExpected(buildCourseName + i));

            // With an expected par of 4, a score of 3 keeps par and birdie but clears eagle, since
            // 3 > 4 - 2.
            if (newInt > parVal)
            {
                isPar = false;
            }
            if (newInt > parVal - 1)
            {
                isBirdie = false;
            }
            if (newInt > parVal - 2)
            {
                isEagle = false;
            }

        }

        // Completion progress is added on every call; the other four are added only when their
        // flag held through the loops.
        AchievementManager.GetInstance().AddAchievementProgress("CompleteWater", 9f);

        if (noDeath == false)
        {
            AchievementManager.GetInstance().AddAchievementProgress("CompleteWaterNoDeath", 9f);
        }

        if (isPar == true)
        {
            AchievementManager.GetInstance().AddAchievementProgress("CompleteWaterPar", 9f);
        }

        if (isBirdie == true)
        {
            AchievementManager.GetInstance().AddAchievementProgress("CompleteWaterBirdie", 9f);
        }

        if (isEagle == true)
        {
            AchievementManager.GetInstance().AddAchievementProgress("CompleteWaterEagle", 9f);
        }



    }
}
