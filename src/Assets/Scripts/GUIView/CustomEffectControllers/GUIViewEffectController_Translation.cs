/*
 * Turns a view's on-screen position into a 0..1 factor for effects. Each evaluation first rescales
 * the serialized point-space ranges to screen units, caching them until the core's screen pixel
 * count changes. It then converts the view's position to screen space and rates each enabled axis
 * by how close it lies to that axis's peak point. The axis factors are multiplied together.
 */
using UnityEngine;

public class GUIViewEffectController_Translation : GUIViewEffectController
{
	[SerializeField] private AxisToggle m_axisEvaluated = new AxisToggle();
	[SerializeField] private PointWithinRange m_effectRangeX = new PointWithinRange();
	[SerializeField] private PointWithinRange m_effectRangeY = new PointWithinRange();

	private PointWithinRange m_effectRangeXScaled = new PointWithinRange();
	private PointWithinRange m_effectRangeYScaled = new PointWithinRange();

	private Vector2 m_screenPixelCount = Vector2.zero;
	private Vector2 m_scaledScreenSize = Vector2.zero;

	public override float EvaluateLerpValue (GUIView view)
	{
		UpdateEffectRangesForScaled ();
		Vector2 screenTranslation = MonoSingleton<GUIViewCore>.Instance.GetPositionInScreenSpace (view.PositionInPointsSpace);
		// A disabled axis yields 1, the identity for the product below, so it leaves the other
		// axis's factor unchanged.
		float lerpX = AxisEvaluated.x?GetAxisLerpValue(screenTranslation.x, EffectRangeXScaled):1.0f;
		float lerpY = AxisEvaluated.y?GetAxisLerpValue(screenTranslation.y, EffectRangeYScaled):1.0f;
		return lerpX * lerpY;
	}

	private PointWithinRange EffectRangeX {
		get {
			return m_effectRangeX;
		}
	}

	private PointWithinRange EffectRangeY {
		get {
			return m_effectRangeY;
		}
	}

	private AxisToggle AxisEvaluated {
		get {
			return m_axisEvaluated ;
		}	
	}

	public PointWithinRange EffectRangeXScaled {
		get {
			return m_effectRangeXScaled;
		}set {
			m_effectRangeXScaled = value;
		}
	}

	public PointWithinRange EffectRangeYScaled {
		get {
			return m_effectRangeYScaled;
		}set {
			m_effectRangeYScaled = value;
		}
	}

	public Vector2 ScreenPixelCount {
		get {
			return m_screenPixelCount;
		}set {
			m_screenPixelCount = value;
		}
	}

	public Vector2 ScaledScreenSize {
		get {
			return m_scaledScreenSize;
		}set {
			m_scaledScreenSize = value;
		}
	}

	/// <summary>
	/// Tent curve: 1 at the point, falling linearly to 0 at range.x and range.y, and clamped to 0
	/// beyond them.
	/// </summary>
	static float GetAxisLerpValue (float axisValueInScaled, PointWithinRange pointWithinRangeInScaled)
	{
		if(axisValueInScaled < pointWithinRangeInScaled.point)
		{
			// Left side, e.g. point 50, range (0,100) and value 25 give 25/50 = 0.5.
			float origionalRange = pointWithinRangeInScaled.point - pointWithinRangeInScaled.range.x;
			float newVal = axisValueInScaled - pointWithinRangeInScaled.range.x;
			return Mathf.Clamp01(newVal/origionalRange);
		}
		else if(axisValueInScaled > pointWithinRangeInScaled.point)
		{
			// Right side mirrors it: value 75 gives 1 - 25/50 = 0.5.
			float origionalRange = pointWithinRangeInScaled.range.y - pointWithinRangeInScaled.point;
			float newVal = axisValueInScaled - pointWithinRangeInScaled.point;
			return 1.0f - Mathf.Clamp01(newVal/origionalRange);
		}
		else
		{ return 1.0f;}
		
	}

	void UpdateEffectRangesForScaled ()
	{
		// Recomputes only when the pixel count differs from the cached one, so ranges are rescaled
		// once per screen-size change.
		if(ScreenPixelCount != MonoSingleton<GUIViewCore>.Instance.ScreenPixelCount)
		{
			ScreenPixelCount = MonoSingleton<GUIViewCore>.Instance.ScreenPixelCount;
			// Pixels per point on each axis, e.g. 1920 pixels over 960 points gives 2.
			ScaledScreenSize = new Vector2(ScreenPixelCount.x/MonoSingleton<GUIViewCore>.Instance.SizeInPointSpace.x,ScreenPixelCount.y/MonoSingleton<GUIViewCore>.Instance.SizeInPointSpace.y);
			Vector2 rangeX = new Vector2(EffectRangeX.range.x , EffectRangeY.range.x );
			Vector2 rangeY = new Vector2(EffectRangeX.range.y , EffectRangeY.range.y );
			Vector2 point = new Vector2(EffectRangeX.point , EffectRangeY.point);
			// The X range and point are multiplied by the X factor, and the Y ones by the Y
			// factor.
			EffectRangeXScaled.range = new Vector2(rangeX.x * ScaledScreenSize.x,rangeY.x * ScaledScreenSize.x);
			EffectRangeXScaled.point = point.x * ScaledScreenSize.x;
			EffectRangeYScaled.range = new Vector2( rangeX.y * ScaledScreenSize.y , rangeY.y *ScaledScreenSize.y);
			EffectRangeYScaled.point = point.y * ScaledScreenSize.y;
		}

	}

	
}
