// Stand-in for UnityEngine.Renderer and its kinds (Unity engine): keep materials, meshes and settings; draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        private InstanceSet _instanceSet;

        /// <summary>
        /// The materials this renderer made or was given as its own. Instantiate copies engine fields shallowly,
        /// so a clone that finds another renderer's set starts an empty one.
        /// </summary>
        private sealed class InstanceSet
        {
            public Renderer Owner;
            public readonly HashSet<Material> Materials = new HashSet<Material>();
        }

        private HashSet<Material> _instances
        {
            get
            {
                if (_instanceSet == null || !ReferenceEquals(_instanceSet.Owner, this))
                {
                    _instanceSet = new InstanceSet { Owner = this };
                }
                return _instanceSet.Materials;
            }
        }

        public bool enabled { get; set; } = true;

        /// <summary>Visible while enabled on an active object (there are no cameras rendering here).</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public virtual Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    return ToWorld(filter.sharedMesh.bounds);
                }
                return new Bounds(transform.position, Vector3.zero);
            }
        }

        /// <summary>
        /// This is a plain stored value, empty unless set and not tied to the mesh, whereas Unity
        /// derives it from the renderer's mesh bounds.
        /// </summary>
        public virtual Bounds localBounds { get; set; }

        /// <summary>
        /// This only scales the size by lossyScale and ignores rotation, unlike Unity, whose world
        /// bounds enclose the rotated local box.
        /// </summary>
        protected Bounds ToWorld(Bounds local)
        {
            Vector3 size = Vector3.Scale(local.size, transform.lossyScale);
            return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
        }

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set
            {
                if (_sharedMaterials.Length == 0)
                {
                    _sharedMaterials = new Material[1];
                }
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>The first material, copied for this renderer on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0)
                {
                    return null;
                }
                _sharedMaterials[0] = Instance(_sharedMaterials[0]);
                return _sharedMaterials[0];
            }
            set
            {
                sharedMaterial = value;
                if (value != null)
                {
                    _instances.Add(value);
                }
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _sharedMaterials.Length; i++)
                {
                    _sharedMaterials[i] = Instance(_sharedMaterials[i]);
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (var m in _sharedMaterials)
                {
                    if (m != null)
                    {
                        _instances.Add(m);
                    }
                }
            }
        }

        private Material Instance(Material shared)
        {
            if (shared == null || _instances.Contains(shared))
            {
                return shared;
            }
            var copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            _instances.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private List<float> _blendShapeWeights = new List<float>();
        private Transform[] _bones = new Transform[0];
        private Bounds? _localBounds;

        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }

        public Transform[] bones
        {
            get => (Transform[])_bones.Clone();
            set => _bones = value == null ? new Transform[0] : (Transform[])value.Clone();
        }

        public override Bounds localBounds
        {
            get => _localBounds ?? (sharedMesh != null ? sharedMesh.bounds : default);
            set => _localBounds = value;
        }

        public override Bounds bounds
        {
            get
            {
                Transform origin = rootBone != null ? rootBone : transform;
                Bounds local = localBounds;
                Vector3 size = Vector3.Scale(local.size, origin.lossyScale);
                return new Bounds(origin.TransformPoint(local.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }

        public void ResetBounds() => _localBounds = null;

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0)
            {
                return;
            }
            while (_blendShapeWeights.Count <= index)
            {
                _blendShapeWeights.Add(0f);
            }
            _blendShapeWeights[index] = value;
        }

        /// <summary>Copies the shared mesh's geometry (no skinning is computed).</summary>
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);

        /// <summary>
        /// useScale is ignored and blend shape weights are not applied, whereas Unity's BakeMesh
        /// bakes in blend shapes and, when useScale is true, the transform's scale.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (mesh == null)
            {
                return;
            }
            mesh.Clear();
            if (sharedMesh == null)
            {
                return;
            }
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.colors = sharedMesh.colors;
            mesh.triangles = sharedMesh.triangles;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// This returns and sets the shared mesh itself, while Unity's getter copies the shared
        /// mesh for this filter on first access, so edits made here reach every user of the mesh.
        /// </summary>
        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var resized = new Vector3[System.Math.Max(0, value)];
                System.Array.Copy(_positions, resized, System.Math.Min(_positions.Length, resized.Length));
                _positions = resized;
            }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public void SetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, _positions.Length);
            System.Array.Copy(positions, _positions, count);
        }

    }
}
