using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using Zenject;
using UnityEngine;

public class CourierManager : MonoBehaviour
{
    [Inject]
    private readonly CartStuffDatabase _boughtStuff;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly ItemsFiles _itemsFile;

    [Inject]
    private readonly ShelterDatabase _shelterDatabase;

    [Inject]
    private readonly PlayerInfo _player;

    [Inject]
    private readonly Logger _logger;

    /// <summary>
    /// Queue of pending orders; each entry is delivered by one drone, oldest first.
    /// </summary>
    private List<Dictionary<ItemType, List<BoughtItem>>> _listOfItems = new List<Dictionary<ItemType, List<BoughtItem>>>();
    private List<Package> _allPackages = new List<Package>();

    /// <summary>
    /// Fallback spawn point used when no landing pad module exists.
    /// </summary>
    private Vector3 _droneDefaultPosition = new Vector3(46.283f, 0f, -16.270f);
    private Drone _droneOnScene;
    private bool _isOrderHeavy;

    private void OnDisable()
    {
        // Stops a pending WaitForNexDrone retry so it does not run on a disabled object.
        CancelInvoke();
    }

    /// <summary>
    /// Orders all the items in cart or specific items.
    /// </summary>
    /// <param name="items">All the items in the cart or specific items.</param>
    public void Order(Dictionary<ItemType, List<BoughtItem>> items = null)
    {
        // With an empty cart and no explicit items there is nothing to deliver.
        if (_boughtStuff.GetDictionary() == null || _boughtStuff.GetDictionary().Count == 0)
        {
            if (items == null)
            {
                return;
            }
        }
        // either specific items or everything that is currently in the cart
        if (items != null)
        {
            // Copies the dictionary so clearing the cart below does not empty the queued order.
            _listOfItems.Add(new Dictionary<ItemType, List<BoughtItem>>(items));
        }
        else
        {
            _listOfItems.Add(new Dictionary<ItemType, List<BoughtItem>>(_boughtStuff.GetDictionary()));
        }
        // The cart is emptied only when its own contents were ordered.
        if (items == null)
        {
            _boughtStuff.GetDictionary().Clear();
        }
        // Deferred through Invoke so the retry loop in WaitForNexDrone can reschedule itself.
        Invoke(nameof(WaitForNexDrone), 0);

        // Notifications are shown only for cart orders, not for single-item orders.
        if (items == null)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.DroneWillAriveYourOrderIn));
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ThePackageWilBeDroppedInYourYard));
        }
    }

    /// <summary>
    /// Orders only one item.
    /// </summary>
    /// <param name="item"></param>
    public void OrderItem(ItemID item)
    {
        // A free, single-quantity item wrapped as a one-entry Decoration order.
        BoughtItem orderedItem = new BoughtItem()
        {
            Id = item,
            Cost = 0,
            Amount = 1
        };

        Dictionary<ItemType, List<BoughtItem>> items = new Dictionary<ItemType, List<BoughtItem>>();
        items.Add(ItemType.Decoration, new List<BoughtItem>());
        items[ItemType.Decoration].Add(orderedItem);

        Order(items);
    }

    /// <summary>
    /// Waiting for the previous drone has left the building in order to send in new one.
    /// </summary>
    private void WaitForNexDrone()
    {
        // Only one drone at a time; retry every second until the current one is gone.
        if (_droneOnScene)
        {
            Invoke(nameof(WaitForNexDrone), 1);
            return;
        }
        Placeable landingPad = GetLandingPad();
        // Drone size follows the weight of the order it delivers.
        _isOrderHeavy = _boughtStuff.GetTotalWeight(_listOfItems[0]) == ItemWeight.Heavy;
        Vector3 spawnPosition = landingPad == null ? _droneDefaultPosition : landingPad.transform.position;
        // Rotation always comes from the small prefab, even when the big drone is spawned.
        GameObject droneToSend = Instantiate(_isOrderHeavy? _itemsFile.BigDronePrefab : _itemsFile.SmallDronePrefab,
            spawnPosition, _itemsFile.SmallDronePrefab.transform.rotation);
        if (landingPad != null)
        {
            droneToSend.transform.SetParent(landingPad.transform);
        }

        // Saving stays blocked while a delivery is in progress.
        _signalBus.Fire(new ToggleBlockSaveGameEvent() { Lock = true, Reason = BlockSavingReason.Delivery });

        // Random offset of up to one unit on x and z so successive drops do not stack exactly.
        spawnPosition.x += Random.Range(-1f, 1f);
        spawnPosition.z += Random.Range(-1f, 1f);
        droneToSend.transform.position = spawnPosition;
        _droneOnScene = droneToSend.GetComponentInChildren<Drone>();
        // Hands the oldest queued order to this drone and dequeues it.
        _droneOnScene.SetItems(_listOfItems[0]);
        _listOfItems.RemoveAt(0);
    }

    /// <summary>
    /// Returns a landing pad, preferring one in the player's current shelter.
    /// </summary>
    /// <returns>Landing pad module</returns>
    private Placeable GetLandingPad()
    {
        List<Placeable> landingPads = _shelterDatabase.Modules.FindAll(
            module => module.Info.ID == ItemID.Other_DroneLandingPad).ToList();
        _logger.Log(LogType.Log, "", this, landingPads.Count.ToString());
        // Sorting by a bool descending puts pads in the player's current shelter first; any other
        // pad is still used as a fallback.
        landingPads = landingPads.OrderByDescending(landingPad => landingPad.Info.LocationChecker.ShelterName ==
        _player.LocationChecker.ShelterName).ToList();
        _logger.Log(LogType.Log, "", this, landingPads.Count.ToString());
        if (landingPads.Count == 0)
        {
            return null;
        }
        return landingPads[0];
    }

    public void AddPackage(Package package)
    {
        // Ignores duplicates so each package is tracked once.
        if (_allPackages.Contains(package))
        {
            return;
        }
        _allPackages.Add(package);
    }

    public void RemovePackage(Package package)
    {
        if (!_allPackages.Contains(package))
        {
            return;
        }
        _allPackages.Remove(package);
    }

}
