using System;
using UnityEngine;

// A point and the range (x = min, y = max) around it.
[Serializable]
public class PointWithinRange
{
	public float point;
	[MinMax] public Vector2 range;
}
