using UnityEngine;

/// <summary>
/// Provides a splash effect spawned from a cached instance pool,
/// fading it out after a delay.
/// </summary>
public class SimpleSplash : MonoBehaviour {
	
	public string m_splashGeomCacheName;

	private AudioClipPlayer m_audioClipPlayer;
	
	public Vector3 m_splashSize = new Vector3(0.75f, 2.0f, 0.75f);
	public float m_fadeDelay = 0.6f;
	public float m_fadeOutTime = 0.2f;
	
	/// <summary>
	/// The splash object that will be spawned each time this class enables
	/// </summary>
	private GameObject m_splash;
	
	/// <summary>
	/// The length of time that a single instance of
	/// this class has been active
	/// </summary>
	private float m_splashTime;
	
	private MeshTint m_waveTint;

    private CachedInstances m_geomCachedInstances;

    private ParticleSystem m_particleSystem;

    void Awake()
    {
        m_particleSystem = GetComponentInChildren<ParticleSystem>();
    }


	/// <summary>
	/// Resets the timer, plays the splash sound and spawns the splash object
	/// </summary>
	void OnEnable()
	{
		m_splashTime = 0.0f;


        if (m_geomCachedInstances == null)
        {
            m_geomCachedInstances = CachedInstancesManager.Instance.GetCachedInstancesNamed(m_splashGeomCacheName);
        }

		if (m_audioClipPlayer == null)
		{
			m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		}

		m_audioClipPlayer.PlaySound("SplashSound_Once");
		
		m_splash = m_geomCachedInstances.SpawnInstance(transform.position, Quaternion.identity);

        if (m_splash != null)
        {
            m_splash.transform.localScale = m_splashSize;

            m_waveTint = m_splash.GetComponent<MeshTint>();

            Animation animation = m_splash.GetComponentInChildren<Animation>();
            if (animation != null)
            {
                animation.Stop();
                animation.Play();
            }

            if (m_particleSystem != null)
            {
                m_particleSystem.Play();
            }

            CopyTransform copyTransform = m_splash.GetComponent<CopyTransform>();
            if (copyTransform != null)
            {
                copyTransform.SetTransformToCopy(transform);
            }
        }
	}
	
	/// <summary>
	/// Fades the splash out after the delay and deactivates it when fully faded
	/// </summary>
	void Update()
	{
		if (m_splash != null)
		{
			m_splashTime += Time.deltaTime;
			
			Color splashColor = Color.white;
			
			if (m_splashTime > m_fadeDelay)
			{
				float colorLerp = 1.0f - (m_splashTime - m_fadeDelay) / m_fadeOutTime;
				
				splashColor.a = colorLerp;

				if (colorLerp <= 0.0f)
				{
					if (m_splash != null)
					{
						m_splash.SetActive(false);
					}
					gameObject.SetActive(false);
				}
			}

			m_waveTint.m_currentColor = splashColor;
		}
	}
}
