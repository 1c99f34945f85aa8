/*
 * Gives an empty MonoBehaviour base that bundle components derive from.
 */
using UnityEngine;

public abstract class BundledObjectContainer : MonoBehaviour 
{
}
