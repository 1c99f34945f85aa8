/*
 * Abstract source of the per-view lerp values that GUIViewEffect reads every frame through
 * EvaluateLerpValue. Subclasses can use the sibling GUIView, which is taken from the inspector or
 * else found by GetComponent and cached.
 */
using UnityEngine;

public abstract class GUIViewEffectController : MonoBehaviour 
{
	[SerializeField]
	private GUIView m_evaluatingGUIView = null;
	
	protected GUIView EvaluatingGUIView
	{
		get
		{
			if(m_evaluatingGUIView == null)
			{
				m_evaluatingGUIView = GetComponent<GUIView>();
				
				if(m_evaluatingGUIView == null)
				{
					Debug.LogError("Missing sibling GUI View", this);
				}
			}
			
			return m_evaluatingGUIView;
		}
	}
	
	public abstract float EvaluateLerpValue(GUIView view);
}
