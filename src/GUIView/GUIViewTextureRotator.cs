/*
 * Concrete manipulator with an empty manipulation step and a hit test that never reports a hit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIViewTextureRotator: GUIViewTextureManipulator
{
    protected override GameObject CheckForHit()
    {
        return null;
    }

    protected override void ProcessManipulation(bool calcX, bool calcY)
    {
    }  
}
