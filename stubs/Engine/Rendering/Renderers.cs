// Engine stand-in: renderers, meshes and projectors (plain holders; bounds and visibility worked out from the transforms and cameras).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    // The project imports this namespace and uses none of it.
    public enum ShadowCastingMode { }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        // A renderer made from code draws with the engine's default material until one is given.
        void EnsureMaterial()
        {
            if (m_Shared.Length > 0) return;
            m_Shared = new[] { new Material(Shader.Find(DefaultShader)) { name = "Default-Material" } };
        }
        internal virtual string DefaultShader { get { return "Standard"; } }

        public Material sharedMaterial
        {
            get { EnsureMaterial(); return m_Shared[0]; }
            set
            {
                EnsureMaterial();
                m_Shared[0] = value;
            }
        }

        // The first read makes a copy that belongs to this renderer alone; later reads return that copy.
        public Material material
        {
            get { return MaterialAt(0); }
            set { sharedMaterial = value; }
        }
        Material MaterialAt(int i)
        {
            EnsureMaterial();
            if (m_Shared[i] == null) return null;
            if (!ReferenceEquals(m_Shared[i].m_Owner, this))
            {
                m_Shared[i] = m_Shared[i].Copy(m_Shared[i].name + " (Instance)");
                m_Shared[i].m_Owner = this;
            }
            return m_Shared[i];
        }

        // Local bounds of what is drawn, or null when there is nothing to draw.
        internal virtual Bounds? LocalBounds { get { return null; } }

        // In world space: the local bounds carried through the transform (an empty box at the position when nothing is drawn).
        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalBounds;
                if (local == null) return new Bounds(transform.position, Vector3.zero);
                return ToWorld(local.Value, transform.localToWorldMatrix);
            }
        }

        internal static Bounds ToWorld(Bounds b, Matrix4x4 m)
        {
            Vector3 min = b.min, max = b.max;
            Bounds result = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                result.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return result;
        }

        // Seen by some enabled camera: drawn, enabled, on an active object, on a layer the camera
        // draws and inside its view.
        public bool isVisible
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy || LocalBounds == null) return false;
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                    if (cam.Sees(b, gameObject.layer)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : (Bounds?)null;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds? LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : (Bounds?)null; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override string DefaultShader { get { return "Sprites/Default"; } }
        internal override Bounds? LocalBounds
        {
            get
            {
                if (sprite == null) return null;
                Bounds b = sprite.bounds;
                if (flipX) b.center = new Vector3(-b.center.x, b.center.y, b.center.z);
                if (flipY) b.center = new Vector3(b.center.x, -b.center.y, b.center.z);
                return b;
            }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Joins the meshes, each carried through its matrix, into this one.
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                foreach (Vector3 v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
            }
            m_Vertices = verts.ToArray();
            RecalculateBounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        // No mesh yet: an empty one is made for this filter.
        public Mesh mesh
        {
            get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
    }
}
