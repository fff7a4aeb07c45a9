using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainChecker
{
    private string _debugHeader = String.Empty;
    private string _debugBody = String.Empty;

    /// <summary>
    /// Samples the terrain splat map at one alphamap cell under the world position and returns one
    /// weight per terrain layer, indexed like terrainData.terrainLayers.
    /// </summary>
    private float[] GetTextureMix(Vector3 position, Terrain terrain)
    {
        var terrainPosition = terrain.transform.position;
        // Get the terrainData
        var terrainData = terrain.terrainData;

        // Converts world X into alphamap columns: on a 100-unit-wide terrain with a 512 alphamap,
        // a point 25 units in gives round(0.25 * 512) = 128.
        var mapX = Mathf.Clamp(Mathf.RoundToInt(((position.x - terrainPosition.x) / terrainData.size.x) * terrainData.alphamapWidth), 0, terrainData.alphamapWidth - 1);
        var mapZ = Mathf.Clamp(Mathf.RoundToInt(((position.z - terrainPosition.z) / terrainData.size.z) * terrainData.alphamapHeight), 0, terrainData.alphamapHeight - 1);

        float[,,] splatMapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);

        // The third dimension of the alphamap array is the layer count, so its upper bound plus
        // one sizes the mix.
        float[] cellMix = new float[splatMapData.GetUpperBound(2) + 1];

        for(int n = 0; n < cellMix.Length; n++)
        {
            cellMix[n] = splatMapData[0, 0, n];
        }
        return cellMix;
    }

    /// <summary>
    /// Returns the name of the terrain layer with the highest weight at the position; when
    /// debugging, rebuilds the header and body that the name lookup later logs.
    /// </summary>
    private string GetTerrainName(Vector3 position, Terrain terrain, bool debugging = false)
    {
        if (debugging)
        {
            _debugHeader = "Terrain Checker || Ground type: UNITY TERRAIN";
            _debugBody = string.Empty;
        }

        float[] textureMix = GetTextureMix(position, terrain);

        // Only a weight strictly above the current best wins, so ties keep the lower index and an
        // all-zero mix falls back to layer 0.
        float strongest = 0;
        int maxIndex = 0;
        for (var i = 0; i < textureMix.Length; i++)
        {
            if (debugging)
            {
                _debugBody += $"\nTexture Name: \"{terrain.terrainData.terrainLayers[i].name}\", Value: {textureMix[i]}";
            }

            if (textureMix[i] > strongest)
            {
                maxIndex = i;
                strongest = textureMix[i];
            }
        }

        return terrain.terrainData.terrainLayers[maxIndex].name;
    }

    /// <summary>
    /// Reads the layer mask at the hit UV and maps each base color layer to one mask channel, then
    /// returns the first layer whose texture name matches a TerrainType.
    /// </summary>
    private TerrainType GetTerrainType(Material material, Vector4 textureHit, bool debugging = false)
    {
        var currentMaskTexture = material.GetTexture("_LayerMaskMap") as Texture2D;

        if (currentMaskTexture == null)
        {
            return TerrainType.Default;
        }

        // GetPixelBilinear needs CPU-readable pixels, so an unreadable mask falls back to Default
        // before any sampling.
        if (!currentMaskTexture.isReadable)
        {
            Debug.LogError($"Texture \"{currentMaskTexture.name}\" ({currentMaskTexture}) is NOT READABLE so it can't be accessed by the Terrain Checker! " +
                           "Make texture readable in the Texture Import Settings.");
            return TerrainType.Default;
        }

        var color = currentMaskTexture.GetPixelBilinear(textureHit.x, textureHit.y);

        var layersCount = material.GetInt("_LayerCount");

        var colorMapNameValue = new List<(string, float)>();

        for (var i = 0; i < layersCount; i++)
        {
            colorMapNameValue.Add(GetBaseColorMapNameAndColorValue(material, color, i));
        }

        // Sorting is descending by mask value, so the strongest matching layer is checked and
        // returned first.
        IOrderedEnumerable<(string, float)> listSorted = colorMapNameValue.OrderByDescending(a => a.Item2);

        if (debugging)
        {
            _debugHeader = "Terrain Checker || Ground type: LAYERED MATERIAL";
            _debugBody = string.Empty;

            foreach (var item in listSorted)
            {
                _debugBody += $"\nTexture Name: \"{item.Item1}\", Value: {item.Item2}";
            }
        }

        // The loop stops at the first layer name that contains a TerrainType name; the remaining
        // layers are not checked.
        foreach (var item in listSorted)
        {
            var currentTerrainName = item.Item1;
            TerrainType tt;

            bool terrainNameMatch = IsTerrainTypeAvailableForName(currentTerrainName, out tt);
            if (terrainNameMatch)
            {
                if (debugging)
                {
                    _debugHeader += $", TerrainType: \"{tt}\"";
                    Debug.Log(_debugHeader + _debugBody);
                }

                return tt;
            }
        }

        if (debugging)
        {
            _debugHeader += $", TerrainType COULD NOT BE MATCHED - returning \"{TerrainType.Default}\"";
            Debug.Log(_debugHeader + _debugBody);
        }

        return TerrainType.Default;
    }

    /// <summary>
    /// Pairs the texture name of a base color map with its mask channel: map 0 to red, 1 to green,
    /// 2 to blue, 3 to alpha. Any higher index throws.
    /// </summary>
    private (string, float) GetBaseColorMapNameAndColorValue(Material material, Color color, int colorMapNumber)
    {
        string layerName;
        float colorVal;

        // A missing material or map yields a zero weight under a placeholder name, which sorts
        // last but only wins if that placeholder name matches a TerrainType.
        if (material == null || material.GetTexture($"_BaseColorMap{colorMapNumber}") == null)
        {
            return ("Material is NULL", 0);
        }
        else
        {
            layerName = material.GetTexture($"_BaseColorMap{colorMapNumber}").name;

            colorVal = colorMapNumber switch
            {
                0 => color.r,
                1 => color.g,
                2 => color.b,
                3 => color.a,
                _ => throw new NotImplementedException()
            };
        }

        return (layerName, colorVal);
    }

    /// <summary>
    /// Get the terrain beneath the bottom of the transform.
    /// </summary>
    /// <param name="transform">Transform the raycast will start from.</param>
    /// <param name="debugging">Enables some debugging prints into console (this CAN lag the game) that can give hint on why a terrain type is incorrect.
    /// All Debugging Log messages start with the name of this method.</param>
    /// <returns>TerrainType of the object at the bottom of given transform.</returns>
    public TerrainType GetTerrainType(Transform transform, bool debugging = false)
    {
        var layerMask = LayerMask.GetMask(new string[] { "Ground" });
        return GetTerrainType(transform, layerMask, debugging);
    }

    /// <summary>
    /// Get the terrain beneath the bottom of the transform.
    /// </summary>
    /// <param name="transform">Transform the raycast will start from.</param>
    /// <param name="layerMask">LayerMask choosing from which layer the object can be detected, if the object is not present on the layer specified, default terrain type will be produced.
    /// If the raycast does not hit any object, default terrain type is produced as well.</param>
    /// <param name="debugging">Enables some debugging prints into console (this CAN lag the game) that can give hint on why a terrain type is incorrect.
    /// All Debugging Log messages start with the name of this method.</param>
    /// <returns>The terrain type of the object at the bottom of given transform.</returns>
    public TerrainType GetTerrainType(Transform transform, LayerMask layerMask, bool debugging = false)
    {
        var origin = transform.position;
        // Starts the ray one unit above the transform, so a ground surface level with or slightly
        // above its pivot is still hit.
        origin.y++;

        if (Physics.Raycast(new Ray(origin, Vector3.down), out var hit, float.PositiveInfinity, layerMask))
        {
            switch (GetTerrainMaterialType(hit.transform))
            {
                case TerrainMaterialType.Unknown:
                    if (debugging)
                    {
                        _debugHeader = "Terrain Checker || Couldn't find MeshRenderer or Material of object: \"" + hit.transform.name + "\".";
                        Debug.Log(_debugHeader);
                    }

                    return TerrainType.Default;

                case TerrainMaterialType.UnityTerrain:
                    
                    var terrain = hit.transform.GetComponent<Terrain>();
                    // The layer name is matched against TerrainType by the string overload, which
                    // also logs the debug text that GetTerrainName collected.
                    return GetTerrainType(GetTerrainName(hit.point, terrain, debugging), debugging); 

                case TerrainMaterialType.LayeredMaterial:

                    var layeredMaterial = hit.transform.GetComponent<MeshRenderer>().material;

                    // textureCoord is only filled in for mesh colliders, so other colliders give
                    // unusable UVs for the mask lookup.
                    if (!(hit.collider is MeshCollider))
                    {
                        Debug.LogWarning($"Terrain Checker || Layered ground material detected, but the ground object \"" + hit.transform.name +
                                         "\" is NOT USING Mesh Collider, which is required for the Footsteps System to function properly with layered materials.");
                    }

                    return GetTerrainType(layeredMaterial, hit.textureCoord, debugging);

                case TerrainMaterialType.NormalMaterial:

                    var material = hit.transform.GetComponent<MeshRenderer>().material;

                    if (debugging)
                    {
                        _debugHeader = "Terrain Checker || Ground type: NORMAL MATERIAL, Material name: \"" + material.name + "\"";
                    }

                    // For a plain material the material name itself is matched against
                    // TerrainType.
                    return GetTerrainType(material.name, debugging);

                default:
                    if (debugging)
                    {
                        _debugHeader = $"Terrain Checker || Default case for some reason... Returning \"{TerrainType.Default}\"";
                        Debug.Log(_debugHeader);
                    }

                    return TerrainType.Default;
            }
        }
        else
        {
            if (debugging)
            {
                _debugHeader = "Terrain Checker || Couldn't get Raycast Hit for collision of object: \"" + transform.name + "\".";
                Debug.Log(_debugHeader);
            }
            return TerrainType.Default;
        }
    }

    /// <summary>
    /// Classifies the hit object. A Terrain component wins over any renderer, and a shader name
    /// containing "layered" in any letter case marks a layered material.
    /// </summary>
    public TerrainMaterialType GetTerrainMaterialType(Transform transform)
    {
        if (transform.TryGetComponent(out Terrain terrain))
        {
            return TerrainMaterialType.UnityTerrain;
        }
        if (!transform.TryGetComponent(out MeshRenderer meshRend))
        {
            return TerrainMaterialType.Unknown;
        }

        if (meshRend.material == null)
        {
            return TerrainMaterialType.Unknown;
        }

        if (!meshRend.material.shader.name.ToLower().Contains("layered"))
        {
            return TerrainMaterialType.NormalMaterial;
        }
        else
        {
            return TerrainMaterialType.LayeredMaterial;
        }
    }

    /// <summary>
    /// Checks name of a terrain against <see cref="TerrainType"/> enumerator and prints debug logs if <paramref name="debugging"/> == true,
    /// this may produce some lag! All Debugging Log messages start with the name of this method.
    /// </summary>
    /// <param name="name">Terrain name type to match with the Unity Terrain Type enumerator.</param>
    /// <returns>TerrainType of the terrain name if will be found or default if not.</returns>
    public TerrainType GetTerrainType(string name, bool debugging = false)
    {
        // The out value is already Default when no match is found, so both branches return
        // terrainType unchanged.
        if(IsTerrainTypeAvailableForName(name, out var terrainType))
        {
            if(debugging)
            {
                _debugHeader += $", TerrainType: \"{terrainType}\"";
                Debug.Log(_debugHeader + _debugBody);
            }
        }
        else
        {
            if(debugging)
            {
                _debugHeader += $", TerrainType COULD NOT BE MATCHED - returning \"{TerrainType.Default}\"";
                Debug.Log(_debugHeader + _debugBody);
            }
        }

        return terrainType;
    }

    /// <summary>
    /// Returns whether or not a terrain type of the Terrain Type enum can be matched with given string name 
    /// and outs a TerrainType named "terrainType".
    /// </summary>
    public bool IsTerrainTypeAvailableForName(string name, out TerrainType terrainType)
    {
        // Matching is a case-insensitive substring test in enum declaration order, so the first
        // enum name found inside the given name wins. A null name throws.
        var terrainTypes = Enum.GetNames(typeof(TerrainType));

        foreach (var item in terrainTypes)
        {
            if (name.ToLower().Contains(item.ToLower()))
            {
                if (Enum.TryParse(item, out TerrainType terrain))
                {
                    terrainType = terrain;
                    return true;
                }
            }
        }
        terrainType = TerrainType.Default;
        return false;
    }

    /// <summary>
    /// Returns a single-entry dictionary of the object and its layer or material names, or null
    /// when it has neither a Terrain nor a MeshRenderer.
    /// </summary>
    private Dictionary<GameObject, List<string>> GetTerrainNames(GameObject gameObject)
    {
        if (gameObject.GetComponent<Terrain>() == null && gameObject.GetComponent<MeshRenderer>() == null)
        {
            return null;
        }

        var dictionary = new Dictionary<GameObject, List<string>>();
        var meshMapNames = new List<string>();

        if (gameObject.GetComponent<Terrain>() == null)
        {
            var currentMat = gameObject.GetComponent<MeshRenderer>();
            if (currentMat == null)
            {
                return null;
            }

            var mat = currentMat.sharedMaterial;

            // This check is case-sensitive, unlike GetTerrainMaterialType, so a shader named with
            // lowercase "layered" is listed by material name here.
            if (mat.shader.name.Contains("Layered"))
            {
                meshMapNames = new List<string>
                {
                    GetBaseColorMapName(mat, 0),
                    GetBaseColorMapName(mat, 1),
                    GetBaseColorMapName(mat, 2),
                    GetBaseColorMapName(mat, 3)
                };

                // Steps the index back after each removal so the element that shifts into that
                // slot is still checked.
                for (int i = 0; i < meshMapNames.Count; i++)
                {
                    if (meshMapNames[i] == string.Empty)
                    {
                        meshMapNames.RemoveAt(i);
                        i--;
                    }
                }

                dictionary.Add(gameObject, meshMapNames);
                return dictionary; 
            }

            meshMapNames = new List<string>
            {
                mat.name
            };

            dictionary.Add(gameObject, meshMapNames);

            return dictionary;
        }
        foreach (var item in gameObject.GetComponent<Terrain>().terrainData.terrainLayers)
        {
            meshMapNames.Add(item.name);
        }

        dictionary.Add(gameObject, meshMapNames);
        return dictionary;
    }

    private string GetBaseColorMapName(Material material, int mapNumber)
    {
        var mask = string.Format("_BaseColorMap{0}", mapNumber);

        if (material.GetTexture(mask) != null)
        {
            return material.GetTexture(mask).name;
        }
        return string.Empty;
    }

    /// <summary>
    /// NOTE: Just a Debug Method, should not be used in the game!
    /// Compare names and check if there is matching enum to the name.
    /// </summary>
    public Dictionary<GameObject, Dictionary<string, bool>> CompareTerrainNamesAgainstTerrainTypes(GameObject[] gameObjects)
    {
        var names = new Dictionary<GameObject, List<string>>();

        foreach (var item in gameObjects)
        {
            var terrainNames = GetTerrainNames(item);
            if (terrainNames == null)
            {
                continue;
            }

            // GetTerrainNames always returns exactly one entry, so First() takes its object and
            // names; repeated objects in the input merge their names.
            var firstItem = terrainNames.First();
            if (names.ContainsKey(firstItem.Key))
            {
                names[firstItem.Key].AddRange(firstItem.Value);
            }
            else
            {
                names.Add(firstItem.Key, firstItem.Value);
            }
        }

        var newDict = new Dictionary<GameObject, Dictionary<string, bool>>();

        foreach (var entry in names)
        {
            var equalities = new Dictionary<string, bool>();

            // A name maps to true once any TerrainType name is contained in it; later non-matches
            // never reset it to false.
            foreach (var item in entry.Value)
            {
                var tNames = Enum.GetNames(typeof(TerrainType));
                foreach (var t in tNames)
                {
                    if (equalities.ContainsKey(item))
                    {
                        equalities.TryGetValue(item, out var equals);
                        if (!equals)
                        {
                            equalities[item] = item.ToLower().Contains(t.ToLower());
                        }
                    }
                    else
                    {
                        equalities.Add(item, item.ToLower().Contains(t.ToLower()));
                    }
                }
            }
            newDict.Add(entry.Key, equalities);
        }
        return newDict;
    }
}
