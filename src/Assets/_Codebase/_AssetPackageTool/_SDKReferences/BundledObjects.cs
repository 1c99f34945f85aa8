/*
 * Declares an empty component type based on the bundled object container.
 */
using UnityEngine;

public class WeaponSetBundle : BundledObjectContainer 
{
}
