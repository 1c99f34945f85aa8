// Horizontal anchor; the values are the multiples of the parent's mid point (GUIView) and match TextAlignment/TextAnchor columns (GUIViewAnchor).
public enum GUIViewAnchorX
{
    Left = 0,
    Center = 1,
    Right = 2
}
