/*
 * Interpolates the view's scale across the configured range and assigns it only when it differs,
 * returning whether the scale changed.
 */
using UnityEngine;

public class GUIViewEffect_Scale : GUIViewEffect {

	[MinMax][SerializeField] private Vector2 m_scaleRange = Vector2.up;

	public override bool UpdateEffect (GUIView view, float lerpValue)
	{
		float newScale = Mathf.Lerp(ScaleRange.x,ScaleRange.y,lerpValue);
		bool scaleChanged =  newScale != view.Scale;
		if(scaleChanged)
		{view.Scale = newScale;}
		return scaleChanged;

	}

	protected Vector2 ScaleRange {
		get {
			return m_scaleRange;
		}
	}
}
