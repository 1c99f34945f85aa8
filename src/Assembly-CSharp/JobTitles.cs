/*
 * Shows a title on a text mesh and its shadow, fading both together through the alpha of their
 * MeshTint colors. Start must run first: it fetches the tint components and makes both colors
 * transparent. DisplayTitle resets the timers, and then Update fades in over m_fadeInTime, holds,
 * and once m_fadeOutDelay has passed since the call, fades out over m_fadeOutTime and stops.
 */
using UnityEngine;

public class JobTitles : MonoBehaviour {
	
	public TextMesh m_textMesh;
    public TextMesh m_shadowMesh;
    public Color m_textColor;
    public Color m_shadowColor;

	public float m_fadeInTime = 0.5f;
	public float m_fadeOutDelay = 3.25f;
	public float m_fadeOutTime = 0.5f;

    MeshTint m_textTint;
    MeshTint m_shadowTint;

    float m_elapsedTime = 0;
    float m_currentFadeTime = 0;
    bool m_fadeOutTimeSet = false;
    bool m_displayTitle = false;

    public void DisplayTitle(string title)
    {
        m_textMesh.text = title;
        m_shadowMesh.text = m_textMesh.text;

        m_elapsedTime = 0;
        m_currentFadeTime = 0;
        m_fadeOutTimeSet = false;
        m_displayTitle = true;
    }

	// Use this for initialization
	void Start () {
        m_textTint = m_textMesh.GetComponent<MeshTint>();
        m_shadowTint = m_shadowMesh.GetComponent<MeshTint>();

        // Zero alpha keeps both meshes invisible until DisplayTitle is called.
        m_textColor.a = m_shadowColor.a = 0f;

        m_textTint.m_currentColor = m_textColor;
        m_shadowTint.m_currentColor = m_shadowColor;
	}
	
	// Update is called once per frame
	void Update () {
	    if (m_displayTitle)
        {
            float deltaTime = Time.deltaTime;
            m_elapsedTime += deltaTime;

            if (m_elapsedTime > m_fadeOutDelay)
            {
                if (!m_fadeOutTimeSet)
                {
                    m_fadeOutTimeSet = true;
                    // Loaded once, so the fade-out countdown starts from m_fadeOutTime however
                    // long the fade-in took.
                    m_currentFadeTime = m_fadeOutTime;
                }

                // fade out
                m_currentFadeTime -= deltaTime;
                // Lerp(0, 1, t) is just t, so alpha is the remaining fraction; e.g. a 0.5 s fade
                // with 0.25 s left gives alpha 0.5.
                float timePercent = m_currentFadeTime / m_fadeOutTime;
                m_textColor.a = m_shadowColor.a = Mathf.Clamp01(Mathf.Lerp(0f, 1f, timePercent));
                m_textTint.m_currentColor = m_textColor;
                m_shadowTint.m_currentColor = m_shadowColor;

                // The ratio goes negative one frame after alpha is clamped to zero, and only then
                // does the title stop updating.
                if (timePercent < 0f)
                {
                    m_displayTitle = false;
                }
            }
            else
            {
                // fade in
                m_currentFadeTime += deltaTime;
                // During the hold the ratio keeps growing past 1, and Clamp01 keeps alpha at 1
                // until the fade-out starts.
                float timePercent = m_currentFadeTime / m_fadeInTime;
                m_textColor.a = m_shadowColor.a = Mathf.Clamp01(Mathf.Lerp(0f, 1f, timePercent));
                m_textTint.m_currentColor = m_textColor;
                m_shadowTint.m_currentColor = m_shadowColor;
            }
        }
	}
}
