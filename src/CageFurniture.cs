/*
 * Cage furniture that turns on random decoration objects once, records the picks so a load can
 * restore them, and passes cage state through its Cage component. Randomizing runs on placement
 * from the build menu or through MyBuildingDraggedFromBuildMode, and a flag stops it from running
 * again, including after a load. The save data holds one count per decoration group plus a flat
 * list of chosen indexes. Moving or demolishing can be blocked by animals, a reservation or a cage
 * shortage.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CageFurniture : Furniture, ISaveLoad
{
    [Inject] private readonly ShelterDatabase _shelterDatabase;

    [SerializeField] private List<EnableRandomGameObjects> _decorations = new List<EnableRandomGameObjects>();
    [SerializeField] private List<EnableRandomGameObjects> _interactableDecorations = new List<EnableRandomGameObjects>();
    [SerializeField] private Cage _cage = default;

    /// <summary>
    /// Set after randomizing or loading; while it is true, neither randomize method changes
    /// anything.
    /// </summary>
    private bool _enabledDecorations;

    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();

    protected void Awake()
    {
        _cage.InsertItemInfo(_info);
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void DragFromBuildMenu(int cost)
    {
        base.DragFromBuildMenu(cost);
        MyBuildingDraggedFromBuildMode();
        _enabledDecorations = true;
    }

    public override void MyBuildingDraggedFromBuildMode()
    {
        RandomizeDecorations();
        RandomizeInteractables();
        _enabledDecorations = true;
    }

    /// <summary>
    /// Each object returned in Item2 is linked to this furniture. These picks are not written to
    /// the save data.
    /// </summary>
    private void RandomizeInteractables()
    {
        if (_enabledDecorations)
        {
            return;
        }
        foreach (var decoration in _interactableDecorations)
        {
            var enabeldGameObjects = decoration.EnableRandomObjects(true);

            foreach (var gameobject in enabeldGameObjects.Item2)
            {
                gameobject.InjectToFurniture(this);
            }
        }
    }

    /// <summary>
    /// Flattens the picks. For example, groups choosing {2, 5}, nothing, and {1} save counts {2, 0,
    /// 1} and indexes {2, 5, 1}.
    /// </summary>
    private void RandomizeDecorations()
    {
        if (_enabledDecorations)
        {
            return;
        }
        List<int> lengths = new List<int>();

        List<int> listToSave = new List<int>();
        for (int i = 0; i < _decorations.Count; i++)
        {
            var tuple = _decorations[i].EnableRandomObjects(false);
            var randomIndexes = tuple.Item1;
            // A group that returns no indexes is saved with a count of zero, so later groups stay
            // aligned with _decorations when loading.
            if (randomIndexes == null)
            {
                lengths.Add(0);
                continue;
            }

            lengths.Add(randomIndexes.Count);
            for (int j = 0; j < randomIndexes.Count; j++)
            {
                listToSave.Add(randomIndexes[j]);
            }
        }

        _saveLoadInfo.IntArray_1 = lengths.ToArray();
        _saveLoadInfo.IntArray_2 = listToSave.ToArray();
    }

    /// <summary>
    /// Disables every decoration, then rebuilds each group by taking its count of indexes from the
    /// flat list: counts {2, 0, 1} give {2, 5}, an empty array and {1}. Indexes are consumed even
    /// for counts beyond the configured groups, so the position stays in step. The loaded object is
    /// kept, so the next save writes the same picks.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        if (_cage == null)
        {
            return;
        }

        if (saveLoadInfo == null)
        {
            return;
        }
        _cage.LoadInfo(saveLoadInfo);

        foreach (var decoraction in _interactableDecorations)
        {
            if (decoraction == null)
            {
                continue;
            }

            decoraction.DisableAll();
        }

        foreach (var decoraction in _decorations)
        {
            if (decoraction == null)
            {
                continue;
            }

            decoraction.DisableAll();
        }
        if (saveLoadInfo.IntArray_1 == null)
        {
            return;
        }

        if (saveLoadInfo.IntArray_2 == null)
        {
            return;
        }

        int currentIndex = 0;

        for (int i = 0; i < saveLoadInfo.IntArray_1.Length; i++)
        {
            int[] intArray = new int[saveLoadInfo.IntArray_1[i]];

            for (int j = 0; j < saveLoadInfo.IntArray_1[i]; j++)
            {
                intArray[j] = saveLoadInfo.IntArray_2[currentIndex];
                currentIndex++;
            }

            if (_decorations.Count == 0 || _decorations.Count <= i)
            {
                continue;
            }

            _decorations[i].EnableObjects(intArray);
        }

        _enabledDecorations = true;
        _saveLoadInfo = saveLoadInfo;
    }



    /// <summary>
    /// Fills the cage's data into the held save object and returns that same instance.
    /// </summary>
    public SaveLoadInfo PassSaveInfo()
    {
        _cage.GetInfo(_saveLoadInfo);
        return _saveLoadInfo;
    }


    /// <summary>
    /// Any child of the default items parent tagged as an animal blocks the move.
    /// </summary>
    public override bool DoAnimalsBlockMove(bool notification = true)
    {
        for (int i = 0; i < DefaultItemsParent().childCount; i++)
        {
            if (DefaultItemsParent().GetChild(i).CompareTag(Tags.Animal))
            {
                if (notification)
                {
                    _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishNotEnoughCages));
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Blocks demolition when the shelter would lack cages of this function type or when this cage
    /// is reserved, each with its own notification.
    /// </summary>
    public override bool DoAnimalsBlockDemolishion(bool notification = true)
    {
        if (!_shelterDatabase.IsEnoughCagesForAnimals(_cage.FunctionType))
        {
            if (notification)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishNotEnoughCages));
            }

            return true;
        }

        if (_cage.IsReserved)
        {
            if (notification)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishCageTaken));
            }

            return true;
        }

        return _cage.IsReserved;
    }
}
