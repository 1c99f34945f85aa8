/*
 * Rotates the target by the delta: x turns it about up and y about left, each times 3.14, for
 * allowed axes only.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GUIViewRenderTextureRotator : GUIViewRenderTextureManipulator
{
    protected override void ApplyManipulation(Vector3 rotation)
    {
        if (AllowAxisX)
            Target.Rotate(Vector3.up, rotation.x * 3.14f);

        if (AllowAxisY)
            Target.Rotate(Vector3.left, rotation.y * 3.14f);
    }
}
