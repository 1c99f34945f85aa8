using System;

// Which axes are evaluated.
[Serializable]
public class AxisToggle
{
	public bool x;
	public bool y;
}
