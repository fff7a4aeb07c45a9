// Stand-in for UnityEngine.Material and Shader (Unity engine): a material is a dictionary of named properties; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (s_propertyIds)
            {
                if (!s_propertyIds.TryGetValue(name ?? "", out int id))
                {
                    // Unity picks its own ID for each name; here IDs count up from 1 in the order
                    // names are first seen, so the first name asked for gets 1 and the next new
                    // one gets 2.
                    id = s_propertyIds.Count + 1;
                    s_propertyIds[name ?? ""] = id;
                }
                return id;
            }
        }

        internal static string NameOfId(int id)
        {
            lock (s_propertyIds)
            {
                foreach (var pair in s_propertyIds)
                {
                    if (pair.Value == id)
                    {
                        return pair.Key;
                    }
                }
            }
            return "#" + id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();
        private int _renderQueue = -1;

        /// <summary>For blank placeholders made by reflection; Unity itself has no parameterless constructor.</summary>
        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source is null)
            {
                return;
            }
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        private static string Key(int nameID) => Shader.NameOfId(nameID);

        private T Get<T>(string name, T fallback) => _properties.TryGetValue(name ?? "", out var v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => _properties[name ?? ""] = value;
        public Color GetColor(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is Color c ? c : v is Vector4 x ? (Color)x : Color.white) : Color.white;

        public void SetVector(string name, Vector4 value) => _properties[name ?? ""] = value;

        public void SetFloat(string name, float value) => _properties[name ?? ""] = value;

        public void SetInt(string name, int value) => _properties[name ?? ""] = value;
        public int GetInt(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is int i ? i : v is float f ? (int)f : 0) : 0;

        public void SetTexture(string name, Texture value) => _properties[name ?? ""] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(Key(nameID), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat is null)
            {
                return;
            }
            foreach (var pair in mat._properties)
            {
                _properties[pair.Key] = pair.Value;
            }
            _keywords.Clear();
            foreach (var keyword in mat._keywords)
            {
                _keywords.Add(keyword);
            }
            _renderQueue = mat._renderQueue;
        }

    }
}
