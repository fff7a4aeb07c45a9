// Stand-in for UnityEngine.Mesh (Unity engine): keeps the geometry arrays it is given; draws nothing.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];

        public Bounds bounds { get; set; }
        public int vertexCount => _vertices.Length;
        /// <summary>No blend shapes are ever added here.</summary>
        public int blendShapeCount => 0;

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = Copy(value); }
        public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = Copy(value); }
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = Copy(value); }
        /// <summary>
        /// Unity rejects indices past the vertex count and recalculates bounds when triangles are
        /// assigned; this stub stores any array unchecked and leaves bounds alone.
        /// </summary>
        public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = Copy(value); }

        private static T[] Copy<T>(T[] source) => source == null ? new T[0] : (T[])source.Clone();

        public void Clear() => Clear(true);

        /// <summary>
        /// keepVertexLayout is ignored, unlike Unity, which can keep the vertex format.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            var b = new Bounds(_vertices[0], Vector3.zero);
            for (int i = 1; i < _vertices.Length; i++)
            {
                b.Encapsulate(_vertices[i]);
            }
            bounds = b;
        }

    }
}
