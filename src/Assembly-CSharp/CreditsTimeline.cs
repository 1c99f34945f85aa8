/*
 * Runs the credits scene: a left click, ignored while the active GUI controller is named
 * "IntroController", fades once to the course-select scene. The other parameterless methods
 * trigger reactions in scene characters: a victory animation, destroying an enemy, staggered
 * butterfly departures and a seagull hit.
 */
using UnityEngine;

public class CreditsTimeline : MonoBehaviour {
 
    public Animation m_firstHamster;

    public TranslatingEnemy m_crabLloyd;

	public Butterfly[] m_butterflyTahnee;

	public Seagull m_seagullWillie;

    bool m_earlyExitTriggered = false;
	
	// Update is called once per frame
	void Update () {
        if (MonoSingleton<GUIViewCore>.Instance.ActiveController.name == "IntroController")
        {
            return;
        }
        // The flag makes the skip fire only once, so more clicks during the fade do not start
        // another scene load.
        if (!m_earlyExitTriggered && Input.GetMouseButtonDown(0))
        {
            m_earlyExitTriggered = true;
            SceneComplete();
        }
	}

    void SceneComplete() {
        SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen", false);
    }

    void PlayFirstVictory() {
        m_firstHamster.Play("Victory");
    }

    void ExplodeCrab() {
        m_crabLloyd.DestroyTranslatingEnemy();
    }

    /// <summary>
    /// Butterflies 1 to 3 leave through Invoke calls by method name, 1.7 s, 2.2 s and 2.5 s after
    /// the first, so the array needs at least four entries.
    /// </summary>
    void TahneeButterfly() {
        m_butterflyTahnee[0].FlyAway();

        Invoke("ButterflyFlyAway2", 1.7f);
        Invoke("ButterflyFlyAway3", 2.2f);
        Invoke("ButterflyFlyAway4", 2.5f);
    }

    void ButterflyFlyAway2() {
        m_butterflyTahnee[1].FlyAway();
    }

    void ButterflyFlyAway3() {
        m_butterflyTahnee[2].FlyAway();
    }

    void ButterflyFlyAway4() {
        m_butterflyTahnee[3].FlyAway();
    }

	void BirdWillie() {
		m_seagullWillie.GotHit();
	}
}
