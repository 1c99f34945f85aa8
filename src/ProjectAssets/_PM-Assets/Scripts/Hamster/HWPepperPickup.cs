/*
 * Removes itself after m_maxLife seconds, or when an object tagged Hamster enters its trigger,
 * after reporting the collection to HWHamster.
 */
using UnityEngine;

public class HWPepperPickup : MonoBehaviour 
{
	public float		m_maxLife = 10f;

	float				m_lifeTime;

	void Update () 
	{
		//Go away after the time is up.
		m_lifeTime += Time.deltaTime;
		if (m_lifeTime > m_maxLife)
		{
			Destroy (gameObject);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Hamster")
		{
			HWHamster.GetInstance().PepperCollected();
			Destroy (gameObject);
		}
	}
}
