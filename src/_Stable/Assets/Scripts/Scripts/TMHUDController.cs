using UnityEngine;
using System.Collections;

public class TMHUDController : GUIViewButtonEventList {
    
    //Miscellaneous vars
    // When we are not in gameplay mode, we are in mini-game mode
    public bool m_isMinigame = false;
    public GUIViewText m_startText = null;
    private bool m_gameStarted = false;
    public GUIViewText[] m_allHUDText;
    public GUIViewButton m_pauseBtn = null;
    public GUIViewTexture m_livesTexture = null;

    // The below 2 variables are needed to ensure that the Coroutine
    // blinking while in the tutorial scene works properly
    // if we have more than 1 coroutine executing simultaneously,
    // our tutorial sequence doesn't function properly
    private bool m_done = true;
    private float m_waitToClickTimer = 2.0f;
    private static TMHUDController m_instance = null;

    protected override void ProcessToggle() {
        if (Toggle && !m_gameStarted){
            m_gameStarted = false;
            m_pauseBtn.Toggle = false;
            m_livesTexture.Toggle = false;

            foreach (GUIViewText text in m_allHUDText){
                text.Toggle = false;
            }
        }else if(Toggle && m_gameStarted){
            m_startText.Toggle = false;
        }
    }

    private void Start() {
        m_done = true;
    }

    private void Update() {
        if (!m_gameStarted && m_done) {
            StartCoroutine(Blinking());
            m_done = false;
        }

        if (m_waitToClickTimer > 0.0f)
        {
            m_waitToClickTimer -= Time.deltaTime;
        }


        if (Input.GetMouseButtonDown(0) &&
            !m_gameStarted && 
            m_waitToClickTimer < 0.0f) {

            // Get the title music, and access its fade script to fade it out
            TargetMinigameManager.GetInstance().GetTitleMusic().GetComponent<AudioFade>().FadeOut();

            m_startText.Toggle = false;
            m_gameStarted = true;
            TargetMinigameManager.GetInstance().TriggerHamsterLoad();
        }
    }

    public void ShowMinigamePause(GUIViewButton button) {
        MonoSingleton<GUIViewCore>.Instance.SwitchController("PauseScreen");
    }


    public void EnableUseLife(GUIViewButton button) {
        HamsterLife.GetInstance().AddLife();
    }


    public void SwitchToEndTMHUDController() {
        MonoSingleton<GUIViewCore>.Instance.SwitchController("EndGameViewController");
    }


    public void SwitchToTallyScreen() {
        MonoSingleton<GUIViewCore>.Instance.SwitchController("TallyScreenController");
    }

    protected void Awake()
    {
        m_instance = this;
    }

    public static TMHUDController GetInstance()
    {
        return m_instance;
    }

    public void ToggleHUDItems()
    {
        m_pauseBtn.Toggle = true;
        m_livesTexture.Toggle = true;


        foreach (GUIViewText text in m_allHUDText)
        {
            text.Toggle = true;
        }
        
    }


    // this coroutine is called in the update loop when the game first starts
    // it goes through a "press the screen" sequence blinking the words
    // to let users know that they need to interact with the app
    private IEnumerator Blinking() {
        yield return new WaitForSeconds(1.0f);
        m_startText.Toggle = false;
        yield return new WaitForSeconds(0.25f);
        if (m_gameStarted) {
            yield return 0;
        } else {
            m_startText.Toggle = true;
        }
        m_done = true;
    }
}
