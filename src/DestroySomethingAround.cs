/*
 * Lets an animal wreck one nearby item each time a BrakeSomethingAroundEvent arrives on the
 * SignalBus; the handler is subscribed only while the component is enabled. It gathers
 * destructible items within 2 units on the configured layers that share the animal's location,
 * turns one random item into trash, and fires a notification that carries the animal's name.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class DestroySomethingAround : MonoBehaviour
{


    [SerializeField] private LayerMask _layerMaskOfDestructibleItem = 0;
    private float _detectItemsRadius= 2f;

    [Inject] private SignalBus _signalBus;
    [Inject] private AnimalInfo _animalInfo;

    [SerializeField] private bool _debugDestroyObiectsAroundInstant;

    private void OnEnable()
    {
        _signalBus.Subscribe<BrakeSomethingAroundEvent>(DestroyObjectAround);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BrakeSomethingAroundEvent>(DestroyObjectAround);
    }

    /// <summary>
    /// When no item qualifies, nothing is destroyed and no notification is sent.
    /// </summary>
    private void DestroyObjectAround()
    {
        List<DestructibleItem> foundObjects = FindObjectsToDestroy();
        if (foundObjects == null || foundObjects.Count == 0)
        {
            return;
        }
        // Random.Range with ints excludes its upper bound, so the index always falls inside the
        // list.
        int randomDestroyedItemIndex = Random.Range(0, foundObjects.Count);
        foundObjects[randomDestroyedItemIndex].ChangeToTrash();

        TranslationParameter animalName = new TranslationParameter(TranslationKeys.AnimalNameKey, _animalInfo.Name);
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AnimalDestroyedSomething, animalName));
    }

    private List<DestructibleItem> FindObjectsToDestroy()
    {
        List<DestructibleItem> foundDestructibleItem = new List<DestructibleItem>();

        Collider[] checkResult = Physics.OverlapSphere(transform.position, _detectItemsRadius, _layerMaskOfDestructibleItem);
        foreach (Collider item in checkResult)
        {

            // A collider counts only if it has an Interactable with item info and, on the same
            // object, a DestructibleItem.
            Interactable interactable = item.GetComponent<Interactable>();
            if (interactable == null || interactable.GetItemInfo() == null)
            {
                continue;
            }

            // OverlapSphere ignores walls, so this check limits the choice to items in the
            // animal's own location.
            if (_animalInfo.LocationChecker.ObjectOfLocation != interactable.GetItemInfo().LocationChecker.ObjectOfLocation)
            {
                continue;
            }

            DestructibleItem itemTemp = item.GetComponent<DestructibleItem>();

            if (itemTemp == null) { continue; }
            if (!itemTemp) { continue; }

            foundDestructibleItem.Add(itemTemp);
        }

        return foundDestructibleItem;
    }
}
