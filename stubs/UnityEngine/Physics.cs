// Stands in for the Unity engine: box colliders, ray casts, triggers and cameras.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    // A box in its object's space, moved and turned with it.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Local(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position) - center; }

        internal bool Contains(Vector3 world)
        {
            Vector3 p = Local(world);
            return Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2 && Mathf.Abs(p.z) <= size.z / 2;
        }

        // Where the ray enters the box; a ray that starts inside does not hit it.
        internal bool Cast(Ray ray, out float distance, out Vector2 uv)
        {
            Vector3 o = Local(ray.origin), d = Quaternion.Inverse(transform.rotation) * ray.direction;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int face = 0;
            distance = 0;
            uv = default(Vector2);
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; face = i; }
                if (t2 < exit) exit = t2;
            }
            if (enter > exit || enter < 0) return false;
            Vector3 p = o + d * enter;
            int u = face == 0 ? 2 : 0, v = face == 1 ? 2 : 1;
            // Where on the face it hit, 0..1 across.
            uv = new Vector2(p[u] / size[u] + 0.5f, p[v] / size[v] + 0.5f);
            distance = enter;
            return true;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        // The nearest active collider on the mask within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~0)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            // Only box colliders are tested here, so a ray passes through any other collider;
            // Unity's Physics.Raycast considers every collider type.
            foreach (BoxCollider c in Engine.components.OfType<BoxCollider>())
            {
                float distance;
                Vector2 uv;
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0
                    && c.Cast(ray, out distance, out uv) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    // textCoord gets the 0..1 place on the box face that was hit; Unity fills
                    // textureCoord only for mesh colliders and gives zero for a box.
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance, textureCoord = uv };
                    found = true;
                }
            }
            return found;
        }
    }

    // A plain perspective camera; each frame it calls OnRenderImage on its enabled behaviours.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float Tan { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Ray ViewportPointToRay(Vector3 p)
        {
            return new Ray(transform.position, transform.rotation * new Vector3((2 * p.x - 1) * Tan * Aspect, (2 * p.y - 1) * Tan, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2 * pixelWidth, (l.y / (l.z * Tan) + 1) / 2 * pixelHeight, l.z);
        }
    }
}
