using UnityEngine;

//Trigger volume near a Hurtle: tells GameManager whether the hamster is inside it, so the Hurtle tutorial is shown
//when a shot comes to rest there.
public class HurtleKillTutorialTrigger : MonoBehaviour
{
	private bool m_isInTrigger;
	private static HurtleKillTutorialTrigger m_instance = null;

	public static HurtleKillTutorialTrigger GetInstance()
	{
		return m_instance;
	}

	public bool IsInTrigger()
	{
		return m_isInTrigger;
	}

	void Awake()
	{
		m_instance = this;
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Hamster" && col.GetComponent<HamsterTracker>() != null)
		{
			m_isInTrigger = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(col.tag == "Hamster" && col.GetComponent<HamsterTracker>() != null)
		{
			m_isInTrigger = false;
		}
	}
}
