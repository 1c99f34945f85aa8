/*
 * Plays this object's animation clip and, when it ends, can spawn a follow-up object from a named
 * instance cache, then deactivates or destroys this object. Setup runs through OnSpawn. With
 * usesCacheSystem set, OnEnable calls it, so each re-activation restarts the object; otherwise
 * Start calls it once. OnSpawn resolves both caches, applies speed and start offset, spawns the
 * "life" instance and restarts the clip. Update watches for playback to begin, counts down the
 * clip length, and then runs the death spawn and teardown.
 */
using UnityEngine;

public class AnimationTricks : MonoBehaviour 
{
	public bool usesCacheSystem = false;
	public string m_spawnOnDeathCacheName;
	public Transform m_spawnOnDeathTransform = null;
	public bool m_spawnOnDeathObjectFollowsThis = false;
	public string m_spawnOnLifeCacheName;
	public Transform m_spawnOnLifeTransform = null;
	public bool m_spawnOnLifeObjectFollowsThis = false;
	public float m_animTimeOffset = 0.0f;
	public bool m_destroyUsingClipLength = false;
	public bool doTheDestroyTricks = true;
	public float m_animSpeed = 1;
	private bool m_didPlay = false;
	
	private CachedInstances m_spawnOnDeathCachedInstances = null;
	private CachedInstances m_spawnOnLifeCachedInstances = null;
	/// <summary>
	/// Holds -1 until Update first sees the clip playing, then the clip length in seconds, reduced
	/// by Time.deltaTime each frame.
	/// </summary>
	private float m_animTimer = -1;

	public void OnSpawn()
	{
		// Each cache is looked up only while its reference is unset, so later OnSpawn calls on a
		// re-activated object reuse the earlier result.
		if (m_spawnOnDeathCacheName != "" && !m_spawnOnDeathCachedInstances)
		{
			m_spawnOnDeathCachedInstances = CachedInstancesManager.Instance.GetCachedInstancesNamed(m_spawnOnDeathCacheName);
		}
		
		if (m_spawnOnLifeCacheName != "" && !m_spawnOnLifeCachedInstances)
		{
			m_spawnOnLifeCachedInstances = CachedInstancesManager.Instance.GetCachedInstancesNamed(m_spawnOnLifeCacheName);
		}

		AnimationState animState = animation[animation.clip.name];
		animState.speed = m_animSpeed;
		animState.time = m_animTimeOffset;
		
		if (m_spawnOnLifeCachedInstances != null)
		{
			Vector3 spawnPosition;
			if (m_spawnOnLifeTransform != null) 
			{
				spawnPosition = m_spawnOnLifeTransform.position;
			}
			else 
			{
				spawnPosition = transform.position;
			}
			
			GameObject spawnedObject = null;
			if (m_spawnOnLifeCachedInstances != null)
			{
				spawnedObject = m_spawnOnLifeCachedInstances.SpawnInstance(spawnPosition, transform.rotation);
			}
			
			if (spawnedObject != null)
			{
				if (m_spawnOnLifeObjectFollowsThis)
				{
					CopyTransform copyTransform = spawnedObject.GetComponent<CopyTransform>();
					if (copyTransform != null)
					{
	                	// The spawned object copies the explicit spawn transform when one is
	                	// assigned, otherwise this object's transform.
	                	copyTransform.SetTransformToCopy(m_spawnOnLifeTransform ? m_spawnOnLifeTransform : transform);
					}
				}
				
				GroundClamp groundClamp = spawnedObject.GetComponent<GroundClamp>();
				if (groundClamp != null)
				{
					groundClamp.CheckForGround();
				}
			}
		}
		if (animation != null)
		{
			animation.Stop();
			animation.Play ();
		}
	}

	void OnEnable ()
	{
		// Cleared so that Update waits to see the clip playing again before teardown can fire.
		m_didPlay = false;

		if (usesCacheSystem) 
		{
			OnSpawn();
		}
	}

	// Use this for initialization
	void Start () 
	{
		if (!usesCacheSystem) 
		{
			OnSpawn();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (animation != null) 
		{
			if (!m_didPlay && animation.isPlaying)
			{
				// The countdown uses the raw clip length and ignores m_animSpeed, so a 2 s clip at
				// speed 2 still gives a 2 s timer.
				m_animTimer = animation.clip.length;
				m_didPlay = true;
			}

			m_animTimer -= Time.deltaTime;
			if (doTheDestroyTricks && m_didPlay)
			{
				// Teardown fires when playback stops, or, with m_destroyUsingClipLength set, once
				// the timer goes below zero even while the clip is still playing.
				if (!animation.isPlaying || (m_destroyUsingClipLength && (m_animTimer < 0)))
				{
					if (m_spawnOnDeathCachedInstances != null)
					{
						Vector3 spawnPosition;
						if (m_spawnOnDeathTransform != null) 
						{
							spawnPosition = m_spawnOnDeathTransform.position;
						}
						else 
						{
							spawnPosition = transform.position;
						}
						
						GameObject spawnedObject = null;
						if (m_spawnOnDeathCachedInstances != null)
						{
							spawnedObject = m_spawnOnDeathCachedInstances.SpawnInstance(spawnPosition, transform.rotation);
						}

						if (spawnedObject != null)
						{
							if (m_spawnOnDeathObjectFollowsThis)
							{
								CopyTransform copyTransform = spawnedObject.GetComponent<CopyTransform>();
								if (copyTransform != null)
								{
				                	copyTransform.SetTransformToCopy(m_spawnOnDeathTransform ? m_spawnOnDeathTransform : transform);
								}
							}

							GroundClamp groundClamp = spawnedObject.GetComponent<GroundClamp>();
							if (groundClamp != null)
							{
								groundClamp.CheckForGround();
							}
						}
					}
					
					if (usesCacheSystem) 
					{
						// Deactivation rather than Destroy keeps the object available for reuse,
						// and OnEnable restarts it.
						gameObject.SetActive(false);
					}
					else 
					{
						Destroy(gameObject);
					}
				}
			}
		}
	}
}
