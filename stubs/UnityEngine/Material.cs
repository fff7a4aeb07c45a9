// Stand-in for UnityEngine.Material and Shader (Unity engine): a material is a dictionary of named properties; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();
        private static readonly HashSet<string> s_globalKeywords = new HashSet<string>();
        private static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();

        public int renderQueue { get; set; } = 2000;

        /// <summary>Finds the shader by name; shaders are made on first request since no shader assets exist here.</summary>
        public static Shader Find(string name)
        {
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name ?? "", out var shader))
                {
                    shader = new Shader();
                    shader.name = name ?? "";
                    s_shaders[name ?? ""] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (s_propertyIds)
            {
                if (!s_propertyIds.TryGetValue(name ?? "", out int id))
                {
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

        public static void EnableKeyword(string keyword) => s_globalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_globalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_globalKeywords.Contains(keyword);
        public static void SetGlobalFloat(string name, float value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int nameID, float value) => s_globals[nameID] = value;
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

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        public int renderQueue
        {
            get => _renderQueue >= 0 ? _renderQueue : (shader != null ? shader.renderQueue : 2000);
            set => _renderQueue = value;
        }

        public string[] shaderKeywords
        {
            get
            {
                var result = new string[_keywords.Count];
                _keywords.CopyTo(result);
                return result;
            }
            set
            {
                _keywords.Clear();
                foreach (var keyword in value ?? new string[0])
                {
                    _keywords.Add(keyword);
                }
            }
        }

        private static string Key(int nameID) => Shader.NameOfId(nameID);

        private T Get<T>(string name, T fallback) => _properties.TryGetValue(name ?? "", out var v) && v is T t ? t : fallback;

        /// <summary>True once the property has been set on this material (there is no shader source to ask).</summary>
        public bool HasProperty(string name) => _properties.ContainsKey(name ?? "");
        public bool HasProperty(int nameID) => HasProperty(Key(nameID));

        public void SetColor(string name, Color value) => _properties[name ?? ""] = value;
        public void SetColor(int nameID, Color value) => SetColor(Key(nameID), value);
        public Color GetColor(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is Color c ? c : v is Vector4 x ? (Color)x : Color.white) : Color.white;
        public Color GetColor(int nameID) => GetColor(Key(nameID));

        public void SetVector(string name, Vector4 value) => _properties[name ?? ""] = value;
        public void SetVector(int nameID, Vector4 value) => SetVector(Key(nameID), value);
        public Vector4 GetVector(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is Vector4 x ? x : v is Color c ? (Vector4)c : Vector4.zero) : Vector4.zero;
        public Vector4 GetVector(int nameID) => GetVector(Key(nameID));

        public void SetFloat(string name, float value) => _properties[name ?? ""] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Key(nameID), value);
        public float GetFloat(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is float f ? f : v is int i ? i : 0f) : 0f;
        public float GetFloat(int nameID) => GetFloat(Key(nameID));

        public void SetInt(string name, int value) => _properties[name ?? ""] = value;
        public void SetInt(int nameID, int value) => SetInt(Key(nameID), value);
        public int GetInt(string name) => _properties.TryGetValue(name ?? "", out var v) ? (v is int i ? i : v is float f ? (int)f : 0) : 0;
        public int GetInt(int nameID) => GetInt(Key(nameID));
        public void SetInteger(string name, int value) => SetInt(name, value);
        public int GetInteger(string name) => GetInt(name);

        public void SetTexture(string name, Texture value) => _properties[name ?? ""] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(Key(nameID), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(Key(nameID));

        public void SetTextureOffset(string name, Vector2 value) => _properties[(name ?? "") + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get((name ?? "") + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => _properties[(name ?? "") + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get((name ?? "") + "_ST.scale", Vector2.one);

        public void SetVectorArray(string name, Vector4[] values) => _properties[name ?? ""] = (Vector4[])values.Clone();

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);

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

        public void Lerp(Material start, Material end, float t)
        {
            CopyPropertiesFromMaterial(t < 0.5f ? start : end);
        }

    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public bool isEmpty => _properties.Count == 0;

        public void Clear() => _properties.Clear();
        public void SetColor(string name, Color value) => _properties[name] = value;
        public void SetColor(int nameID, Color value) => _properties[Shader.NameOfId(nameID)] = value;
        public Color GetColor(string name) => _properties.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
        public void SetFloat(string name, float value) => _properties[name] = value;
        public void SetFloat(int nameID, float value) => _properties[Shader.NameOfId(nameID)] = value;
        public float GetFloat(string name) => _properties.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => _properties[name] = value;
        public void SetVector(string name, Vector4 value) => _properties[name] = value;
        public Vector4 GetVector(string name) => _properties.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero;
        public void SetTexture(string name, Texture value) => _properties[name] = value;
        public Texture GetTexture(string name) => _properties.TryGetValue(name, out var v) ? v as Texture : null;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _properties.Clear();
            foreach (var pair in other._properties)
            {
                _properties[pair.Key] = pair.Value;
            }
        }
    }
}
