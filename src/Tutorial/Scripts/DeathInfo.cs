using UnityEngine;
using System.Collections.Generic;

//Debug aid: keeps where the hamster died on this hole, the death positions GameManager's "Death" events report
//(GameManager.m_lastHamsterPos is set on each death), and puts a marker on each of them on request.
public class DeathInfo : MonoBehaviour
{
	public GameObject m_deathMarkerPrefab;

	private List<Vector3> m_deathPositions = new List<Vector3>();
	private List<GameObject> m_markers = new List<GameObject>();
	private Vector3 m_lastDeathPos;

	private static DeathInfo m_instance = null;

	public static DeathInfo Instance
	{
		get
		{
			return m_instance;
		}
	}

	public void ClearAllFlurryDeathInfo()
	{
		m_deathPositions.Clear();
		foreach(GameObject marker in m_markers)
		{
			Destroy(marker);
		}
		m_markers.Clear();
		m_lastDeathPos = GameManager.m_lastHamsterPos;
	}

	public void ShowDeathPositions()
	{
		foreach(Vector3 pos in m_deathPositions)
		{
			Debug.Log("Death at " + pos);
			m_markers.Add(Instantiate(m_deathMarkerPrefab, pos, Quaternion.identity) as GameObject);
		}
	}

	void Awake()
	{
		m_instance = this;
		m_lastDeathPos = GameManager.m_lastHamsterPos;
	}

	void Update()
	{
		if(GameManager.m_lastHamsterPos != m_lastDeathPos)
		{
			m_lastDeathPos = GameManager.m_lastHamsterPos;
			m_deathPositions.Add(m_lastDeathPos);
		}
	}
}
