// Stand-in for Unity's physics components (no Unity here): just enough for trigger contacts (world boxes overlap, see PlayerLoop).

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                GetWorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }

        // 局部盒子的 8 个角变到世界后取外包盒
        protected void BoxToWorld(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            min = c - new Vector3(r, r, r);
            max = c + new Vector3(r, r, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            BoxToWorld(center, size * 0.5f, out min, out max);
        }
    }

    /// <summary>
    /// Only isKinematic is kept here: this stub has no mass, velocity or forces, all of which
    /// Unity's Rigidbody has.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
