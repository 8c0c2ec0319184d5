// Stands in for UnityEngine's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer), and Mesh: they hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } }

        public Material material
        {
            // Returns the stored material itself; Unity hands back a per-renderer copy on first
            // access, so edits here also reach other holders of it.
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public void SetBlendShapeWeight(int index, float value) { m_Weights[index] = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public void SetPositions(Vector3[] positions) { }
    }

    public class Mesh : Object
    {
        // The mesh holds no blend shapes.
        public int GetBlendShapeIndex(string blendShapeName) { return -1; }
    }
}
