// Vertical anchor; the values are the multiples of the parent's mid point (pixel space has y up), and (2 - value) * 3 is the TextAnchor row (GUIViewAnchor).
public enum GUIViewAnchorY
{
    Bottom = 0,
    Middle = 1,
    Top = 2
}
