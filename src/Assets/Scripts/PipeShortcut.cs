/*
 * Hands any collider entering this trigger to PipeSystem to warp through this shortcut pipe.
 */
using UnityEngine;

public class PipeShortcut : MonoBehaviour 
{
	public GameObject m_shortcut;
	public bool m_enableParachute = false;
	
	void OnTriggerEnter(Collider col)
	{
		PipeSystem.GetInstance().EnableShortcut(col.gameObject, m_shortcut, m_enableParachute);
	}
}
