/*
 * Plays a splash sound and builds a three-part water splash. A coroutine spawns three scaled,
 * rotated copies of m_waterSplash as children, m_waitTime seconds apart. Update then fades each
 * copy's MeshTint alpha on that copy's own clock. A clock starts only once its copy exists, so
 * later copies fade later.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    public float m_waitTime;
	public GameObject m_waterSplash;
    public Vector3 m_firstSplashSize = new Vector3(1.0f, 5.0f, 1.0f);
    public Vector3 m_secondSplashSize = new Vector3(2.0f, 1.45f, 2.0f);
    public Vector3 m_thirdSplashSize = new Vector3(3.0f, 2.0f, 3.0f);
    public float m_fadeDelay = 0.6f;
    public float m_fadeOutTime = 0.2f;
    public Animation m_splashAnim;
    private Quaternion m_firstRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
    private Quaternion m_secondRotation = new Quaternion(0.0f, 320.0f, 0.0f, 0.0f);
    private Quaternion m_thirdRotation = new Quaternion(0.0f, 73.0f, 0.0f, 0.0f);

    private AudioClipPlayer m_audioClipPlayer;
    private GameObject m_firstSplash;
    private GameObject m_secondSplash;
    private GameObject m_thirdSplash;

    private float m_firstSplashTime;
    private float m_secondSplashTime;
    private float m_thirdplashTime;
    private MeshTint m_firstWaveTint;
    private MeshTint m_secondWaveTint;
    private MeshTint m_thirdWaveTint;

    void Start()
    {
        m_audioClipPlayer = GetComponent<AudioClipPlayer>();
        m_audioClipPlayer.PlaySound("SplashSound_Once");
        StartCoroutine(SpawnSplashes());
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha stays 1 for m_fadeDelay seconds, then falls linearly to 0 over m_fadeOutTime. With
        // the defaults, at 0.7 s fade is 1 - 0.1/0.2 = 0.5. From 0.8 s on, fade is 0 or negative,
        // which Mathf.Lerp clamps to alpha 0. The copies are not destroyed here.
        if (m_firstSplash != null)
        {
            m_firstSplashTime += Time.deltaTime;
            Color col = Color.white;
            if (m_firstSplashTime > m_fadeDelay)
            {
                float fade = 1.0f - (m_firstSplashTime - m_fadeDelay) / m_fadeOutTime;
                col.a = Mathf.Lerp(0.0f, 1.0f, fade);
            }
            m_firstWaveTint.m_currentColor = col;
		}
        // Same fade as the first copy, timed from when the second copy was spawned.
        if (m_secondSplash != null)
        {
            m_secondSplashTime += Time.deltaTime;
            Color col = Color.white;
            if (m_secondSplashTime > m_fadeDelay)
            {
                float fade = 1.0f - (m_secondSplashTime - m_fadeDelay) / m_fadeOutTime;
                col.a = Mathf.Lerp(0.0f, 1.0f, fade);
            }
            m_secondWaveTint.m_currentColor = col;
        }
        // Same fade again, timed from the third copy's spawn, which comes two waits after the
        // first.
        if (m_thirdSplash != null)
        {
            m_thirdplashTime += Time.deltaTime;
            Color col = Color.white;
            if (m_thirdplashTime > m_fadeDelay)
            {
                float fade = 1.0f - (m_thirdplashTime - m_fadeDelay) / m_fadeOutTime;
                col.a = Mathf.Lerp(0.0f, 1.0f, fade);
            }
            m_thirdWaveTint.m_currentColor = col;
        }
    }

	IEnumerator SpawnSplashes()
	{
        // The scale is set on m_waterSplash itself before each Instantiate, so each copy is
        // created at that stage's size.
        m_waterSplash.transform.localScale = m_firstSplashSize;
        m_firstSplash = Instantiate(m_waterSplash, transform.position, m_firstRotation) as GameObject;
        // Parenting makes the copy follow this object and be destroyed along with it.
        m_firstSplash.transform.parent = gameObject.transform;
        m_firstWaveTint = m_firstSplash.GetComponent<MeshTint>();
		// The three copies appear m_waitTime seconds apart; Update starts fading each one as soon
		// as it exists.
		yield return new WaitForSeconds(m_waitTime);
        m_waterSplash.transform.localScale = m_secondSplashSize;
        m_secondSplash = Instantiate(m_waterSplash, transform.position, m_secondRotation) as GameObject;
        m_secondSplash.transform.parent = gameObject.transform;
        m_secondWaveTint = m_secondSplash.GetComponent<MeshTint>();
        yield return new WaitForSeconds(m_waitTime);
        m_waterSplash.transform.localScale = m_thirdSplashSize;
        m_thirdSplash = Instantiate(m_waterSplash, transform.position, m_thirdRotation) as GameObject;
        m_thirdSplash.transform.parent = gameObject.transform;
        m_thirdWaveTint = m_thirdSplash.GetComponent<MeshTint>();
	}
}
