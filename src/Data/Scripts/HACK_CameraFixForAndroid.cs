/*
 * Makes the attached camera render a depth texture on Awake, fetching the Camera component lazily
 * and caching it.
 */
using UnityEngine;

public class HACK_CameraFixForAndroid : MonoBehaviour 
{
	Camera m_myCamera;
	Camera myCamera
	{
		get
		{
			if (m_myCamera == null)
			{
				m_myCamera = GetComponent<Camera>();
			}
			return m_myCamera;
		}
	}
	void Awake()
	{
		myCamera.depthTextureMode = DepthTextureMode.Depth;	// https://forum.unity3d.com/threads/depthnormalstexture-dependent-performance.164826/
	}
}
