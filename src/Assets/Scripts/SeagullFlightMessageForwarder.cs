/*
 * Passes animation events from the parent to the child Seagull. On BirdDown it detaches that bird
 * and destroys the hierarchy the bird sat in.
 */
using UnityEngine;

public class SeagullFlightMessageForwarder : MonoBehaviour {

	private Seagull m_seagullScript;

	// Use this for initialization
	void Start () {

		m_seagullScript = GetComponentInChildren<Seagull>();
	}

	public void BirdDown() {
		m_seagullScript.gameObject.transform.parent = null;
		// Detaching first keeps this Destroy from removing the bird along with the root.
		Destroy(gameObject.transform.root.gameObject);

	}

	/**
	 * Triggers a function in the Seagull script 
	 */
	void StartGliding() {
		if (m_seagullScript != null) {
			m_seagullScript.StartGliding();
		}
	}

	void StartFlapping() {
		if (m_seagullScript != null) {
			m_seagullScript.StartFlapping();
		}
	}
	
}
