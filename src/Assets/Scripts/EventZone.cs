using UnityEngine;

//A camera event: GameManager's event camera, placed at m_cameraPos (or the zone), watches the instigator (or m_lookAtPos
//when there is none). Fires by itself when the hamster enters the zone's trigger. A zone of lower priority than the one
//being filmed is ignored.
public class EventZone : MonoBehaviour
{
	public GameObject m_cameraPos;
	public GameObject m_lookAtPos;
	public bool m_camRemainStatic;
	public int m_priority;

	public void TriggerEvent(GameObject instigator)
	{
		if(m_priority < EventCamera.GetInstance().GetCurrentPriority())
		{
			return;
		}
		GameObject target = instigator != null ? instigator : m_lookAtPos;
		Vector3 cameraPos = m_cameraPos != null ? m_cameraPos.transform.position : transform.position;
		GameManager.GetInstance().SwitchToEventCamera(target, cameraPos, m_camRemainStatic, m_priority, gameObject);
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Hamster")
		{
			TriggerEvent(col.gameObject);
		}
	}
}
