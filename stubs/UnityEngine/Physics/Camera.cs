// Stand-in for Unity's Camera (with CameraType, CameraClearFlags, RenderingPath) and GeometryUtility (UnityEngine): settings as holders, perspective viewport projection, frustum test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraType
    {
        Game = 1
    }

    public enum CameraClearFlags
    {
        Skybox = 1
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1
    }

    public class Camera : Behaviour
    {
        [NonSerialized] private static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public bool allowDynamicResolution;
        public CameraType cameraType = CameraType.Game;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling = true;
        public bool usePhysicalProperties;
        public RenderTexture targetTexture;
        private float fixedAspect;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in all)
                {
                    if (c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras => all.ToArray();

        /// <summary>Width over height: the value set, else the screen's, else 16:9.</summary>
        public float aspect
        {
            get { return fixedAspect > 0f ? fixedAspect : Screen.width > 0 && Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f; }
            set { fixedAspect = value; }
        }

        /// <summary>
        /// These are always the full screen width and height. In Unity the pixel size follows the
        /// camera's viewport rect, and the size of targetTexture when one is set.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>x and y from 0 to 1 across the view, z the distance along the camera's forward axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // This is always a perspective projection and the orthographic flag is never read;
            // Unity projects an orthographic camera orthographically.
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
            return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
        }

        internal override void OnEngineEnable()
        {
            if (!all.Contains(this)) all.Add(this);
        }

        internal override void OnEngineDisable()
        {
            all.Remove(this);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six inward-facing planes of a perspective camera: left, right, bottom, top, near, far.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float tv = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), th = tv * camera.aspect;
            // These are perspective planes only, like WorldToViewportPoint; Unity builds the
            // planes from the camera's projection, orthographic cameras included.
            return new[]
            {
                new Plane((r + f * th).normalized, p),
                new Plane((-r + f * th).normalized, p),
                new Plane((u + f * tv).normalized, p),
                new Plane((-u + f * tv).normalized, p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane)
            };
        }

        /// <summary>False when the box lies wholly behind any plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane pl in planes)
            {
                Vector3 n = pl.normal, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (Vector3.Dot(n, bounds.center) + pl.distance + reach < 0f) return false;
            }
            return true;
        }
    }
}
