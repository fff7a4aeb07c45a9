using UnityEngine;

/// <summary>
/// Picks the urine prefab an animal leaves, e.g. by the ground it stands on.
/// </summary>
public interface IUrineChooser
{
    GameObject GetUrine(AnimalInfo animal);
}
