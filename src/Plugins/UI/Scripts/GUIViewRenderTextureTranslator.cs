/*
 * Moves the target by the given delta in its own local space.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GUIViewRenderTextureTranslator : GUIViewRenderTextureManipulator
{
    protected override void ApplyManipulation(Vector3 translation)
    {
        Target.Translate(translation);
    }
}
