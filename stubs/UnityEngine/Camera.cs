// Stand-in for Unity 4's Camera, Screen and TransparencySortMode (UnityEngine): a perspective camera
// (field of view 60, looking along its transform's +z) over a 1280x720 screen; it maps points between
// the world, the viewport and the screen, and draws nothing.

namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Orthographic
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static bool showCursor { get; set; } = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public TransparencySortMode transparencySortMode { get; set; }

		/// <summary>The first enabled camera tagged MainCamera on an active object, or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Active<Camera>())
				{
					if (c.enabled && c.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public float aspect
		{
			get { return Screen.width / (float)Screen.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		public float pixelWidth
		{
			get { return Screen.width; }
		}

		public float pixelHeight
		{
			get { return Screen.height; }
		}

		public Matrix4x4 projectionMatrix
		{
			get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
		}

		// Half the view's height at that distance in front of the camera.
		float HalfHeight(float depth)
		{
			return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>x, y in 0..1 across the view; z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			return new Vector3(0.5f + 0.5f * local.x / (halfHeight * aspect), 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		/// <summary>The world point at viewport x, y and z units in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>x, y in pixels from the bottom left; z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}
}
