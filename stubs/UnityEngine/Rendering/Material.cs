// Stands in for UnityEngine.Material and Shader: a material keeps its shader, keywords and property values by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name, even one no shader has, gives a new shader here, where Unity returns null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source) { shader = source.shader; name = source.name; CopyPropertiesFromMaterial(source); }

        public Shader shader { get; set; }

        /// <summary>
        /// Reads (0,0,0,0) until set, not the shader's default colour as a new Unity material would
        /// give.
        /// </summary>
        public Color color { get { return Get<Color>("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string name) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat.m_Props) m_Props[kv.Key] = kv.Value;
            m_Keywords.Clear();
            m_Keywords.UnionWith(mat.m_Keywords);
        }
    }
}
