// Stand-in for UnityEngine.Terrain and TerrainData (Unity engine): keep the terrain's size, layers, alphamaps and trees; render nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Empty here, while Unity's TerrainLayer holds texture and tiling settings such as
    /// diffuseTexture and tileSize.
    /// </summary>
    public class TerrainLayer : Object
    {
    }

    public struct TreeInstance
    {
        /// <summary>Normalized 0..1 within the terrain, as in Unity.</summary>
        public Vector3 position;
        /// <summary>
        /// Unity's TreeInstance also has rotation, color and lightmapColor, which this stub leaves
        /// out.
        /// </summary>
        public float widthScale;
        public float heightScale;
        public int prototypeIndex;
    }

    public sealed class TreePrototype
    {
        public GameObject prefab { get; set; }
    }

    public sealed class TerrainData : Object
    {
        private float[,,] _alphamaps = new float[1, 1, 1] { { { 1f } } };
        private TreeInstance[] _treeInstances = new TreeInstance[0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        private TerrainLayer[] _terrainLayers = new TerrainLayer[0];

        /// <summary>Setting the layers gives the alphamap one channel per layer (the first layer fully painted when reshaped).</summary>
        public TerrainLayer[] terrainLayers
        {
            get => (TerrainLayer[])_terrainLayers.Clone();
            set
            {
                _terrainLayers = value == null ? new TerrainLayer[0] : (TerrainLayer[])value.Clone();
                int layers = System.Math.Max(1, _terrainLayers.Length);
                if (layers != alphamapLayers)
                {
                    var map = new float[alphamapHeight, alphamapWidth, layers];
                    for (int y = 0; y < alphamapHeight; y++)
                    {
                        for (int x = 0; x < alphamapWidth; x++)
                        {
                            map[y, x, 0] = 1f;
                        }
                    }
                    _alphamaps = map;
                }
            }
        }
        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];

        public TreeInstance[] treeInstances
        {
            get => (TreeInstance[])_treeInstances.Clone();
            set => _treeInstances = value == null ? new TreeInstance[0] : (TreeInstance[])value.Clone();
        }

        public int treeInstanceCount => _treeInstances.Length;

        public int alphamapWidth => _alphamaps.GetLength(1);
        public int alphamapHeight => _alphamaps.GetLength(0);
        public int alphamapLayers => _alphamaps.GetLength(2);

        /// <summary>Alphamap values [y, x, layer], clamped to the map.</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            int layers = alphamapLayers;
            var result = new float[height, width, layers];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int sy = Mathf.Clamp(y + j, 0, alphamapHeight - 1);
                    int sx = Mathf.Clamp(x + i, 0, alphamapWidth - 1);
                    for (int l = 0; l < layers; l++)
                    {
                        result[j, i, l] = _alphamaps[sy, sx, l];
                    }
                }
            }
            return result;
        }

    }

    public class Terrain : Behaviour
    {
        private static readonly List<Terrain> s_terrains = new List<Terrain>();

        public Terrain()
        {
            lock (s_terrains)
            {
                s_terrains.Add(this);
            }
        }

        public TerrainData terrainData { get; set; }

        /// <summary>The first enabled terrain on an active object.</summary>
        public static Terrain activeTerrain
        {
            get
            {
                foreach (var terrain in Live())
                {
                    if (terrain.isActiveAndEnabled)
                    {
                        return terrain;
                    }
                }
                return null;
            }
        }

        private static List<Terrain> Live()
        {
            lock (s_terrains)
            {
                s_terrains.RemoveAll(t => t is null || t._destroyed);
                return new List<Terrain>(s_terrains);
            }
        }
    }
}
