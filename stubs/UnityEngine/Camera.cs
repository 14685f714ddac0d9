// Stands in for the Unity engine: Camera (no rendering; Camera.main is the enabled camera tagged MainCamera).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public sealed partial class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public DepthTextureMode depthTextureMode { get; set; }
		public bool hdr { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool layerCullSpherical { get; set; }
		/// <summary>
		/// The setter ignores its value, so aspect always follows pixelWidth / pixelHeight, falling
		/// back to 1 at zero height; in Unity a set aspect holds until ResetAspect is called.
		/// </summary>
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { } }
		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = transform.worldToLocalMatrix;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic) { float h = orthographicSize, w = h * aspect; return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane); }
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			// The setter ignores its value, so the matrix is always rebuilt from the fields above;
			// Unity keeps a set matrix until ResetProjectionMatrix is called.
			set { }
		}
		public void ResetProjectionMatrix() { }
		public void ResetAspect() { }
		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }

		// all cameras enabled in the scene; main = the first tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.Live)
				{
					if (!go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		/// <summary>
		/// Always null in this stub; Unity gives the camera that is being rendered while rendering
		/// is under way.
		/// </summary>
		public static Camera current { get { return null; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (GameObject go in EngineHost.Live)
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.m_components) { if (c is Camera && ((Camera)c).enabled && !c.m_destroyed) l.Add((Camera)c); }
				}
				return l.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		// conversions use the camera's transform and projection
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(p);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = c.w == 0f ? 1f : c.w;
			return new Vector3((c.x / w + 1f) * 0.5f, (c.y / w + 1f) * 0.5f, -v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float z = p.z;
			Vector3 ndc = new Vector3(p.x * 2f - 1f, p.y * 2f - 1f, 0f);
			if (orthographic)
			{
				float h = orthographicSize, w = h * aspect;
				return transform.TransformPoint(new Vector3(ndc.x * w, ndc.y * h, z));
			}
			float th = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return transform.TransformPoint(new Vector3(ndc.x * th * aspect * z, ndc.y * th * z, z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return ViewportToScreenPoint(v); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 b = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public sealed partial class GUILayer : Behaviour
	{
		/// <summary>
		/// Always null in this stub; Unity returns the GUIElement found under the screen position.
		/// </summary>
		public GUIElement HitTest(Vector3 screenPosition) { return null; }
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public partial class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
		/// <summary>
		/// An empty rect in this stub, so an element that does not override it, such as GUIText,
		/// never passes HitTest; Unity measures the element's drawn area.
		/// </summary>
		public virtual Rect GetScreenRect() { return new Rect(0, 0, 0, 0); }
		public Rect GetScreenRect(Camera camera) { return GetScreenRect(); }
	}

	// inert: keeps what is set
	public sealed partial class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect r = pixelInset;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
	}

	public sealed partial class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 pixelOffset { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public Material material { get; set; }
	}
}
