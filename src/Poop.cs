/*
 * A poop pile linked to an animal that outlines itself and any child OutlineObjects on focus, and
 * saves and restores extra poop pieces. Saving records the local position and rotation of every
 * OutlineObject found after the first. Loading instantiates one SinglePoop child per saved entry
 * and moves all children to the Interactable layer.
 */
using Knife.HDRPOutline.Core;
using UnityEngine;
using Zenject;

public class Poop : Interactable, ISaveLoad
{
    /// <summary>
    /// Target point that PoopBag's scoop animation jumps to.
    /// </summary>
    [field: SerializeField] public Transform TakingPoopBagPos { get; private set; } 

    [Inject] protected readonly AnimalSetting _animalSettings;

    protected OutlineObject[] _additionalOutline;

    protected AnimalInfo _animal;



    protected override void Initialize()
    {
        base.Initialize();

        TooltipsHandler.SetWarningOnOver(TranslationKeys.NeedAPoopBag);
    }

    public void SetAnimalInfo(AnimalInfo animal)
    {
        _animal = animal;
    }

    public AnimalInfo GetAnimalInfo()
    {
        return _animal;
    }

    public override void EnableOutline()
    {
        base.EnableOutline();

        // Re-collected on each call, so pieces added by LoadInfo are outlined too.
        _additionalOutline = GetComponentsInChildren<OutlineObject>();

        if (_additionalOutline.Length == 0)
            return;

        for (int i = 0; i < _additionalOutline.Length; i++)
        {
            _additionalOutline[i].enabled = true;
            _additionalOutline[i].Color = OutlineColor;
        }
    }

    public override void OnEndFocus()
    {
        base.OnEndFocus();

        // Relies on the array cached by the last EnableOutline or PassSaveInfo; it is null if
        // neither has run.
        if (_additionalOutline == null || _additionalOutline.Length == 0)
            return;

        for (int i = 0; i < _additionalOutline.Length; i++)
        {
            _additionalOutline[i].enabled = false;
        }
    }

    public virtual SaveLoadInfo PassSaveInfo()
    {
        _additionalOutline = GetComponentsInChildren<OutlineObject>();

        // Returns null when there are one or no OutlineObjects. For three OutlineObjects, indices
        // 1 and 2 fill two-element arrays.
        if (_additionalOutline.Length <= 1)
            return null;

        SaveLoadInfo info = new SaveLoadInfo
        {
            Vector3Array_1 = new Vector3[_additionalOutline.Length - 1],
            QuaternionArray_1 = new Quaternion[_additionalOutline.Length - 1]
        };

        for (int i = 1; i < _additionalOutline.Length; i++)
        {
            info.Vector3Array_1[i - 1] = _additionalOutline[i].gameObject.transform.localPosition;
            info.QuaternionArray_1[i - 1] = _additionalOutline[i].gameObject.transform.localRotation;
        }

        return info;
    }
    /// <summary>
    /// The rotation array must be at least as long as the position array, since both are indexed by
    /// the same i.
    /// </summary>
    public virtual void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        if (saveLoadInfo.Vector3Array_1 == null)
            return;

        if (saveLoadInfo.Vector3Array_1.Length == 0)
            return;

        if (_animalSettings.SinglePoop == null)
            return;

        for (int i = 0; i < saveLoadInfo.Vector3Array_1.Length; i++)
        {
            var poop = Instantiate(_animalSettings.SinglePoop, gameObject.transform);
            poop.transform.localPosition = saveLoadInfo.Vector3Array_1[i];
            poop.transform.localRotation = saveLoadInfo.QuaternionArray_1[i];
        }

        foreach(Transform child in transform)
        {
            // Sets both the new and the existing children to the Interactable layer.
            child.gameObject.layer = LayerMask.NameToLayer("Interactable");
        }
    }
}
