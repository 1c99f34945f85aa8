/*
 * Maps a horizontal and vertical anchor pair onto Unity's TextAnchor and TextAlignment by integer
 * value.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIViewAnchor
{
    public GUIViewAnchorX Horizontal;
    public GUIViewAnchorY Vertical;

    public GUIViewAnchor(GUIViewAnchorX horizontal, GUIViewAnchorY vertical)
    {
        Horizontal = horizontal;
        Vertical = vertical;
    }

    private GUIViewAnchor()
    {
    }

    public TextAnchor ConvertToUnityAnchor()
    {
        // Unity orders TextAnchor rows top-down, so Vertical 2 maps to row 0 and Vertical 0 to row
        // 6; Horizontal 1 with Vertical 1 gives 3 + 1 = 4, MiddleCenter.
        int yValue = (2 - (int)Vertical) * 3;
        int xValue = (int)Horizontal;
        return ((TextAnchor)(yValue + xValue));
    }

    public TextAlignment ConvertToUnityAlignment()
    {
        return (TextAlignment)(int)Horizontal;
    }
}
