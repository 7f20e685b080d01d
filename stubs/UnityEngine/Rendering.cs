// Stand-in for the Unity engine: renderers, materials, textures and sprites keep values only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Asset
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Asset
    {
    }

    public class Material : Asset
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string property, Color value) => _values[property] = value;

        public Color GetColor(string property) => _values.TryGetValue(property, out object v) ? (Color)v : Color.white;

        public void SetFloat(string property, float value) => _values[property] = value;

        public float GetFloat(string property) => _values.TryGetValue(property, out object v) ? (float)v : 0f;

        public void SetTexture(string property, Texture value) => _values[property] = value;

        public Texture GetTexture(string property) => _values.TryGetValue(property, out object v) ? (Texture)v : null;
    }

    /// <summary>
    /// No mesh asset exists, so a renderer has two blank material slots, the most that the
    /// scripts index.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _materials = { new Material { name = "Default-Material" }, new Material { name = "Default-Material" } };

        public Material material
        {
            get => _materials[0];
            set => _materials[0] = value;
        }

        public Material[] materials
        {
            // Returns the live array, so writing an element changes the renderer at once. Unity
            // returns a copy, which must be assigned back.
            get => _materials;
            set => _materials = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _weights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => _weights[index] = value;

        public float GetBlendShapeWeight(int index) => _weights.TryGetValue(index, out float v) ? v : 0f;

        public IEnumerable<KeyValuePair<int, float>> BlendShapeWeights => _weights;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing here, unlike Unity, where they start and stop emission.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
