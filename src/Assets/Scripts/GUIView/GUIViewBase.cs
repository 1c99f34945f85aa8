using UnityEngine;

// What a GUIView reads from its parent view (a GUIView or the GUIViewCore).
public interface GUIViewBase
{
	float FinalLayer { get; }
	Vector2 MidAnchorPoint { get; }
	Vector2 PositionInPointsSpaceAbsolute { get; }
}
