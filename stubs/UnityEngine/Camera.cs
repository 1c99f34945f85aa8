// Stand-in for Unity 4's Camera: nothing is drawn; real perspective projection from the camera's transform (it looks
// down its +Z) over Screen's size, or its target texture's. Screen points are pixels from the bottom-left, z is the
// distance along the camera's forward axis.
namespace UnityEngine
{
	public enum DepthTextureMode { Depth = 1 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		float TanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, t.forward), h = z * TanHalfFov;
			return new Vector3((0.5f + 0.5f * Vector3.Dot(d, t.right) / (h * aspect)) * pixelWidth, (0.5f + 0.5f * Vector3.Dot(d, t.up) / h) * pixelHeight, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float h = position.z * TanHalfFov;
			return t.position + t.right * ((position.x / pixelWidth * 2f - 1f) * h * aspect) + t.up * ((position.y / pixelHeight * 2f - 1f) * h) + t.forward * position.z;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			position.z = nearClipPlane;
			Vector3 p = ScreenToWorldPoint(position);
			return new Ray(p, (p - transform.position).normalized);
		}
	}
}
