/*
 * Drags a target GUIView inside the rectangle of the view being manipulated, like a slider knob.
 * ProcessManipulation turns the cursor's screen position into a fraction of that area's screen
 * rect. SetSliderFractionalAmount scales the fraction by the area's point-space size, and
 * ApplyNewPosition writes the result to the target and recalculates it. CheckForHit picks the
 * GUIView under the cursor, taking the highest FinalLayer first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIViewTextureTranslator : GUIViewTextureManipulator
{
    public void SetSliderFractionalAmount(float amount)
    {
        // An axis that is not allowed keeps the area's own local position. An allowed axis is
        // replaced by the fraction times the area's size, not offset from that position.
        Vector2 setAmount = new Vector2(TranslationBoundsInPointSpace.x, TranslationBoundsInPointSpace.y);
        if (AllowAxisX)
        {
            setAmount.x = amount * TranslationBoundsInPointSpace.width;
        }
        if (AllowAxisY)
        {
            setAmount.y = amount * TranslationBoundsInPointSpace.height;
        }

        ApplyNewPosition(setAmount);
    }

    public void SetSliderFractionalAmount(Vector2 amount)
    {
        // Same as the float overload, except each axis takes its own fraction.
        Vector2 setAmount = new Vector2(TranslationBoundsInPointSpace.x, TranslationBoundsInPointSpace.y);
        if (AllowAxisX)
        {
            setAmount.x = amount.x * TranslationBoundsInPointSpace.width;
        }
        if (AllowAxisY)
        {
            setAmount.y = amount.y * TranslationBoundsInPointSpace.height;
        }

        ApplyNewPosition(setAmount);

    }

    protected GUIView TargetAsGUIView
    {
        get
        {
            return Target.GetComponent<GUIView>();
        }
    }
    protected virtual void ApplyNewPosition(Vector2 position)
    {
        TargetAsGUIView.LocalPositionInPointSpace = position;
        // This runs after the position is set, so the recalculation sees the new value.
        TargetAsGUIView.ReCalculate();
    }
    protected virtual Rect TranslationBoundsInScreenSpace
    {
        get
        {
            return ViewAreaManipulating.ViewGuiTexture.GetScreenRect();
        }
    }
    /// <summary>
    /// This is the same area as TranslationBoundsInScreenSpace, expressed in point space. Fractions
    /// measured against the screen rect are applied here.
    /// </summary>
    protected virtual Rect TranslationBoundsInPointSpace
    {
        get
        {
            return new Rect(ViewAreaManipulating.LocalPositionInPointSpace.x, ViewAreaManipulating.LocalPositionInPointSpace.y,
                            ViewAreaManipulating.SizeInPointSpace.x, ViewAreaManipulating.SizeInPointSpace.y);
        }
    }
    protected override GameObject CheckForHit()
    {
        if (MonoSingleton<GUIViewInputManager>.Instance.InputIsEnabled == false)
        {
            return null;
        }

        Debug.Log("Checking for hit");

        List<GUIView> views = new List<GUIView>(FindObjectsOfType(typeof(GUIView)) as GUIView[]);

        //Sort by Layer
        views.Sort(
        delegate(GUIView viewA, GUIView viewB)
        {
            // Negating both layers reverses the order, so views with a higher FinalLayer come
            // first and win the hit test.
            return (-viewA.FinalLayer).CompareTo(-viewB.FinalLayer);
        }
        );

        foreach (GUIView view in views)
        {
            // A Mask of 0 accepts every Unity layer; otherwise the bit for the view's layer must
            // be set in Mask. Views whose Toggle is false are skipped.
            if ((Mask == 0 || ((1 << view.gameObject.layer) & Mask) != 0) && view.ContainsPoint(MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.Position) && view.Toggle)
            {
                Debug.Log(view.name);
                return view.gameObject;
            }
        }

        return null;
    }

    protected override void ProcessManipulation(bool calcX, bool calcY)
    {
        Rect rectTranslationSpace = TranslationBoundsInScreenSpace;

        Vector2 screenSpace = InputManagerCursorState.Position - new Vector2(rectTranslationSpace.x, rectTranslationSpace.y);
        // Example: a rect at x 100 with width 200 and a cursor at x 150 gives 50/200 = 0.25. A
        // cursor outside the rect clamps to 0 or 1, which keeps the target within the area.
        Vector2 newAmount = new Vector2(Mathf.Clamp(screenSpace.x / rectTranslationSpace.width, 0, 1),
                                         Mathf.Clamp(screenSpace.y / rectTranslationSpace.height, 0, 1));

        SetSliderFractionalAmount(newAmount);
    }
}
