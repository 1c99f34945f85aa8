/*
 * Builds the hamster's death visuals and returns the object the camera should watch next. With
 * violence enabled, it spawns gory chunks or a bisected torso and butt and returns a ghost.
 * Otherwise it returns a poof effect, alternating between plain and hint poofs through a counter
 * persisted in PlayerPrefs. Awake swaps in the equipped skin's halves and slice material before
 * any spawn.
 */
using UnityEngine;

public class EPDeathCollider : MonoBehaviour 
{
	//Saw prefab
	public GameObject m_sawDeathPrefab;
	public GameObject m_hamsterPoofEffectPrefab;
	public GameObject m_hamsterGhostPrefab;
	public GameObject m_hamsterPoofEffectHintPrefab;

	//Bisect effect  
	public GameObject m_torsoHalfPrefab;
	public GameObject m_buttHalfPrefab;
	/// <summary>
	/// Set only in Awake when a skin is equipped, and used only for the bone swap under that same
	/// condition.
	/// </summary>
	private Material  m_sliceMaterial;
	public float m_minForce		= 2.0f;
	public float m_maxForce		= 10.0f;
	public float m_minAngForce	= 5.0f;
	public float m_maxAngForce	= 15.0f;

	public GameObject SpawnSawDeathChunks()
	{
		//If violence is on, spawn violent death
		if(GameManager.GetInstance().IsViolenceEnabled())
		{
			//Spawn death effect
			GameObject deathEff = Instantiate(m_sawDeathPrefab,
											  EPHamster.GetInstance().m_target.transform.position, 
											  EPHamster.GetInstance().m_target.transform.rotation) 
											  as GameObject;
			//Swith bone color
			if(GameManager.m_hasHamsterSkinEquipped)
			{
				// Renderers using the instanced bone material switch to the skin's slice material;
				// the name check depends on Unity's " (Instance)" suffix for per-renderer material
				// copies.
				foreach(Transform child in deathEff.gameObject.GetComponentsInChildren<Transform>())
				{
					if(child.transform.renderer != null && 
					   child.transform.renderer.material.name == "SteakBone (Instance)")
					{
						child.transform.renderer.material = m_sliceMaterial;
					}
				}
			}

			Destroy(deathEff, 5.0f);
			// Violent deaths return a ghost at this collider's position with no rotation; the
			// non-violent branches spawn at the root's position instead.
			return Instantiate(m_hamsterGhostPrefab,
							   transform.position,
							   Quaternion.identity) as GameObject;
		}
		
		if(PlayerPrefsX.GetBool("GorePurchased", false) == true)
		{
			return Instantiate(m_hamsterPoofEffectPrefab,
							   transform.root.transform.position,
							   transform.rotation) as GameObject;
		}

		// Random.Range(0, 5) yields 0 to 4, giving the hint poof a 1-in-5 chance. It is also
		// forced once the counter passes 5, which is after six plain poofs in a row, and then the
		// counter resets.
		if(Random.Range(0, 5) == 0 || 
		   PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
		{
			PlayerPrefs.SetInt("TimesShownNormalGhost", 0);

			return Instantiate(m_hamsterPoofEffectHintPrefab,
			                   transform.root.transform.position,
			                   transform.rotation) as GameObject;
		}

		// Each plain poof bumps the persisted counter that forces the hint above.
		int iTimesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0);
		PlayerPrefs.SetInt("TimesShownNormalGhost", iTimesShown + 1);
		return Instantiate(m_hamsterPoofEffectPrefab,
		                   transform.root.transform.position,
		                   transform.rotation) as GameObject;
	}
	public GameObject SpawnBisectDeathChunks()
	{
		//If violence is on, spawn violent death
		if(GameManager.GetInstance().IsViolenceEnabled() == true)
		{
			//Spawn chunks
			GameObject torso = Instantiate(m_torsoHalfPrefab, transform.position, transform.rotation) as GameObject;
			GameObject butt	 = Instantiate(m_buttHalfPrefab, transform.position, transform.rotation) as GameObject;
			Destroy(torso, 5.0f);
			Destroy(butt, 5.0f);
			
			//Add forces
			torso.rigidbody.AddForce(torso.transform.forward * Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);
			// The butt gets a negated random impulse, opposite to the torso's forward push, so the
			// two halves fly apart.
			butt.rigidbody.AddForce(butt.transform.forward * -Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);
			
			//Add rot
			torso.rigidbody.maxAngularVelocity = 50.0f;
			// Both angular-velocity caps are raised to 50 so the random torques about this
			// collider's right axis can spin the halves fast.
			butt.rigidbody.maxAngularVelocity = 50.0f;
			torso.rigidbody.AddTorque(transform.right * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);
			butt.rigidbody.AddTorque(transform.right  * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);

			return Instantiate(m_hamsterGhostPrefab,
							   transform.position,
							   Quaternion.identity) as GameObject;
		}
		
		if(PlayerPrefsX.GetBool("GorePurchased", false) == true)
		{
			return Instantiate(m_hamsterPoofEffectPrefab,
				transform.root.transform.position,
				transform.rotation) as GameObject;
		}
		
		if(Random.Range(0, 5) == 0 || 
		   PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
		{
			PlayerPrefs.SetInt("TimesShownNormalGhost", 0);
			
			return Instantiate(m_hamsterPoofEffectHintPrefab,
				transform.root.transform.position,
				transform.rotation) as GameObject;
		}

		
		int iTimesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0);
		PlayerPrefs.SetInt("TimesShownNormalGhost", iTimesShown + 1);
		return Instantiate(m_hamsterPoofEffectPrefab,
			transform.root.transform.position,
			transform.rotation) as GameObject;
	}

	void Awake()
	{
		// An equipped skin supplies its own halves and slice material. Each half gets a Rigidbody
		// because SpawnBisectDeathChunks pushes and spins the halves through their rigidbody.
		if(GameManager.m_hasHamsterSkinEquipped)
		{
			HamsterModelObjects modelObj = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>();
			m_torsoHalfPrefab = modelObj.torsoHalf;
			m_torsoHalfPrefab.AddComponent<Rigidbody>();
			m_buttHalfPrefab = modelObj.buttHalf;
			m_buttHalfPrefab.AddComponent<Rigidbody>();
			m_sliceMaterial = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>().sliceMaterial;
		}
	}
}
