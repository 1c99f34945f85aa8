/*
 * Kills the hamster when it hits a saw blade or a bisecting object, spawning gore and a ghost when
 * violence is enabled or a poof effect otherwise, and then resets the level through the manager.
 * Only the first contact point of a collision is checked, and any other tag is ignored.
 */
using UnityEngine;

public class HWDeathCollider : MonoBehaviour
{
	public GameObject m_sawDeathPrefab;
	public GameObject m_hamsterPoofEffectPrefab;
	public GameObject m_hamsterGhostPrefab;
	public GameObject m_hamsterPoofEffectHintPrefab;
	public GameObject m_torsoHalfPrefab;
	public GameObject m_buttHalfPrefab;
	
	public float m_minForce = 2.0f;
	public float m_maxForce = 10.0f;
	
	public float m_minAngForce = 5.0f;
	public float m_maxAngForce = 15.0f;
	
	Transform m_safeLoc = null;

	void OnCollisionEnter(Collision colInfo) 
	{
		//Get the colliding point
		if(colInfo.contacts.Length > 0)
		{
			// Only the first contact is used to decide which hazard was hit.
			ContactPoint col = colInfo.contacts[0];   

			switch(col.otherCollider.tag)
			{
				case "SawBlade":
				{
					GameObject hamsterPoof = null;
					
					if(HWManager.GetInstance().IsViolenceEnabled() == true)
					{
						hamsterPoof = GameObject.Instantiate (m_hamsterGhostPrefab, transform.position, Quaternion.identity) as GameObject;
						
						Vector3 dismemOffset = transform.position;
						// The dismemberment effect is raised one unit above the hamster's
						// position.
						dismemOffset.y++;
						
						GameObject dismem = GameObject.Instantiate (m_sawDeathPrefab, dismemOffset, transform.rotation) as GameObject;
						Destroy(dismem, 5.0f);
					}
					else
					{
						//check for gore power up
						if(PlayerPrefsX.GetBool("GorePurchased", false) == true)
						{
							hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
						}
						else
						{
							// Random.Range with integers excludes the upper bound, so this is a 1
							// in 5 chance; the counter also forces the hint once it passes 5, so
							// starting from 0 at most six plain poofs are shown in a row before
							// the hint appears.
							if(Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
							{
								// Showing the hint resets the count of plain poofs shown since the
								// last hint.
								PlayerPrefs.SetInt ("TimesShownNormalGhost", 0);
								hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectHintPrefab, transform.root.transform.position, transform.rotation) as GameObject;
							}
							else
							{
								int amt = PlayerPrefs.GetInt ("TimesShownNormalGhost", 0);
								
								PlayerPrefs.SetInt ("TimesShownNormalGhost", ++amt);
								hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
							}
						}
					}
					
					//blood the saw
					if(col.otherCollider.GetComponent<SawBladeMaterialSwapper>() != null)
					{
						// The saw swaps to its bloody look only if it has the swapper component;
						// the reset still happens when it does not.
						col.otherCollider.GetComponent<SawBladeMaterialSwapper>().SwapToBloodSaw();
					}
					
					HWManager.GetInstance().Reset ();
					
					break;
				}
				case "Bisect":
				{
					GameObject hamsterPoof = null;
					
					if(HWManager.GetInstance().IsViolenceEnabled() == true)
					{
						//Get the colliding hamster object
						GameObject torsoHalf = GameObject.Instantiate (m_torsoHalfPrefab, transform.position, transform.rotation) as GameObject;
						GameObject buttHalf = GameObject.Instantiate (m_buttHalfPrefab, transform.position, transform.rotation) as GameObject;
						
						//Throw the halfs
						Destroy (torsoHalf, 5.0f);
						Destroy (buttHalf, 5.0f);
						
						// The two halves are pushed in opposite directions along their shared
						// forward axis with independent random strengths.
						torsoHalf.rigidbody.AddForce(torsoHalf.transform.forward * Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);
						buttHalf.rigidbody.AddForce(buttHalf.transform.forward * -Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);
						
						// The angular velocity cap is raised so the random torque below can spin
						// the halves fast.
						torsoHalf.rigidbody.maxAngularVelocity = 50.0f;
						buttHalf.rigidbody.maxAngularVelocity = 50.0f;
						
						torsoHalf.rigidbody.AddTorque(transform.right * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);
						buttHalf.rigidbody.AddTorque(transform.right * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);
						
						//add the ghost
						hamsterPoof = GameObject.Instantiate (m_hamsterGhostPrefab, transform.position, Quaternion.identity) as GameObject;
					}
					else
					{
						//check for gore power up
						if(PlayerPrefsX.GetBool("GorePurchased", false) == true)
						{
							hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
						}
						else
						{
							// Same hint rule as the saw branch: a 1 in 5 chance, or forced once
							// the plain poof count passes 5.
							if(Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
							{
								PlayerPrefs.SetInt ("TimesShownNormalGhost", 0);
								hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectHintPrefab, transform.root.transform.position, transform.rotation) as GameObject;
							}
							else
							{
								int amt = PlayerPrefs.GetInt ("TimesShownNormalGhost", 0);
								
								PlayerPrefs.SetInt ("TimesShownNormalGhost", ++amt);
								hamsterPoof = GameObject.Instantiate (m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
							}
						}
					}
					
					// The reset runs on every path through this case.
					HWManager.GetInstance().Reset ();
					
					break;
				}
			}
		}
	}
}
