/*
 * Pays out a defeated enemy's reward. One call to Activate hides meshes, spawns a burst effect and
 * a shot-refund pickup, plays the hit sound, and bumps the game and jalapeno counters. Update then
 * releases m_numToSpawn reward objects, one per random interval, each flung upward in a random
 * direction. After the last reward, the object destroys itself after five seconds. If m_canRespawn
 * is set, it instead waits m_respawnTime seconds, shows its meshes again and accepts another
 * Activate.
 */
using UnityEngine;

public class EnemyDeathReward : MonoBehaviour
{
	public ParticleSystem m_burstEffect;
	public GameObject m_shotRefundPrefab;
	public float m_shotRefundForce = 3.0f;
	public GameObject m_rewardPrefab;
	public float m_minForce = 5.0f;
	public float m_maxForce = 25.0f;
	public float m_minInterval = 0.1f;
	public float m_maxInterval = 0.3f;
	public int m_numToSpawn;
	public Vector3 m_randPosRange = Vector3.zero;
	public bool m_unparentOnPickup = true;
    public float m_maxUpAng = 80.0f;
    public float m_minUpAng = 40.0f;

    public GameObject[] m_meshToHide;
    public bool m_hideMeshImmediate = false;
    public bool m_canRespawn = false;
    public float m_respawnTime = 60.0f;

	float m_currentInterval = 0.0f;
	float m_currentTimer = 0.0f;
	int m_currentCount = 0;
	bool m_activated = false;
	ParticleSystem m_spawnedBurst;

    float m_currentRespawnTime = 0.0f;
    bool m_waitingToRespawn = false;

    //Play reward, call from dying
    public bool Activate()
    {
		// Prevents a double payout. It returns false while a payout is running or during the
		// respawn wait. It also returns false forever once m_numToSpawn is zero, because then
		// m_activated is never cleared.
		if(m_activated || m_waitingToRespawn)
		{
			return false;
		}

		if(m_unparentOnPickup)
		{
			// Detached so the reward no longer moves with, or gets destroyed with, the object it
			// was parented to.
			this.transform.parent = null;
		}

        m_activated = true;
		if (m_hideMeshImmediate && m_meshToHide.Length > 0)
		{
			for(int i = 0; i < m_meshToHide.Length; i++)
            {
				m_meshToHide[i].SetActive(false);
            }
		}

        if (m_burstEffect != null)
        {
            m_spawnedBurst = Instantiate(m_burstEffect, transform.position, Quaternion.identity) as ParticleSystem;
            Destroy(m_spawnedBurst, m_spawnedBurst.duration);
        }

        if (m_shotRefundPrefab != null)
        {
			GameObject spawnedShotRefund = Instantiate(
				m_shotRefundPrefab, transform.position, Quaternion.identity) as GameObject;
			spawnedShotRefund.rigidbody.AddForce(Vector3.up * m_shotRefundForce, ForceMode.Impulse);
        }

        // The GameManager's collect pitch offset is applied only when a GameManager exists;
        // otherwise the hit clip plays without that adjustment.
        if(GameManager.GetInstance() != null)
        {
			GameManager.GetInstance().CoinTriggered();
            AudioClipPlayer audioPlayer = GetComponent<AudioClipPlayer>();
            if (audioPlayer != null)
            {
                audioPlayer.AdjustSoundPitch("Hit_Once", GameManager.GetInstance().GetCollectPitchOffset());
                audioPlayer.PlaySound("Hit_Once");
            }


        }
        else
        {
            AudioClipPlayer audioPlayer = GetComponent<AudioClipPlayer>();
            if (audioPlayer != null)
            {
                audioPlayer.PlaySound("Hit_Once");
            }
        }

        // Handles jalapeno streak
        if(JalapenoController.GetInstance() != null && JalapenoController.GetInstance().JalapenoEnabled()) {
            JalapenoController.GetInstance().AddToCurrentCoinStreak();
        }

        return true;
    }

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_waitingToRespawn)
        {
            // The wait ends on the first frame where the summed time exceeds m_respawnTime, for
            // example just past 60 s with the default. The meshes come back only if Activate hid
            // them.
            m_currentRespawnTime += Time.deltaTime;
            if (m_currentRespawnTime > m_respawnTime)
            {
                m_waitingToRespawn = false;
				if (m_hideMeshImmediate && m_meshToHide.Length > 0)
				{
					for (int i = 0; i < m_meshToHide.Length; i++)
					{
						m_meshToHide[i].SetActive(true);
					}
				}
            }
        }

        if(!m_activated)
        {
            return;
        }

		// m_currentInterval starts at 0, so the first reward appears on the first frame after
		// Activate. Later rewards wait a random m_minInterval to m_maxInterval seconds, and at
		// most one spawns per frame.
		if(m_currentCount < m_numToSpawn)
		{
	        m_currentTimer += Time.deltaTime;
	        if (m_currentTimer > m_currentInterval)
	        {
				SpawnReward();
	        }
		}
	}

    //Spawn a point at position, force and upwards angle
	void SpawnReward()
	{
		Vector3 spawnPos = transform.position;
		spawnPos.x += Random.Range(-m_randPosRange.x, m_randPosRange.x);
		spawnPos.y += Random.Range(-m_randPosRange.y, m_randPosRange.y);
		spawnPos.z += Random.Range(-m_randPosRange.z, m_randPosRange.z);
		GameObject spawnedReward = Instantiate(
						m_rewardPrefab, spawnPos, Quaternion.identity) as GameObject;
		Quaternion upAng = new Quaternion();
        // A negative pitch tilts Vector3.forward upward. With the defaults, the launch direction
        // is 40 to 80 degrees above horizontal, at any random heading.
        upAng = Quaternion.Euler(Random.Range(-m_maxUpAng, -m_minUpAng), Random.Range(0.0f, 360.0f), 0.0f);
		Vector3 forceDir = upAng * Vector3.forward;
		forceDir.Normalize();
		float force = Random.Range(m_minForce, m_maxForce);
		spawnedReward.rigidbody.AddForce(forceDir * force, ForceMode.Impulse);

		m_currentCount++;
		if(m_currentCount == m_numToSpawn)
		{
			//Destroy reward once all are dispensed
            if (!m_canRespawn)
            {
                Destroy(this.gameObject, 5.0f);
            }
            else
            {
                m_currentRespawnTime = 0.0f;
                m_waitingToRespawn = true;
                m_activated = false;
                m_currentCount = 0;
                m_currentTimer = 0;
            }
            
		}
        
        m_currentTimer = 0;
        // Picks a new gap before the next reward, 0.1 to 0.3 s with the defaults.
        m_currentInterval = Random.Range(m_minInterval, m_maxInterval);		
	}
}
