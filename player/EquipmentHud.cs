using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// The HUD's equipment (Equipment): its hotbar's ten scrollable slots in the bar's content, and its backpack's slots
    /// in the HUD's more-info panel (hidden until the player opens it), with the buttons that panel holds for the
    /// warehouse (WarehouseManager): open it there, put the whole backpack into it (shown while it is open), put the whole
    /// warehouse into the backpack, close it. Each slot, the warehouse's too, is clicked and dragged through its EventTrigger.
    /// </summary>
    public static class EquipmentHud
    {
        /// <summary>The backpack's slots: as many as the hotbar's (Equipment._scrollableSlots).</summary>
        public const int BackpackSlots = 10;

        public static void Compose()
        {
            Equipment equipment = Object.FindObjectOfType<Equipment>();
            HUDController hud = Object.FindObjectOfType<HUDController>();
            WarehouseManager warehouse = Object.FindObjectOfType<WarehouseManager>();
            GameObject content = Prefabs.Child<Transform>(equipment.gameObject, "Content").gameObject;
            Prefabs.SetField(equipment, "_content", content);
            GameObject moreInfo = Prefabs.Hidden(hud.gameObject, "More Info Panel");
            Prefabs.SetField(hud, "_moreInfoPanel", moreInfo);
            // The HUD's animator goes into "More Info Hidden" on its Hide trigger; the HUD then hides the panel.
            Prefabs.UnscaledAnimator(hud, "_mainAnimator");
            hud.gameObject.AddComponent<AnimatorClips>().AddInto("Hide", "More Info Hidden", 0.3f);

            List<EQSlot> slots = (List<EQSlot>)Prefabs.GetField(equipment, "_slots");
            Transform bar = Slots(content, "Scrollable Slots", EQSlotType.Scrollable, (int)Prefabs.GetField(equipment, "_scrollableSlots"), slots);
            Transform backpack = Slots(moreInfo, "Backpack Slots", EQSlotType.Backpack, BackpackSlots, slots);
            Prefabs.SetField(equipment, "_scrollableSlotsContainer", bar);
            Prefabs.SetField(equipment, "_backpackSlotsContainer", backpack);
            Prefabs.SetField(warehouse, "_eqPanelPrefab", Triggers(Prefabs.New<EQSlot>("EQ Slot")));

            GameObject putAll = Prefabs.Button(moreInfo, "Put All Into Warehouse Button", equipment.MoveBackpackEQToWarehouse).gameObject;
            putAll.SetActive(false);
            Prefabs.SetField(equipment, "_putAllIntoWarehouseButton", putAll);
            Prefabs.Button(moreInfo, "Open Warehouse Button", warehouse.OpenWarehouse);
            Prefabs.Button(warehouse.gameObject, "Put Warehouse Into Backpack Button", warehouse.CallPutWholeWarehouseIntoBackpack);
            Prefabs.Button(warehouse.gameObject, "Close Warehouse Button", warehouse.CloseWarehouse);
        }

        /// <summary>A container of count slots of the type, added to the equipment's slots in their order.</summary>
        private static Transform Slots(GameObject parent, string name, EQSlotType type, int count, List<EQSlot> slots)
        {
            Transform container = Prefabs.Child<Transform>(parent, name);
            for (int i = 0; i < count; i++)
            {
                EQSlot slot = Triggers(Prefabs.Child<EQSlot>(container.gameObject, "Slot " + (i + 1)));
                Prefabs.SetField(slot, "<SlotType>k__BackingField", type);
                slots.Add(slot);
            }
            return container;
        }

        /// <summary>
        /// The slot's EventTrigger, whose entries call its Click, StartDrag and EndDrag (its pointer's enter and exit reach
        /// the slot itself).
        /// </summary>
        private static EQSlot Triggers(EQSlot slot)
        {
            EventTrigger trigger = slot.gameObject.AddComponent<EventTrigger>();
            PersistentListener.Add(trigger, EventTriggerType.PointerClick, slot, nameof(EQSlot.Click));
            PersistentListener.Add(trigger, EventTriggerType.BeginDrag, slot, nameof(EQSlot.StartDrag));
            PersistentListener.Add(trigger, EventTriggerType.EndDrag, slot, nameof(EQSlot.EndDrag));
            return slot;
        }
    }
}
