/*
 * Keeps the items attached to an animal, with at most one item per InteractableType. Adding fails
 * when that type is already present. Removal needs the exact instance, not just a matching type.
 * DestroyAll destroys the GameObject of each listed item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimalEquipment : MonoBehaviour
{
    private List<Interactable> _equippedItems = new();
    public bool TryAddEquipmentPart(Interactable toAdd)
    {
        if (HasEquipmentPart(toAdd.InteractableType)) return false;
        AddEquipmentPart(toAdd);
        return true;
    }

    public bool TryRemoveEquipmentPart(Interactable toRemove)
    {
        if (!HasEquipmentPart(toRemove.InteractableType)) return false;
        if (!_equippedItems.Contains(toRemove))
            return false;

        RemoveEquipmentPart(toRemove);
        return true;
    }
    public Interactable GetInteractableOfType(InteractableTypes interactableType)
    {
        if (!HasEquipmentPart(interactableType))
            return null;
        // Find returns the first match, which is the only one under the one-per-type rule.
        return _equippedItems.Find(new System.Predicate<Interactable>(x => x.InteractableType == interactableType));
    }
    private void RemoveEquipmentPart(Interactable toRemove)
    {
        _equippedItems.Remove(toRemove);
    }

    public bool HasEquipmentPart(InteractableTypes type)
    {
        return _equippedItems.Where(x => x.InteractableType == type).Count() > 0;
    }

    private void AddEquipmentPart(Interactable toAdd)
    {
        _equippedItems.Add(toAdd);
    }

    public void DestroyAll()
    {
        for (int i = _equippedItems.Count - 1; i >= 0; i--)
        {
            // Items already destroyed compare equal to null through Unity's overloaded operator
            // and are skipped.
            if (_equippedItems[i] == null) continue;
            Destroy(_equippedItems[i].gameObject);
        }
    }
}
