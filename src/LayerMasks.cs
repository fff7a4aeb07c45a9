/*
 * Groups five layer masks assigned in the inspector, for animals, interactables with and without
 * collision, parenting interactables and furniture placement, and exposes them as read-only
 * properties.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class LayerMasks 
{
    [SerializeField] private LayerMask _animalsMask;
    [SerializeField] private LayerMask _noCollisionInteractable;
    [SerializeField] private LayerMask _interactable;
    [SerializeField] private LayerMask _parentingInteractables;
    [SerializeField] private LayerMask _placingFurniture;

    public LayerMask AnimalsMask => _animalsMask;
    public LayerMask NoCollisionInteractable => _noCollisionInteractable;
    public LayerMask Interactable => _interactable;
    public LayerMask ParentingInteractables => _parentingInteractables;
    public LayerMask PlacingFurniture => _placingFurniture;
}
