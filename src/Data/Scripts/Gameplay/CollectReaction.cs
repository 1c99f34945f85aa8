/*
 * Plays pickup feedback: it toggles this object's GUI animation if there is one, spawns the
 * particle prefab at worldPos, and triggers either one random HUD animation or all of them.
 */
using UnityEngine;

public class CollectReaction : MonoBehaviour {

	public GameObject m_particleEffect;
	public GameObject [] m_hudAnims;
	public bool m_oneAtRandom = true;


	public void StartReaction(Vector3 worldPos)
	{
		if (GetComponent<GUIViewAnimation>() != null)
		{
			GetComponent<GUIViewAnimation>().Toggle = true;
		}

		if (m_particleEffect != null)
		{
			Quaternion rotation = Quaternion.LookRotation(Vector3.up);
			GameObject particleEffect = Instantiate(m_particleEffect, worldPos, rotation) as GameObject;
			// Each entry in m_hudAnims needs a GUIViewAnimation. The prefab must have a
			// ParticleSystem. A 2 s start lifetime gives destruction after 2.5 s.
			Destroy(particleEffect, particleEffect.GetComponent<ParticleSystem>().startLifetime + 0.5f);
		}

		if (m_hudAnims.Length > 0)
		{
			if (m_oneAtRandom)
			{
				// The integer Range excludes its maximum, so with 3 entries the index is 0, 1 or
				// 2.
				int index = Random.Range(0, m_hudAnims.Length);
				m_hudAnims[index].GetComponent<GUIViewAnimation>().Toggle = true;
			}
			else
			{
				for (int index = 0; index < m_hudAnims.Length; ++index)
				{
					m_hudAnims[index].GetComponent<GUIViewAnimation>().Toggle = true;
				}
			}
		}
	}
}
