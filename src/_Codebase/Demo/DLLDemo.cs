/*
 * Binds a private float add function from the native plugin library named native.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class CallNativeCode : MonoBehaviour {
    [DllImport("native")]
    private static extern float add(float x, float y);
}
