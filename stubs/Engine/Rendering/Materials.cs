// Engine stand-in: shaders and materials (plain holders of named properties).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();

        Shader() { }

        // No shader source is compiled here, so every named shader is found; an empty name finds none.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || !IsAlive(s))
            {
                s = new Shader();
                s.name = name;
                s_Shaders[name] = s;
            }
            return s;
        }

        /// <summary>
        /// Fixed at 2000 for every shader in this stub; in Unity it comes from the shader's Queue
        /// tag.
        /// </summary>
        public int renderQueue { get { return 2000; } }

        public static int PropertyToID(string name)
        {
            int id;
            if (name == null) name = "";
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Names.Count + 1;
                s_Ids[name] = id;
                s_Names.Add(name);
            }
            return id;
        }
        internal static string NameOfID(int id) { return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : "#" + id; }

        /// <summary>
        /// Does nothing in this stub; Unity turns the global shader keyword on.
        /// </summary>
        public static void EnableKeyword(string keyword) { }
    }

    public class Material : Object
    {
        Shader m_Shader;
        Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        int m_RenderQueue = -1;
        internal Renderer m_Owner;

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            m_Shader = source.m_Shader;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            m_RenderQueue = source.m_RenderQueue;
            name = source.name;
        }

        // An instance made for one renderer (Renderer.material): the same values, its own storage.
        internal Material Copy(string newName)
        {
            Material m = new Material(this);
            m.name = newName;
            return m;
        }

        // -1 means "the shader's queue", as in the engine.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string name, T fallback) { object v; return m_Properties.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

        public void SetFloat(string name, float value) { m_Properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOfID(nameID), value); }

        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }

        public void SetVector(string name, Vector4 value) { m_Properties[name] = value; }

        public void SetTexture(string name, Texture value) { m_Properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }
}
