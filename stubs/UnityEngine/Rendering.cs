// Stand-in for Unity's rendering types (Unity engine): cameras, canvases, renderers, materials, textures, sprites,
// Graphics. They hold their values and draw nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera", as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }
    }

    public sealed class FlareLayer : Behaviour
    {
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] private int m_SortingOrder;

        public Material material
        {
            // Unity's getter gives this renderer its own copy of the shared material; here a
            // missing material becomes a new empty one and an assigned one is returned as it is,
            // not copied.
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private AnimationCurve m_WidthCurve = new AnimationCurve();

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        public AnimationCurve widthCurve
        {
            get { return m_WidthCurve; }
            set { m_WidthCurve = value; }
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Vector2> m_Keys = new List<Vector2>();

        /// <summary>Adds a key and returns its index among the keys sorted by time.</summary>
        public int AddKey(float time, float value)
        {
            // A key at a time that is already used is inserted beside it here, while Unity adds no
            // key and returns -1.
            var index = m_Keys.FindIndex(k => k.x > time);
            index = index < 0 ? m_Keys.Count : index;
            m_Keys.Insert(index, new Vector2(time, value));
            return index;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
