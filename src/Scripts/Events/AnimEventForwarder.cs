/*
 * Relays an animation event's method name through SendMessage to a receiver, which defaults to the
 * parent object when unset.
 */
using UnityEngine;

public class AnimEventForwarder : MonoBehaviour 
{
	public GameObject m_receiver;

	void AnimEvent(string AnimEventToForward) 
	{
		if(m_receiver == null && transform.parent != null)
		{
			m_receiver = transform.parent.gameObject;
		}

		if(m_receiver == null)
		{
			Debug.LogError("No receiver set to forward animation event to!");
			return;
		}

		m_receiver.SendMessage(AnimEventToForward);
	}
}
