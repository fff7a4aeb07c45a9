/*
 * Holds a shopping cart grouped by ItemType, where each BoughtItem line has an ID, an amount and a
 * unit cost. Every add, removal or amount change fires UpdateCartEvent. Totals are computed from
 * the lines on demand: GetTotalCost sums cost times amount, and GetTotalWeight rolls counted lines
 * up into a weight class.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BoughtItem
{
    public ItemID Id;
    public int Amount;
    public float Cost;
}

public class CartStuffDatabase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ItemsFiles _itemsFiles;

    private Dictionary<ItemType, List<BoughtItem>> _items = new Dictionary<ItemType, List<BoughtItem>>();

    /// <summary>
    /// Adding an ID already listed under the same type raises its amount and keeps the first cost.
    /// The same ID under another type becomes a separate line.
    /// </summary>
    public void AddProduct(ItemType type, ItemID id, float cost, int amount = 1, bool disableNotification = false)
    {
        if (_items.ContainsKey(type))
        {
            bool contains = false;
            foreach (var boughtItem in _items[type])
            {
                if (boughtItem.Id == id)
                {
                    // The loop does not break, so every matching line under this type is raised.
                    boughtItem.Amount += amount;
                    contains = true;
                }
            }

            if (contains == false)
            {
                BoughtItem boughtItem = new BoughtItem()
                {
                    Id = id,
                    Amount = amount,
                    Cost = cost
                };
                
                _items[type].Add(boughtItem);
            }
        }
        else
        {
            List<BoughtItem> boughtItems = new List<BoughtItem>();
            BoughtItem boughtItem = new BoughtItem()
            {
                Id = id,
                Amount = amount,
                Cost = cost
            };
            boughtItems.Add(boughtItem);
            _items.Add(type, boughtItems);
        }
        
        _signalBus.Fire(new UpdateCartEvent());
    }

    /// <summary>
    /// Removes the first matching line and stops. The break is needed because continuing a foreach
    /// after removing from its list throws. The event fires even when nothing matched, and an
    /// emptied type list stays in the dictionary.
    /// </summary>
    public void RemoveProduct(ItemID id)
    {
        bool fin = false;
        foreach (var pair in _items)
        {
            foreach (var boughtItem in pair.Value)
            {
                if (boughtItem.Id == id)
                {
                    pair.Value.Remove(boughtItem);
                    fin = true;
                    break;
                }
            }

            if (fin)
            {
                break;
            }
        }
        
        _signalBus.Fire(new UpdateCartEvent());
    }
    
    /// <summary>
    /// Sets the first matching line to the given amount. Zero is kept as a line rather than
    /// removed.
    /// </summary>
    public void ChangeAmount(ItemID id, int amount)
    {
        bool fin = false;
        foreach (var pair in _items)
        {
            foreach (var boughtItem in pair.Value)
            {
                if (boughtItem.Id == id)
                {
                    boughtItem.Amount = amount;
                    fin = true;
                    break;
                }
            }

            if (fin)
            {
                break;
            }
        }
        
        _signalBus.Fire(new UpdateCartEvent());
    }

    /// <summary>
    /// For example, 2 items at 3.5 plus 1 at 10 give 17.
    /// </summary>
    public float GetTotalCost()
    {
        if (_items.Count == 0) return 0;
        float cost = 0;
        foreach (var pair in _items)
        {
            foreach (var boughtItem in pair.Value)
            {
                cost += boughtItem.Cost * boughtItem.Amount;
            }
        }

        return cost;
    }

    /// <summary>
    /// Counts one per line of the given order (the cart when none is given), whatever its amount.
    /// Five lights carry into one medium and five mediums into one heavy. Because mediums are
    /// checked before lights, a carry made on the fifth light only rolls up on a later item. The
    /// result is Heavy once any heavy is counted and Light otherwise; Medium is never returned.
    /// </summary>
    public ItemWeight GetTotalWeight(Dictionary<ItemType, List<BoughtItem>> items = null)
    {
        var container = new Dictionary<ItemWeight, int>()
        {
            {ItemWeight.Light, 0},
            {ItemWeight.Medium, 0},
            {ItemWeight.Heavy, 0}
        };
        
        foreach (var pair in items ?? _items)
        {
            foreach (var boughtItem in pair.Value)
            {
                // GetItem's Weight must be Light, Medium or Heavy, the only keys in the counter.
                container[_itemsFiles.GetItem(boughtItem.Id).Weight]++;

                // For example, 25 lights alone end with five mediums but no heavy and return
                // Light. A 26th line then triggers this carry and the result is Heavy.
                if (container[ItemWeight.Medium] >= 5)
                {
                    container[ItemWeight.Medium] = 0;
                    container[ItemWeight.Heavy]++;
                }

                if (container[ItemWeight.Light] >= 5)
                {
                    container[ItemWeight.Light] = 0;
                    container[ItemWeight.Medium]++;
                }
            }
        }

        if (container[ItemWeight.Heavy] > 0)
            return ItemWeight.Heavy;
        
        return ItemWeight.Light;
    }
    
    /// <summary>
    /// Returns the live dictionary, so changes made through it skip UpdateCartEvent.
    /// </summary>
    public Dictionary<ItemType, List<BoughtItem>> GetDictionary()
    {
        return _items;
    }
}
