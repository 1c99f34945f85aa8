/*
 * Runs a timed break-apart. Start spawns an upward-facing explosion, plays a pre-explosion sound
 * and hides the pieces. After m_breakableSpawnDelay seconds, Update shows every piece and launches
 * it from m_center with m_force. Once launched, the emitter destroys itself when a screen
 * transition is mid-way.
 */
using UnityEngine;


public class BreakableEmitter : MonoBehaviour
{
    public GameObject m_explosionPrefab;
    public Transform m_explosionTransform; 

    public GameObject m_center;
    public float m_force;

    public GameObject[] m_breakablePieces;

    public float m_breakableSpawnDelay;
    float m_activatedTime;
    bool m_activated;
  

    AudioClipPlayer m_audioClipPlayer;
 

    public bool GetActivated()
    {
        return m_activated;
    }
    
    void Start()
    {
        m_audioClipPlayer = GetComponent<AudioClipPlayer>();

        if (m_explosionPrefab != null)
        {
            Quaternion spawnExplosionRot = Quaternion.LookRotation(Vector3.up);
            Instantiate(m_explosionPrefab, m_explosionTransform.position, spawnExplosionRot);  
        }


        if (m_audioClipPlayer != null)
        {
            m_audioClipPlayer.PlaySound("PreExplosion_Once");
        }

        // Pieces stay hidden until the delay passes, and each needs a BreakableChunk component for
        // the launch.
        for (int i = 0; i < m_breakablePieces.Length; ++i)
        {
            m_breakablePieces[i].SetActive(false);
        }
    }

    void Update()
    {
        m_activatedTime += Time.deltaTime;

        // enable physics
        if (m_activated == false && m_activatedTime > m_breakableSpawnDelay)
        {
            m_activated = true;

            if (m_audioClipPlayer != null)
            {
                m_audioClipPlayer.PlaySound("Explosion_Once");
            }

            for (int i = 0; i < m_breakablePieces.Length; ++i)
            {
                m_breakablePieces[i].SetActive(true);
                m_breakablePieces[i].GetComponent<BreakableChunk>().SetCenterForce(m_center.transform.position, m_force);
            }
        }

        // once activated, kill this gameobject during a screen transition
        if (m_activated == true && BaseScreenTransition.GetInstance() != null && BaseScreenTransition.GetInstance().IsMidTransition())
        {			
            Destroy(gameObject);
        }
    }
}
