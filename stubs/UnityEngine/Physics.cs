// Stand-in for Unity's physics (Unity engine): Physics, colliders, CharacterController, Rigidbody, RaycastHit,
// LayerMask. The world has no colliders: casts hit nothing, forces do nothing. A character controller stands on flat
// ground at the height where it was placed (scenes are not written, so they have no ground) and nothing else stops it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return false;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return new Collider[0];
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
        private float? ground;

        public bool isGrounded { get; private set; }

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
