// Stand-in for Unity's Camera and Screen: point conversions computed for a perspective (or orthographic) camera over Screen.width x Screen.height; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public static class Screen
	{
		static int widthValue = 1280, heightValue = 720;
		public static int width { get { return widthValue; } }
		public static int height { get { return heightValue; } }
		public static bool fullScreen { get; set; }
		/// <summary>
		/// dpi stays 96 here unless the host changes it, whereas Unity reads it from the display
		/// and gives 0 when it cannot tell.
		/// </summary>
		public static float dpi { get; internal set; } = 96f;
		// The host sets the resolution the conversions use (default 1280 x 720).
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size takes effect at once here and is raised to at least 1 pixel each way,
			// whereas Unity applies a resolution change only when the current frame ends.
			widthValue = Math.Max(1, width); heightValue = Math.Max(1, height); fullScreen = fullscreen;
		}
		/// <summary>
		/// The refresh rate argument is ignored in this stub, unlike Unity, which passes it on for
		/// full-screen modes.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> live = new List<Camera>();
		[NonSerialized] float aspectValue;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public bool useOcclusionCulling { get; set; } = true;
		public bool hdr { get; set; }

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		// Width over height of the camera's pixel rect unless set; ResetAspect goes back to that.
		public float aspect
		{
			get { if (aspectValue > 0f) return aspectValue; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { aspectValue = value; }
		}
		public void ResetAspect() { aspectValue = 0f; }

		// The first enabled Camera on an active GameObject tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera cam && !cam.destroyed && cam.enabledValue) return cam;
				}
				return null;
			}
		}
		public static Camera[] allCameras { get { return Enabled().ToArray(); } }
		public static int allCamerasCount { get { return Enabled().Count(); } }

		static IEnumerable<Camera> Enabled()
		{
			live.RemoveAll(c => c.destroyed);
			return live.Where(c => c.enabledValue && !c.gameObject.isAsset && c.gameObject.activeInHierarchy);
		}
		internal override void OnAttachedToScene() { if (!live.Contains(this)) live.Add(this); }
		internal override void OnRemoved() { live.Remove(this); }

		// Camera space: +Z is the view axis; scale of the camera's transform is ignored as Unity's view matrix does.
		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToLocal(position);
			float z = orthographic || Mathf.Abs(l.z) >= 1e-6f ? l.z : (l.z < 0f ? -1e-6f : 1e-6f);
			float h = HalfHeightAt(z);
			return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeightAt(position.z);
			return ToWorld(new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		// The ray starts on the near plane.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(start, orthographic ? transform.forward : start - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		// Whether a box (as its bounding sphere) is inside the view frustum.
		internal bool Sees(Bounds b)
		{
			Vector3 l = ToLocal(b.center);
			float r = b.extents.magnitude;
			if (l.z + r < nearClipPlane || l.z - r > farClipPlane) return false;
			if (orthographic)
				return Mathf.Abs(l.x) <= orthographicSize * aspect + r && Mathf.Abs(l.y) <= orthographicSize + r;
			float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * aspect;
			return (Mathf.Abs(l.x) - l.z * tx) / Mathf.Sqrt(1f + tx * tx) <= r && (Mathf.Abs(l.y) - l.z * ty) / Mathf.Sqrt(1f + ty * ty) <= r;
		}
		internal static bool AnySees(Bounds b, int layer)
		{
			foreach (Camera c in Enabled()) if ((c.cullingMask & (1 << layer)) != 0 && c.Sees(b)) return true;
			return false;
		}
	}
}
