/*
 * At start, places a copy of the Modification prefab under Parent at every terrain tree whose
 * prototype prefab name contains "tree" in any letter case. Each copy matches its tree's world
 * position and scale. Nothing happens unless the terrain, prefab and parent are all assigned.
 */
using UnityEngine;

public class UnityTerrainTreesModificator : MonoBehaviour
{
	public Terrain Terrain;
	public GameObject Modification;
	public GameObject Parent;

	private void Start()
	{
		if (Modification == null)
			return;
		if (Parent == null)
			return;
		if (Terrain == null)
			return;

		ModifyTrees();
	}

	private void ModifyTrees()
	{
		TerrainData data = Terrain.terrainData;
		foreach (TreeInstance tree in data.treeInstances)
		{
			if (data.treePrototypes[tree.prototypeIndex].prefab.name.ToLower().Contains("tree"))
			{
				// Tree positions are normalized from 0 to 1. Scaling by terrain size and adding
				// the terrain origin gives world space, so 0.5 on a 1000-unit terrain at origin 0
				// becomes 500.
				Vector3 position = Vector3.Scale(tree.position, data.size) + Terrain.transform.position;
				var newInstance = Instantiate(Modification, position, Quaternion.identity, Parent.transform);
				newInstance.transform.localScale = new Vector3(tree.widthScale, tree.heightScale, tree.widthScale );
			}
		}
	}
}
