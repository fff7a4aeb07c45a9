/*
 * Keeps one shelter's parcel grid: CurrParcells is a flat list where cell (x, y) sits at index x *
 * gridHeight + y, and each ParcellInfo records ownership, expandability and gate status.
 * VisualiseParcells rebuilds the scene objects from that list. A spawned Parcell's Buy callback
 * marks a cell owned, recomputes buyable neighbours, recounts tickets and rebuilds the visuals.
 * The ticket balance is the database amount plus per-level bonuses, minus cells the player bought
 * beyond those owned at start; each recount fires RefreshExpandInformationsEvent. OnNewGame or
 * Load must run to set Initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class NewExpandArea : MonoBehaviour
{
    [field: SerializeField] public ShelterName ShelterName { get; private set; } = ShelterName.Main;
    [field: SerializeField] public ShelterName DestinationShelter { get; private set; } = ShelterName.Horses;
    [SerializeField] private Parcell _gatePref;
    [SerializeField] private Parcell _parcellPref;
    /// <summary>
    /// Cell counts along X and along Z (Z is stored in the y component); CurrParcells must hold x *
    /// y entries for index lookups to stay in range.
    /// </summary>
    [SerializeField] public Vector2Int _gridSize;
    /// <summary>
    /// Entry i is added to the entitlement once the highest reached reputation level is at least i,
    /// so entry 0 counts from level 0.
    /// </summary>
    [SerializeField] private List<int> _additionalTicketsEveryLevel = new List<int>();
    /// <summary>
    /// World size of one cell: x along X, y along Z.
    /// </summary>
    [SerializeField] private Vector2 _parcellSize;
    /// <summary>
    /// Snapshot written by SetDefault and restored by LoadDefault, both through GetCopy, so the two
    /// lists never share entries.
    /// </summary>
    [field: SerializeField][field: HideInInspector] public List<ParcellInfo> DefaultParcells { get; private set; } = new List<ParcellInfo>();
    [field: SerializeField][field: HideInInspector] public List<ParcellInfo> CurrParcells { get; private set; } = new List<ParcellInfo>();
    /// <summary>
    /// Root of the spawned parcel objects; VisualiseParcells replaces it and DestroyExpandArea
    /// removes it.
    /// </summary>
    [SerializeField][HideInInspector] private Transform _parcellsParent;

    [Inject] private readonly ExpandTicketsDatabase _ticketsDatabase;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ReputationManager _reputationManager;

    /// <summary>
    /// Remaining tickets from the last recount; the value drops below zero when the player owns
    /// more bought cells than the entitlement allows.
    /// </summary>
    private int _expandTickets;
    /// <summary>
    /// Raised by reputation events, but OnEnable and Load overwrite it outright.
    /// </summary>
    private int _maxReachedReputationLevel;
    
    /// <summary>
    /// Counted once per BuyExpandTicketEvent and written to saves; the entitlement itself comes
    /// from the tickets database.
    /// </summary>
    public int BoughtTickets { get; private set; }

    private bool _drawBounds = false;

    /// <summary>
    /// Draws the min and max corners, at height 0, of both the owned-cell bounds and the full grid
    /// bounds.
    /// </summary>
    private void OnDrawGizmos()
   {
       if (_drawBounds == false)
           return;
       
        var bounds = GetCurrentBounds();

        Gizmos.DrawSphere(new Vector3(bounds.MinX, 0, bounds.MinZ), 2f);
        Gizmos.DrawSphere(new Vector3(bounds.MaxX, 0, bounds.MaxZ), 2f);
        
        var tBounds = GetTotalBounds();
        
        Gizmos.DrawSphere(new Vector3(tBounds.MinX, 0, tBounds.MinZ), 2f);
        Gizmos.DrawSphere(new Vector3(tBounds.MaxX, 0, tBounds.MaxZ), 2f);
   }

   /// <summary>
   /// Builds visuals from CurrParcells as serialized, without calling RefreshParcellInfo, so the
   /// stored Expandable flags are used unchanged.
   /// </summary>
   public void OnNewGame()
   {
       VisualiseParcells();
       CountLeastTickets();
       Initialized = true;
   }

   private void OnEnable()
    {
        _signalBus.Subscribe<RefreshShelterReputationEvent>(ChangedReputationLevel);
        _signalBus.Subscribe<BuyExpandTicketEvent>(BoughtExpandTicket);


        // Seeded from the reputation manager on every enable; a later Load replaces it with the
        // saved level.
        _maxReachedReputationLevel = _reputationManager.GetReputationLevel(ShelterName);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshShelterReputationEvent>( ChangedReputationLevel);
        _signalBus.Unsubscribe<BuyExpandTicketEvent>(BoughtExpandTicket);
    }
    /// <summary>
    /// Orthogonal neighbours only; diagonal cells never make a cell expandable or hide a wall.
    /// </summary>
    private Vector2Int[] directions = new Vector2Int[] { Vector2Int.up, Vector2Int.down, Vector2Int.right, Vector2Int.left };
    /// <summary>
    /// Set when a gate cell's prefab has a Gate child; with several gate cells, the last one
    /// spawned wins.
    /// </summary>
    public Gate Gate { get; private set; }
    public bool Initialized { get; private set; }

    [field: SerializeField]
    public DLCName AvailableInDLC { get; private set; }

    [field: SerializeField]
    public Transform FoliageAround { get; private set; }

    /// <summary>
    /// Recounts first, which fires RefreshExpandInformationsEvent, then returns the remaining
    /// balance.
    /// </summary>
    public int TotalTickets()
    {
        CountLeastTickets();
        return _expandTickets;
    }

    public void SetDefault()
    {
        DefaultParcells.Clear();

        CurrParcells.ForEach(parcell => 
        {
            DefaultParcells.Add(parcell.GetCopy());
        });
    }

    public void LoadDefault()
    {
        CurrParcells.Clear();

        DefaultParcells.ForEach(parcell =>
        {
            CurrParcells.Add(parcell.GetCopy());
        });
    }

    /// <summary>
    /// Rebuilds CurrParcells with a fresh ParcellInfo per cell at the current grid size.
    /// </summary>
    public void Cleanup()
    {
        CurrParcells.Clear();

        GenerateParcells();
    }

    public void VisualiseParcells()
    {
        // Old parcel objects are removed first so that repeated calls don't stack copies.
        DestroyExpandArea();

        _parcellsParent = new GameObject("Expand Area - Parcells Parent").transform;
        _parcellsParent.parent = transform;
        _parcellsParent.transform.localPosition = Vector3.zero;

        foreach (ParcellInfo parcell in CurrParcells)
        {
            InstantiateParcell(parcell);

            // Foliage is cleared only over owned cells, and only in play mode.
            if (parcell.Owned == true)
            {
                RemoveFoliageOnParcell(parcell);
            }
        }
    }

    public void DestroyExpandArea()
    {
        if (_parcellsParent == null) return;

        // Destroy is deferred and meant for play mode, so edit-mode calls use DestroyImmediate.
        if (Application.isPlaying)
            Destroy(_parcellsParent.gameObject);
        else
            DestroyImmediate(_parcellsParent.gameObject);
    }

    /// <summary>
    /// An unowned cell becomes buyable when any orthogonal neighbour is owned; e.g. with only (2,3)
    /// owned, cells (2,4), (2,2), (3,3) and (1,3) become buyable and no others.
    /// </summary>
    public void RefreshParcellInfo()
    {
        foreach (ParcellInfo parcell in CurrParcells)
        {
            if (parcell.Owned == false) //If parcell wasn't already expanded set weather it can be expanded or not 
            {
                parcell.SetExpandable(CheckForExpandableness(parcell.GridPos, directions));
            }
            else //Else Set parcell as unExpandable to hide "Buy" option
            {
                parcell.SetExpandable(false);
            }
        }
    }

    /// <summary>
    /// Tests X and Z against the full grid rectangle; points on an edge count as inside, and height
    /// is ignored.
    /// </summary>
    public bool IsWithinBounds(Vector3 pos)
    {
      var bounds = GetTotalBounds();

      if (pos.x < bounds.MinX)
         return false;
      
      if (pos.x > bounds.MaxX)
         return false;
      
      if (pos.z > bounds.MaxZ)
         return false;
      
      if (pos.z < bounds.MinZ)
         return false;

      return true;
    }

    /// <summary>
    /// Cell centres sit at origin + index * size, so the grid starts half a cell before the origin:
    /// origin x 10, cell width 4 and 5 columns give MinX 8 and MaxX 28. Uses the world position
    /// only, ignoring rotation and scale.
    /// </summary>
    public Bounds GetTotalBounds()
    {
      return new Bounds()
      {
         MinX = transform.position.x - _parcellSize.x/2,
         MaxX = transform.position.x - _parcellSize.x/2 + _parcellSize.x * _gridSize.x,
         MinZ = transform.position.z - _parcellSize.y/2,
         MaxZ = transform.position.z - _parcellSize.y/2 + _parcellSize.y * _gridSize.y
      };
    }
    
    /// <summary>
    /// Takes the extreme world centres of owned cells via TransformPoint and pads them by half a
    /// cell: owned centres at x 10 and 18 with width 4 give MinX 8 and MaxX 20. With no owned cell
    /// the result is inverted, with min near float.MaxValue and max near float.MinValue.
    /// </summary>
    public Bounds GetCurrentBounds()
    {
      float minX = float.MaxValue;
      float maxX = float.MinValue;

      float minZ = float.MaxValue;
      float maxZ = float.MinValue;

      foreach (var parcell in CurrParcells)
      {
         if (IsParcellOwned(parcell.GridPos) == false)
            continue;

         
         var pos = transform.TransformPoint(Position(parcell.GridPos));
         
         if (minX > pos.x)
         {
            minX = pos.x;
         }
         
         if (maxX < pos.x)
         {
            maxX = pos.x;
         }
         
         if (minZ > pos.z)
         {
            minZ = pos.z;
         }
         
         if (maxZ < pos.z)
         {
            maxZ = pos.z;
         }
         
      }

      return new Bounds()
      {
         MinX = minX - _parcellSize.x / 2,
         MaxX = maxX + _parcellSize.x / 2,
         MinZ = minZ - _parcellSize.y / 2,
         MaxZ = maxZ + _parcellSize.y / 2
      };
    }
    
    /// <summary>
    /// Loops x outer and y inner, matching GetID: in a 3 x 4 grid, cell (1,2) lands at index 6.
    /// </summary>
    private void GenerateParcells()
    {
        for (int i = 0; i < _gridSize.x; i++)
        {
            for (int j = 0; j < _gridSize.y; j++)
            {
                CurrParcells.Add(new ParcellInfo(i, j));
            }
        }
    }

    /// <summary>
    /// Doesn't check the ticket balance. Flags are refreshed before the visuals are rebuilt because
    /// walls and buy options read them, and BoughtAreaExpansionEvent fires last.
    /// </summary>
    private void ExpandParcell(int id)
    {
        CurrParcells[id].Buy();
        
        RefreshParcellInfo();

        CountLeastTickets();
        VisualiseParcells();
        
        _signalBus.Fire(new BoughtAreaExpansionEvent());
    }

    /// <summary>
    /// Off-grid neighbours count as unowned, so border cells only look inward.
    /// </summary>
    private bool CheckForExpandableness(Vector2Int gridPos, Vector2Int[] dir)
    {
        foreach (Vector2Int direction in dir)
        {
            if (IsParcellOwned(gridPos + direction) == true)
            {
                return true;
            }
        }

        return false;
    }

    private Parcell InstantiateParcell(ParcellInfo parcellInfo)
    {
        // Gate cells use the gate prefab; placement adds the local cell offset to the world
        // position without applying rotation.
        Parcell parcell = Instantiate(parcellInfo.Gate ? _gatePref : _parcellPref, 
                                    transform.position + Position(parcellInfo.GridPos), 
                                    Quaternion.identity, 
                                    _parcellsParent.transform);
        
        parcell.Initialize(this);
        
        parcell.SetAbleToExpand(parcellInfo.Expandable);
        
        if (parcellInfo.Owned == true)
            parcell.OnBought();
        
        if (parcellInfo.Gate == true)
        {
            var gate = parcell.GetComponentInChildren<Gate>();
            if (gate != null)
            {
                Gate = gate;
                Gate.Initialize(DestinationShelter);
            }
        }

        // The callback recomputes the index from the captured grid position when it fires.
        parcell.Buy += () => ExpandParcell(GetID(parcellInfo.GridPos));
        
        // A wall is shown on every side whose neighbour is unowned or off the grid.
        foreach (Vector2Int direction in directions)
        {
            parcell.ToggleWall(direction, !IsParcellOwned(parcellInfo.GridPos + direction));
        }
        
        return parcell;
    }

    /// <summary>
    /// Local offset of a cell centre at height 0; e.g. cell (2,3) with size (4,5) gives (8, 0, 15).
    /// </summary>
    private Vector3 Position(Vector2Int gridPos)
    {
        return new Vector3(gridPos.x * _parcellSize.x, 0, gridPos.y * _parcellSize.y);
    }

    /// <summary>
    /// Out-of-range positions return false before indexing, so lookups at the grid border never
    /// read past the list.
    /// </summary>
    private bool IsParcellOwned( Vector2Int gridPos)
    {
        if (gridPos.x < 0) return false;
        if (gridPos.y < 0) return false;

        if (gridPos.x >= _gridSize.x) return false;
        if (gridPos.y >= _gridSize.y) return false;

        return CurrParcells[GetID(gridPos)].Owned;
    }

    /// <summary>
    /// Sets Gate on entries equal to info and clears it on all others.
    /// </summary>
    public void SetGate(ParcellInfo info)
    {
        CurrParcells.ForEach(parcellInfo => parcellInfo.Gate = parcellInfo == info);
    }

    /// <summary>
    /// Stores position, grid size and cell size alongside the cells so that Load can rebuild the
    /// same geometry.
    /// </summary>
    public ExpandSystemSave CollectSaveData()
    {
        return new ExpandSystemSave(ShelterName, _maxReachedReputationLevel, CurrParcells.ToArray(),
                                _gridSize.x, _gridSize.y, transform.position, _parcellSize, BoughtTickets);
    }

    private void BoughtExpandTicket()
    {
        BoughtTickets++;
        
        CountLeastTickets();
    }

    public void Load(ExpandSystemSave expandSystemSave)
    {
        // Converted before the null check, because ConvertToFreeDLC passes null through.
        expandSystemSave = ConvertToFreeDLC(expandSystemSave);

        if (expandSystemSave == null)
        {
            Debug.LogException(new Exception($"ExpandSystemSave is null, couldn't load the game"));
            OnNewGame();
            return;
        }
        
        ParcellInfo[] parcells = expandSystemSave.Parcells;
        _maxReachedReputationLevel = expandSystemSave.ReachedReputationLevel;
        
        // A save without cells falls back to the expanded IDs in the global ExpandSystemSave,
        // applied to the current serialized cells; the reputation level is already restored by
        // then.
        if (parcells == null || parcells.Length == 0)
        {
            LoadOldData(_saveLoadGameManager.SaveData.ExpandSystemSave.ExpandedIds);
            return;
        }

        // Cleanup regenerates cells at the old grid size; they are replaced below once the saved
        // geometry is applied.
        Cleanup();
        transform.position = expandSystemSave.GridOffset.Vector3;
        _gridSize = new Vector2Int(expandSystemSave.XGridSize, expandSystemSave.YGridSize);
        _parcellSize = expandSystemSave.ParcellSize.Vector2;
        
        // The saved cells must be XGridSize * YGridSize entries in GetID order for ownership
        // lookups to match.
        CurrParcells = parcells.ToList();
        
        VisualiseParcells();
        CountLeastTickets();
        Initialized = true;
    }

    /// <summary>
    /// Changes only a Main save with exactly 40 cells, and edits the passed object in place: z
    /// decreases by 11.5, every cell's Y rises by one, and a new cell (i, 0) heads each column.
    /// Inserting from the last column down keeps lower indices valid; for an 8 x 5 grid, column i's
    /// new cell ends at index i * 6 and the grid becomes 8 x 6.
    /// </summary>
    private ExpandSystemSave ConvertToFreeDLC(ExpandSystemSave expandSystemSave)
    {
        if (expandSystemSave == null) return null;
        if (expandSystemSave.ExpandAreaName != ShelterName.Main) return expandSystemSave;
        if (expandSystemSave.XGridSize * expandSystemSave.YGridSize != 40) return expandSystemSave;

        expandSystemSave.GridOffset.Vector3 -= Vector3.forward * 11.5f;
        
        var currParcells = expandSystemSave.Parcells.ToList();
        
        currParcells.ForEach(parcell => parcell.Y++);

        for (int i = expandSystemSave.XGridSize - 1; i >= 0; i--)
        {
            currParcells.Insert(i * expandSystemSave.YGridSize, new ParcellInfo(i, 0));
        }

        expandSystemSave.YGridSize++;

        expandSystemSave.Parcells = currParcells.ToArray();
        
        return expandSystemSave;
    }
    
    /// <summary>
    /// Marks a cell owned when its OldSystemID or OldSystemID2, minus one, is in the saved list;
    /// e.g. saved id 4 matches OldSystemID 5. Neighbours, tickets and visuals are then refreshed as
    /// after a purchase.
    /// </summary>
    private void LoadOldData(int[] ids)
    {
        var expandedIds = ids.ToList();

        foreach (ParcellInfo parcell in CurrParcells)
        {
            if (expandedIds.Contains(parcell.OldSystemID - 1))
            {
                parcell.Buy();
            }
            else if (expandedIds.Contains(parcell.OldSystemID2 - 1))
            {
                parcell.Buy();
            }
        }
        
        RefreshParcellInfo();

        CountLeastTickets();
        VisualiseParcells();
        Initialized = true;
    }

    /// <summary>
    /// The stored level only rises, but every event triggers a recount.
    /// </summary>
    private void ChangedReputationLevel(RefreshShelterReputationEvent myEvent)
    {
        if(_maxReachedReputationLevel < myEvent.Level)
        {
            _maxReachedReputationLevel = myEvent.Level;
        }

        CountLeastTickets();
    }

    public bool AbleToBuyParcell()
    {
        return _expandTickets > 0;
    }
    
    /// <summary>
    /// Example: database 2, bonuses [1, 0, 2] and highest level 1 give 2 + 1 + 0 = 3; with 2 cells
    /// bought by the player, 1 ticket remains.
    /// </summary>
    private void CountLeastTickets()
     { 
        int ticketsAlreadyBoughtByPlayer = ExpandedParcellsByPlayerAmount();

        _expandTickets = HowManyTicketsShouldWeHave() - ticketsAlreadyBoughtByPlayer;
        
        _signalBus.Fire(new RefreshExpandInformationsEvent()
        {
            ExpandTickets = _expandTickets
        });
    }

    /// <summary>
    /// Cells flagged ExpandedAtStart are free and don't use up tickets.
    /// </summary>
    public int ExpandedParcellsByPlayerAmount()
    {
        return CurrParcells.Where(parcell => parcell.Owned && !parcell.ExpandedAtStart).Count();
    }

    private int HowManyTicketsShouldWeHave()
    {
        var tickets = _ticketsDatabase.AmountOfBoughtTickets(ShelterName);
         
        for (int i = 0; i < _additionalTicketsEveryLevel.Count; i++)
        {
            if (_maxReachedReputationLevel >= i)
            {
                tickets += _additionalTicketsEveryLevel[i];
            }
        }

        return tickets;
    }

    /// <summary>
    /// Column-major index: with gridSize.y 5, cell (2,3) maps to 3 + 2 * 5 = 13.
    /// </summary>
    private int GetID(Vector2Int gridPos)
    {
        return gridPos.y + gridPos.x * _gridSize.y;
    }
    
    /// <summary>
    /// World rectangle of one cell, using the area's position without rotation.
    /// </summary>
    private Bounds ParcellBoundaries(ParcellInfo parcell)
    {
        return new Bounds
        {
            MaxX = transform.position.x + Position(parcell.GridPos).x + _parcellSize.x/2,
            MinX = transform.position.x + Position(parcell.GridPos).x - _parcellSize.x/2,
            MaxZ = transform.position.z + Position(parcell.GridPos).z + _parcellSize.y/2,
            MinZ = transform.position.z + Position(parcell.GridPos).z - _parcellSize.y/2,
        };
    }

    /// <summary>
    /// Edges count as inside.
    /// </summary>
    private bool IsInsideBounds(Bounds bounds, Vector3 pos)
    {
        if (bounds.MaxX < pos.x)
            return false;

        if (bounds.MaxZ < pos.z)
            return false;
        
        if (bounds.MinX > pos.x)
            return false;
        
        if (bounds.MinZ > pos.z)
            return false;
        
        return true;
    }

    /// <summary>
    /// Destroys foliage children whose pivot lies within the cell, edges included, walking from the
    /// last child to the first.
    /// </summary>
    private void RemoveFoliageOnParcell(ParcellInfo parcell)
    {
        if (FoliageAround == null) return;
        if (Application.isPlaying == false) return;
        
        for (int i = FoliageAround.childCount - 1; i >= 0; i--)
        {
            if (IsInsideBounds(ParcellBoundaries(parcell), FoliageAround.GetChild(i).position))
            {
               Destroy(FoliageAround.GetChild(i).gameObject);
            }
        }
    }
}
