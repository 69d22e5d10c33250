// Stand-in of the Unity engine: perspective camera (no renderer) and frustum tests.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Both are fixed at Unity's defaults and read-only here, while Unity lets game code set
        /// them.
        /// </summary>
        public float fieldOfView { get; } = 60f;
        public float farClipPlane { get; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Nothing is drawn: the target only gets a plain background colour.
        public void Render()
        {
            Array.Fill(targetTexture.pixels, new Color32(49, 77, 121, 255));
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * p.z, w = h * aspect;
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class GeometryUtility
    {
        static Plane Make(Vector3 n, Vector3 point) { n = n.normalized; return new Plane(n, -Vector3.Dot(n, point)); }

        // Unity's order: left, right, bottom, top, near (at 0.3), far; normals point inwards.
        public static Plane[] CalculateFrustumPlanes(Camera cam)
        {
            Transform t = cam.transform;
            Vector3 pos = t.position, f = t.rotation * new Vector3(0f, 0f, 1f), u = t.rotation * new Vector3(0f, 1f, 0f), r = t.rotation * new Vector3(1f, 0f, 0f);
            float tv = (float)Math.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f), th = tv * cam.aspect;
            return new[]
            {
                Make(r + f * th, pos), Make(f * th - r, pos), Make(u + f * tv, pos), Make(f * tv - u, pos),
                Make(f, pos + f * 0.3f), Make(f * -1f, pos + f * cam.farClipPlane)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                if (p.GetDistanceToPoint(c) + Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z < 0f) return false;
            }
            return true;
        }
    }
}
