/*
 * A delivered box holding bought items grouped by ItemType. Use checks for headroom with a short
 * upward raycast, locks the player, plays the open animation and, after half a second, fires
 * OpenItemMenuEvent; an OpenItemMenuEvent with Enabled false closes it again. Items leave one unit
 * at a time through RemoveProduct, and the arrow object is hidden once no item types remain. The
 * first collision plays a drop sound and shows a sound indicator, which Use and OnDestroy hide.
 * Saving flattens the contents into parallel id and amount arrays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class Package : Interactable, ISaveLoad
{
    /// <summary>
    /// When set, OnToggleBuildMode skips the base build-mode handling.
    /// </summary>
    public bool Sending;
    [SerializeField] private Animator _animator;
    [SerializeField] private AudioSource _openningSource;
    [SerializeField] private Transform _raycastPoint;
    [SerializeField] private GameObject _arrowObj;

    [Inject] private readonly CourierManager _courierManager;
    [Inject] private readonly BuildMode _buildMode;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;
    [Inject] private readonly Logger _logger;

    /// <summary>
    /// Trigger names passed to the Animator.
    /// </summary>
    private string _open = "Open";
    private string _close = "Close";
    /// <summary>
    /// Prevents the close trigger from firing unless Use has opened this box.
    /// </summary>
    private bool _closed = true;

    /// <summary>
    /// Makes the drop sound and indicator happen once per instance.
    /// </summary>
    private bool _hitSoundPlayed;
    private Dictionary<ItemType, List<BoughtItem>> _items = new Dictionary<ItemType, List<BoughtItem>>();

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        // Applies the current build-mode state at wake, subject to the Sending check in the
        // override.
        OnToggleBuildMode(_buildMode.BuildModeEnabled);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _signalBus.Subscribe<OpenItemMenuEvent>(Animation);
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<OpenItemMenuEvent>(Animation);

        base.OnDisable();
    }

    private void OnDestroy()
    {
        _courierManager.RemovePackage(this);
        _signalBus.Fire(new HideSoundIndicatorEvent() { Transform = gameObject.transform });
    }

    void Update()
    {
        // Not clickable while the player holds something; Use also rejects a held interactable.
        Clickable = !_player.IsHolding();

        CheckArrow();
    }

    private void CheckArrow()
    {
        if (_arrowObj == null) return;
        if (!_arrowObj.activeSelf) return;
        // The arrow is only switched off here, once the dictionary is empty.
        if (_items.Count > 0) return;

        if (_arrowObj.activeSelf && _items.Count == 0)
        {
            _arrowObj.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (_hitSoundPlayed) return;

        _hitSoundPlayed = true;

        _openningSource.PlayOneShot(_audioClipDataBase.GetClip(SoundID.Delivery_Box_Drop));
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = gameObject.transform,
            IndicatorType = IndicatorType.Package,
            IndicatorImportance = IndicatorImportance.Normal,
            LifeSpan = 10f,
            IndicatorAnchorY = 1.5f
        });
    }

    public void SetItems(Dictionary<ItemType, List<BoughtItem>> items)
    {
        // Copies the outer dictionary only; the lists inside are shared with the caller's
        // dictionary.
        _items = new Dictionary<ItemType, List<BoughtItem>>(items);
    }

    private void Animation(OpenItemMenuEvent value)
    {
        // Acts only when the menu is being turned off and this box is open; other packages
        // receiving the event keep _closed true and ignore it.
        if (!value.Enabled && !_closed)
        {
            _closed = true;

            _animator.SetTrigger(_close);

            _signalBus.Fire(new ToggleTooltipEvent() { Enabled = true });
        }
    }

    private string GetPackageContentForLog()
    {
        string toLog = "Package content:";
        // Example output: "Package content:" followed by one line per item such as "<id> (x3)", or
        // " EMPTY" when nothing remains.
        if (GetBoughtItems().Count <= 0)
            return toLog += " EMPTY";

        foreach (BoughtItem item in GetBoughtItems())
        {
            toLog += $"\n{item.Id} (x{item.Amount})";
        }

        return toLog;
    }

    public void InteractionStarted()
    {
        _logger.Log(this, "Package has been OPENED", GetPackageContentForLog());
    }

    public void InteractionFinished()
    {
        _logger.Log(this, "Package has been CLOSED", GetPackageContentForLog());
    }

    private System.Collections.IEnumerator OpenPackage(PlayerHandle player)
    {
        _openningSource.clip = _audioClipDataBase.GetClip(SoundID.Package_Open);
        _openningSource.Play();

        // Half-second gap between the open sound and animation and the item menu appearing.
        yield return new WaitForSeconds(0.5f);

        _signalBus.Fire(new OpenItemMenuEvent() { Enabled = true, Player = player, Package = this });
        _signalBus.Fire(new ToggleTooltipEvent() { Enabled = false });
    }

    public override void Use()
    {
        if (_player.HeldInteractable() != null) return;

        if (!AbleToOpenPackage())
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NoSpaceToOpenPackage));
            return;
        }


        _player.LockInteractions();
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        _signalBus.Fire(new HideSoundIndicatorEvent() { Transform = gameObject.transform });

        _closed = false;

        _animator.SetTrigger(_open);

        StartCoroutine(OpenPackage(_player));
    }

    private bool AbleToOpenPackage()
    {
        // Any non-trigger collider on any layer (~0) within 0.4 units along _raycastPoint's up
        // axis blocks opening; the hit object's name is printed.
        if (Physics.Raycast(new Ray(_raycastPoint.position, _raycastPoint.up), out RaycastHit hit, 0.4f, ~0, QueryTriggerInteraction.Ignore))
        {
            print(hit.collider.gameObject.name);
            return false;
        }

        return true;
    }

    public void RemoveProduct(ItemType type, ItemID id)
    {
        if (!_items.ContainsKey(type)) return;

        var needToRemoveKey = false;

        // Iterates backwards so removing an entry does not skip the next one; every entry with
        // this id loses one unit and is removed at zero, e.g. Amount 1 becomes 0 and the entry
        // goes.
        for (int i = _items[type].Count - 1; i >= 0; i--)
        {
            if (_items[type][i].Id == id)
            {
                _items[type][i].Amount--;
                _logger.Log(this, $"Item \"{id}\" (Type: {type}) has been REMOVED from the package");

                if (_items[type][i].Amount <= 0)
                {
                    _items[type].Remove(_items[type][i]);
                    if (_items[type].Count == 0) needToRemoveKey = true;
                }
            }
        }

        // The type key is removed after the loop, once its list is empty, so the dictionary is not
        // changed while being indexed.
        if (needToRemoveKey) _items.Remove(type);
    }

    public void RemoveProduct(BoughtItem itemToRemove)
    {
        foreach (ItemType type in _items.Keys)
        {
            foreach (BoughtItem item in _items[type])
            {
                // Finds the type holding this item, then removes one unit of its id through the
                // other overload and returns.
                if (item == itemToRemove)
                {
                    RemoveProduct(type, itemToRemove.Id);
                    return;
                }
            }
        }

        // Reached only when no entry matched; passes whether any items remain to AbleToThrowOut.
        if (TryGetComponent(out AbleToThrowOut attO))
        {
            attO.ToggleMakeSureToThrowOut(_items.Count > 0);
        }
    }

    public override void OnPickUp()
    {
        // Passes whether any items remain to AbleToThrowOut, if present, before the base pickup
        // runs.
        if (TryGetComponent(out AbleToThrowOut attO))
        {
            attO.ToggleMakeSureToThrowOut(_items.Count > 0);
        }

        base.OnPickUp();
    }

    /// <summary>
    /// Flattens every type's list into one new list.
    /// </summary>
    public List<BoughtItem> GetBoughtItems() => _items.SelectMany(i => i.Value).ToList();

    public Dictionary<ItemType, List<BoughtItem>> GetDictionary() => _items;

    public SaveLoadInfo PassSaveInfo()
    {
        var saveInfo = new SaveLoadInfo();
        var allIds = new List<int>();
        var allAmounts = new List<int>();

        foreach (var itemType in _items.Keys)
        {
            foreach (var item in _items[itemType])
            {
                allIds.Add((int)item.Id);
                allAmounts.Add(item.Amount);
            }
        }

        // An empty package leaves both arrays unset, which LoadInfo treats as nothing to load.
        if (allIds.Count > 0)
        {
            saveInfo.IntArray_1 = allIds.ToArray();
            saveInfo.IntArray_2 = allAmounts.ToArray();
        }

        return saveInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        if (saveLoadInfo.IntArray_1 != null && saveLoadInfo.IntArray_1.Length != 0)
        {
            var items = new Dictionary<ItemType, List<BoughtItem>>();
            // IntArray_2 is read at the same index, so both arrays must have equal length; e.g.
            // ids [5, 7] with amounts [2, 1] give two items.
            for (var i = 0; i < saveLoadInfo.IntArray_1.Length; i++)
            {
                var boughtItem = new BoughtItem
                {
                    Id = (ItemID)saveLoadInfo.IntArray_1[i],
                    Cost = 0,
                    Amount = saveLoadInfo.IntArray_2[i]
                };
                // Every loaded item goes under ItemType.Decoration with Cost 0, since only ids and
                // amounts are saved.
                if (!items.ContainsKey(ItemType.Decoration))
                {
                    items.Add(ItemType.Decoration, new());
                }
                items[ItemType.Decoration].Add(boughtItem);
            }

            // With nothing saved, the current contents are kept.
            SetItems(items);
        }
    }

    public override void OnToggleBuildMode(bool enabled)
    {
        // A package that is being sent ignores build-mode toggles.
        if (Sending) return;

        base.OnToggleBuildMode(enabled);
    }
}
