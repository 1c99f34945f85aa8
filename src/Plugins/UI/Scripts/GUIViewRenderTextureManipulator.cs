/*
 * Converts cursor drags over a GUI view's render texture into scaled adjustments, and hit-tests
 * that texture through the assigned camera. ProcessManipulation passes the per-axis texture delta,
 * multiplied by Multiplier, to the subclass's ApplyManipulation. CheckForHit returns null while
 * GUIViewInputManager input is disabled.
 */
using UnityEngine;


[ExecuteInEditMode]
public abstract class GUIViewRenderTextureManipulator : GUIViewTextureManipulator
{
    [SerializeField]
    protected Camera m_renderingCamera;

    protected Camera RenderingCamera
    {
        get
        {
            return m_renderingCamera;
        }
        set
        {
            m_renderingCamera = value;
        }
    }

    protected abstract void ApplyManipulation(Vector3 newAdjustment);

    protected override void ProcessManipulation(bool calcX, bool calcY)
    {
        // With no rendering camera, nothing is computed and ApplyManipulation is not called.
        if (RenderingCamera != null)
        {
            var adjustment = GUIView.RayInTextureDelta(ViewAreaManipulating.ViewGuiTexture.GetScreenRect(), InputManagerCursorState.Position, InputManagerCursorState.Delta,
                ViewAreaManipulating.SizeInPointSpace, RenderingCamera, Target.position);

            // Axes that are not requested stay zero; for example, calcX alone with adjustment
            // (0.2, 0.5) and Multiplier (2, 3) gives (0.4, 0, 0).
            var newAdjustment = Vector3.zero;
            if (calcX)
                newAdjustment.x = adjustment.x * Multiplier.x;

            if (calcY)
                newAdjustment.y = adjustment.y * Multiplier.y;

            ApplyManipulation(newAdjustment);
        }
    }


    protected override GameObject CheckForHit()
    {
        if (!MonoSingleton<GUIViewInputManager>.Instance.InputIsEnabled)
            return null;

        return GUIView.RayInTextureHit(ViewAreaManipulating.ViewGuiTexture.GetScreenRect(), InputManagerCursorState.Position, ViewAreaManipulating.SizeInPointSpace, RenderingCamera, Target.position, Mask);
    }
}
