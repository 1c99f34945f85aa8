/*
 * Builds a horizontal slider from a bar and a thumb child view, each created on first read if none
 * is assigned. SetBarAndThumbUp makes the thumb the translation target and limits its drag to the
 * bar. It also sets which objects show in each button state. ValueFractional reads the thumb
 * position along the bar as a clamped value.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GUIViewSliderBar : GUIViewTextureTranslator
{
	[SerializeField]
	private GUIViewTexture m_bar;
	
	[SerializeField]
	private GUIViewTexture m_thumb;
	
	/// <summary>
	/// The default (0, 1) clamps ValueFractional to between 0 and 1.
	/// </summary>
	[SerializeField]
	private Vector2 m_range = Vector2.up;
	
	public float ValueFractional
	{
		get 
		{
			// The thumb's x is divided by the bar width: a thumb at 45 on a 90-wide bar gives 0.5.
			// After SetBarAndThumbUp only the x branch runs.
			if (AllowAxisX)
				return Mathf.Clamp(Thumb.LocalPositionInPointSpace.x / TranslationBoundsInPointSpace.width, Range.x, Range.y);
			else
				return Mathf.Clamp(Thumb.LocalPositionInPointSpace.y / TranslationBoundsInPointSpace.height, Range.x, Range.y);
		}
	}
	
	public GUIViewTexture Thumb
	{
		get 
		{
			// The field is assigned before SetBarAndThumbUp runs, so the getters it calls find the
			// new objects and do not build them again. Reading Thumb may also build Bar.
			if(m_thumb == null)
			{
				var thumbGameObject = new GameObject("Thumb");
				m_thumb = thumbGameObject.AddComponent<GUIViewTexture>();
				m_thumb.transform.parent = Bar.transform;
				thumbGameObject.transform.localPosition = new Vector3(0, 0, 0);
				thumbGameObject.transform.localScale = Vector3.one;
				m_thumb.SizeInPointSpace = new Vector2( SizeInPointSpace.x * .1f, SizeInPointSpace.y );
				SetBarAndThumbUp();
			}
			return m_thumb; 
		}
	}
	
	public GUIViewTexture Bar
	{
		get 
		{
			if(m_bar == null)
			{
				var barGameObject = new GameObject("Bar");
				m_bar = barGameObject.AddComponent<GUIViewTexture>();
				m_bar.transform.parent = this.transform;
				barGameObject.transform.localPosition = new Vector3(0, 0, 0);
				barGameObject.transform.localScale = Vector3.one;
				m_bar.SizeInPointSpace = new Vector2( SizeInPointSpace.x * .9f, SizeInPointSpace.y * .5f );
				SetBarAndThumbUp();
			}
			return m_bar; 
		}
	}
	
	/// <summary>
	/// Starts from the manipulation area's rect and swaps in the bar's extent on each allowed axis,
	/// so the thumb slides along the bar while the other axis keeps the full area.
	/// </summary>
	protected override Rect TranslationBoundsInScreenSpace
	{
		get
		{
			Rect bounds = this.ViewAreaManipulating.ViewGuiTexture.GetScreenRect();
			Rect barBoundsInScreenSpace = this.Bar.ViewGuiTexture.GetScreenRect();
			if(AllowAxisX)
			{
				bounds.x = barBoundsInScreenSpace.x;
				bounds.width = barBoundsInScreenSpace.width;
			}
			if(AllowAxisY)
			{
				bounds.y = barBoundsInScreenSpace.y;
				bounds.height = barBoundsInScreenSpace.height;
			}
			return bounds;
		}
	}

    protected override Rect TranslationBoundsInPointSpace
    {
        get
        {
            var rect = new Rect(Bar.LocalPositionInPointSpace.x, Bar.LocalPositionInPointSpace.y, Bar.SizeInPointSpace.x, Bar.SizeInPointSpace.y);
            return rect;
        }
    }

	private Vector2 Range
	{
		get { return m_range; }
	}
	
	protected override void ProcessToggle()
	{
		base.ProcessToggle();
		
		if (Toggle)
		{
			SetBarAndThumbUp();
		}
	}
	
	/// <summary>
	/// Restricts dragging to the thumb on x only. It places the bar one layer above this view and
	/// the thumb two above the bar, then calls SetSliderFractionalAmount with zero. Bar and thumb
	/// show in the Enabled and OnDown states, while Selected shows nothing.
	/// </summary>
	private void SetBarAndThumbUp()
	{
		ViewAreaManipulating = this;
		AllowAxisX = true;
		AllowAxisY = false;
		Multiplier = Vector2.one;
		Target = Thumb.transform;
		
		Bar.LocalPositionInPointSpace = Vector2.zero;
		Bar.Anchor = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
		Bar.Alignment = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
		Bar.LayerAboveParent = 1f;
		
		Thumb.LocalPositionInPointSpace = Vector2.zero;
		Thumb.Anchor = new GUIViewAnchor(GUIViewAnchorX.Left, GUIViewAnchorY.Middle);
		Thumb.Alignment = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
		Thumb.LayerAboveParent = 2f;
		
		SetSliderFractionalAmount(Vector2.zero);

        StateGuiObjects[(int)GUIViewButton.ButtonState.Enabled].Clear();
        StateGuiObjects[(int)GUIViewButton.ButtonState.OnDown].Clear();
        StateGuiObjects[(int)GUIViewButton.ButtonState.Selected].Clear();

		StateGuiObjects[(int)GUIViewButton.ButtonState.Enabled].Add(Bar);
		StateGuiObjects[(int)GUIViewButton.ButtonState.Enabled].Add(Thumb);
        
		StateGuiObjects[(int)GUIViewButton.ButtonState.OnDown].Add(Bar);
        StateGuiObjects[(int)GUIViewButton.ButtonState.OnDown].Add(Thumb);

        CanManipulationOutsideArea = true;
	}
}
