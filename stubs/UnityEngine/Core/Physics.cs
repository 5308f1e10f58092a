// Stand-in for Unity's UnityEngine.Physics, RaycastHit, Collider, BoxCollider, MeshCollider, Collision, Rigidbody and LayerMask (engine not available here): rays against colliders' world bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// For a rotated box these bounds are the axis-aligned box around its eight transformed
        /// corners. Rays can therefore hit the empty space around the box, where Unity tests the
        /// oriented box itself.
        /// </summary>
        public override Bounds bounds { get { return WorldBox(transform, center, size); } }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds
        {
            get
            {
                Vector3[] v = sharedMesh != null ? sharedMesh.vertices : null;
                if (v == null || v.Length == 0) return base.bounds;
                var b = new Bounds(transform.TransformPoint(v[0]), Vector3.zero);
                foreach (var p in v) b.Encapsulate(transform.TransformPoint(p));
                return b;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (var c in EngineLoop.s_Components.OfType<Collider>().ToArray())
                if (c.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live(layerMask))
            {
                Bounds b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
            }
            // Hits here come back sorted nearest first, while Unity's RaycastAll guarantees no
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Live(layerMask).Select(c => new { c, d = c.bounds.SqrDistance(position) }).Where(x => x.d <= radius * radius)
                .OrderBy(x => x.d).Select(x => x.c).ToArray();
        }
    }
}
