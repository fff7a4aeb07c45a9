/*
 * Holds a serialized list of NewExpandArea components and coordinates them. On Start with no saved
 * game, each area is set up as new. While enabled, it listens on the SignalBus for SaveGameEvent,
 * writing one ExpandSystemSave per area. It also listens for FirstLoadGameEvent, restoring areas
 * from the per-area array or, when that array is absent, from the single ExpandSystemSave for the
 * Main shelter. Lookup methods map a world position or a ShelterName to an area and its bounds.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ExpandSystemController : MonoBehaviour
{
   [Inject] private readonly SignalBus _signalBus;
   [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
   [Inject] private readonly DLCManager _dLCManager;
   
   /// <summary>
   /// List order sets the order of the saved array and which area wins when their rectangles
   /// overlap.
   /// </summary>
   [SerializeField]
   private List<NewExpandArea> _expandAreas = new List<NewExpandArea>();

   private void Start()
   {
      // When a save exists, setup happens in Load on FirstLoadGameEvent instead.
      if (_saveLoadGameManager.IsGameSaved() == false)
      {
         _expandAreas.ForEach(area => InitializeAreaOnNewGame(area));
      }
   }

   private void OnEnable()
   {
      _signalBus.Subscribe<SaveGameEvent>(Save);
      _signalBus.Subscribe<FirstLoadGameEvent>(Load);
   }

   private void OnDisable()
   {
      _signalBus.Unsubscribe<SaveGameEvent>(Save);
      _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
   }

   private void Save()
   {
      // Every listed area writes an entry, including those whose parcels DestroyExpandArea
      // removed.
      ExpandSystemSave[] saveData = new ExpandSystemSave[_expandAreas.Count];
      
      for (int i = 0; i < _expandAreas.Count; i++)
      {
         saveData[i] = _expandAreas[i].CollectSaveData();
      }

      _saveLoadGameManager.SaveData.ExpandAreasSave = saveData;
   }

   /// <summary>
   /// Returns the first area whose grid rectangle contains the point, edges included, and
   /// ShelterName.None when none does.
   /// </summary>
   public ShelterName GetShelterNameFromPosition(Vector3 position)
   {
      foreach (var area in _expandAreas)
      {
         if (area.IsWithinBounds(position))
         {
            return area.ShelterName;
         }
      }

      return ShelterName.None;
   }

   /// <summary>
   /// An unknown name yields infinite bounds, so every position counts as inside; the lookup also
   /// logs an error.
   /// </summary>
   public Bounds GetShelterCurrentBounds(ShelterName shelterName)
   {
      NewExpandArea expandArea = GetExpandAreaFromName(shelterName);

      if (expandArea == null)
      {
         return new Bounds()
         {
            MinX = float.NegativeInfinity,
            MaxX = float.PositiveInfinity,
            MinZ = float.NegativeInfinity,
            MaxZ = float.PositiveInfinity
         };
      }
      
      return expandArea.GetCurrentBounds();
   }

   /// <summary>
   /// Unlike GetExpandArea, this lookup ignores DLC availability.
   /// </summary>
   public NewExpandArea GetExpandAreaFromName(ShelterName shelterName)
   {
      foreach (NewExpandArea expandArea in _expandAreas)
      {
         if (shelterName == expandArea.ShelterName)
         {
            return expandArea;
         }
      }
      
      Debug.LogError("Shelter name wrong");
      return null;
   }

   public Bounds GetShelterTotalBounds(ShelterName shelterName)
   {
      foreach (var area in _expandAreas)
      {
         if (shelterName == area.ShelterName)
         {
            return area.GetTotalBounds();
         }
      }
      
      Debug.LogError("Shelter name wrong");

      // No fields are set on this fallback.
      return new Bounds();
   }

   private void Load()
   {
      // Without a per-area array, the single save is applied to the Main area and every other area
      // starts new.
      if (_saveLoadGameManager.SaveData.ExpandAreasSave == null || _saveLoadGameManager.SaveData.ExpandAreasSave.Length == 0)
      {
         LoadOld(_saveLoadGameManager.SaveData.ExpandSystemSave);
         return;
      }

      Load(_saveLoadGameManager.SaveData.ExpandAreasSave);
   }

   private void Load(ExpandSystemSave[] savedAreas)
   {
      foreach (ExpandSystemSave save in savedAreas)
      {
         // Skips entries that have no matching area or whose area's DLC is unavailable.
         NewExpandArea expandArea = GetExpandArea(save.ExpandAreaName);
         if (expandArea == null)
            continue;
         
         expandArea.Load(save);
      }
      
      foreach (NewExpandArea area in _expandAreas)
      {
         // Areas with no saved entry start as new, which destroys their parcels when their DLC is
         // missing.
         if (area.Initialized == false)
         {
            InitializeAreaOnNewGame(area);
         }
      }
   }

   private void LoadOld(ExpandSystemSave save)
   {
      foreach (var area in _expandAreas)
      {
         if (area.ShelterName == ShelterName.Main)
         {
            area.Load(save);
         }
         else
         {
            InitializeAreaOnNewGame(area);
         }
      }
   }

   /// <summary>
   /// When the DLC is available, OnNewGame builds parcels and counts tickets; otherwise the parcel
   /// objects are destroyed.
   /// </summary>
   public void InitializeAreaOnNewGame(NewExpandArea area)
   {
      if (_dLCManager.IsDLCAvailable(area.AvailableInDLC))
      {
         area.OnNewGame();
      }
      else
      {
         area.DestroyExpandArea();
      }
      
   }

   /// <summary>
   /// Returns null when no area has this name with its DLC available.
   /// </summary>
   public NewExpandArea GetExpandArea(ShelterName name)
   {
      return _expandAreas.Find(area => area.ShelterName == name && _dLCManager.IsDLCAvailable(area.AvailableInDLC));
   }
}
