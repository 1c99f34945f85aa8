using UnityEngine;

//The hole (with a trigger collider): when the hamster drops in, the hole ends through GameManager.EndGame, straight away
//or, when the hole has a final camera sequence (e.g. the whale), once that sequence reports FinalCameraSequenceComplete.
public class HoleController : MonoBehaviour
{
	public static bool m_hitHole;
	public GameObject m_finalCameraSequence;

	private bool m_gameEnded;
	private static HoleController m_instance = null;

	public static HoleController GetInstance()
	{
		return m_instance;
	}

	public bool GameEnded()
	{
		return m_gameEnded;
	}

	public GameObject GetHoleObject()
	{
		return gameObject;
	}

	public void FinalCameraSequenceComplete()
	{
		EndHole(false);
	}

	void Awake()
	{
		m_instance = this;
		m_hitHole = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if(m_hitHole || col.tag != "Hamster")
		{
			return;
		}
		m_hitHole = true;
		if(m_finalCameraSequence != null)
		{
			m_finalCameraSequence.SetActive(true);
		}
		else
		{
			EndHole(true);
		}
	}

	private void EndHole(bool useOrbit)
	{
		if(!m_gameEnded)
		{
			m_gameEnded = true;
			GameManager.GetInstance().EndGame(useOrbit);
		}
	}
}
