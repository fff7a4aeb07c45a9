/*
 * Horse poop that saves and restores the extra poop pieces parented under it. Saving collects
 * every OutlineObject in its hierarchy and records the x scale, local position and local rotation
 * of all entries but the first. Loading recreates that many random single-poop prefabs as children
 * with those values, then moves the direct children to the Interactable layer.
 */
using System.Linq;
using Knife.HDRPOutline.Core;
using UnityEngine;

public class HorsePoop : Poop
{
    [SerializeField]
    private GameObject _mainPoopObject;
    public GameObject MainPoopObject => _mainPoopObject;

    public void AddAdditionalOutline(OutlineObject outlineObject)
    {
        // A null array is replaced by an empty one so the append below works; each call copies the
        // array, so the cost of adding grows with the array's length.
        if (_additionalOutline == null)
            _additionalOutline = new OutlineObject[0];

        var temp = _additionalOutline.ToList();
        temp.Add(outlineObject);
        _additionalOutline = temp.ToArray();
    }

    public override SaveLoadInfo PassSaveInfo()
    {
        _additionalOutline = GetComponentsInChildren<OutlineObject>();

        // With one outline or none there are no extra pieces, so an empty SaveLoadInfo is
        // returned. With four outlines, the three arrays get three entries each, taken from
        // indices 1 to 3.
        if (_additionalOutline.Length <= 1)
            return new SaveLoadInfo();

        var save = new SaveLoadInfo
        {
            Vector3Array_1 = new Vector3[_additionalOutline.Length - 1],
            QuaternionArray_1 = new Quaternion[_additionalOutline.Length - 1],
            FloatArray_1 = new float[_additionalOutline.Length - 1]
        };

        for (int i = 1; i < _additionalOutline.Length; i++)
        {
            // Only the x scale is stored, and on load it multiplies the prefab's own scale on all
            // axes.
            save.FloatArray_1[i - 1] = _additionalOutline[i].transform.localScale.x;
            save.Vector3Array_1[i - 1] = _additionalOutline[i].gameObject.transform.localPosition;
            save.QuaternionArray_1[i - 1] = _additionalOutline[i].gameObject.transform.localRotation;
        }

        return save;
    }

    public override void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // The root scale is multiplied by a random factor from 1 to 3 on every load, before any
        // early return.
        transform.localScale *= UnityEngine.Random.Range(1f, 3f);

        if (saveLoadInfo.Vector3Array_1 == null)
            return;

        if (saveLoadInfo.Vector3Array_1.Length == 0)
            return;

        if (_animalSettings.SinglePoop == null)
            return;

        for (int i = 0; i < saveLoadInfo.Vector3Array_1.Length; i++)
        {
            var created = Instantiate(_animalSettings.HorsePoopsSingle[Random.Range(0, _animalSettings.HorsePoopsSingle.Length)],
                                    gameObject.transform);
            // Each array is length-checked per index, so a shorter scale or rotation array leaves
            // the prefab's own values.
            if (saveLoadInfo.FloatArray_1 != null && saveLoadInfo.FloatArray_1.Length > i)
                created.transform.localScale *= saveLoadInfo.FloatArray_1[i];

            if (saveLoadInfo.Vector3Array_1 != null && saveLoadInfo.Vector3Array_1.Length > i)
                created.transform.localPosition = saveLoadInfo.Vector3Array_1[i];

            if (saveLoadInfo.QuaternionArray_1 != null && saveLoadInfo.QuaternionArray_1.Length > i)
                created.transform.localRotation = saveLoadInfo.QuaternionArray_1[i];
        }

        // Only direct children are visited, not deeper descendants.
        foreach (Transform item in transform)
            item.gameObject.layer = LayerMask.NameToLayer("Interactable");
    }
}
