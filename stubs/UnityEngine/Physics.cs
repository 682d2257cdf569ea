// Stand-in for Unity's physics (Unity engine): Physics, colliders, CharacterController, Rigidbody, RaycastHit,
// LayerMask. The world is the active colliders of the loaded scenes, each an upright box around its position (a
// character controller's of its radius and height, another collider's of its transform's scale): line casts and
// sphere overlaps find those on the layers of the mask. A character controller stands on flat ground at the height
// where it was placed (scenes are not written, so they have no ground) and nothing else stops it; forces do nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Unity's default raycast layers: all but Ignore Raycast.</summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hitInfo;
            return Linecast(start, end, out hitInfo, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        /// <summary>Hits the first collider that the segment enters, at the point where it enters.</summary>
        private static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            var first = Colliders(layerMask).Select(c => c.Enter(start, end)).DefaultIfEmpty(float.MaxValue).Min();
            if (first > 1f)
            {
                return false;
            }

            hitInfo.point = start + (end - start) * first;
            return true;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public class Collider : Component
    {
        /// <summary>Half the size of the box: the transform's scale.</summary>
        internal virtual Vector3 Extents
        {
            get { return transform.lossyScale / 2f; }
        }

        internal Vector3 ClosestPoint(Vector3 point)
        {
            var min = transform.position - Extents;
            var max = transform.position + Extents;
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y),
                Mathf.Clamp(point.z, min.z, max.z));
        }

        /// <summary>
        /// The fraction of the segment from start to end where it enters the box, or float.MaxValue when it
        /// doesn't; as in Unity, a segment that starts inside doesn't hit it.
        /// </summary>
        internal float Enter(Vector3 start, Vector3 end)
        {
            var from = Axes(start - transform.position);
            var along = Axes(end - start);
            var extents = Axes(Extents);
            float enter = 0f, exit = 1f;
            for (var axis = 0; axis < 3; axis++)
            {
                if (along[axis] == 0f)
                {
                    if (Mathf.Abs(from[axis]) > extents[axis])
                    {
                        return float.MaxValue;
                    }

                    continue;
                }

                var near = (-extents[axis] - from[axis]) / along[axis];
                var far = (extents[axis] - from[axis]) / along[axis];
                enter = Mathf.Max(enter, Mathf.Min(near, far));
                exit = Mathf.Min(exit, Mathf.Max(near, far));
            }

            return enter > 0f && enter <= exit ? enter : float.MaxValue;
        }

        private static float[] Axes(Vector3 vector)
        {
            return new[] {vector.x, vector.y, vector.z};
        }
    }

    public class Collision
    {
    }

    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public sealed class CharacterController : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        private float? ground;

        public bool isGrounded { get; private set; }

        internal override Vector3 Extents
        {
            get { return new Vector3(m_Radius, m_Height / 2f, m_Radius); }
        }

        /// <summary>Moves by `motion`, down to the ground: the height that it first moved from.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var position = transform.position;
            ground = ground ?? position.y;
            position += motion;
            isGrounded = position.y <= ground.Value;
            position.y = Mathf.Max(position.y, ground.Value);
            transform.position = position;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public sealed class Rigidbody : Component
    {
        public void AddForce(Vector3 force)
        {
        }
    }

    /// <summary>A layer bit mask; layer names are Unity's built-in ones, others get the next free user layer (8 on).</summary>
    [System.Serializable]
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            lock (names)
            {
                var layer = names.IndexOf(layerName);
                if (layer < 0 && !string.IsNullOrEmpty(layerName) && names.Count < 32)
                {
                    names.Add(layerName);
                    layer = names.Count - 1;
                }

                return layer;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (names)
            {
                return layer >= 0 && layer < names.Count ? names[layer] : "";
            }
        }
    }
}
