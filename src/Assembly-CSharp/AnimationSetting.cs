using UnityEngine;

/// <summary>
/// Offset and speed are written into the named AnimationState once, at Start, by AnimationSettings.
/// </summary>
public class AnimationSetting : MonoBehaviour {

	public float animationOffsetSeconds = 0.0f;
	public float animationSpeed = 1.0f;
	public string animationName;
	
}
