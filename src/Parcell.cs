/*
 * Represents one buyable plot of ground in the scene. The NewExpandArea passed to Initialize is
 * asked whether a purchase is allowed before a click leads to a confirmation prompt. Confirming
 * plays the buy effects and raises the Buy event; OnBought switches the visuals to the owned
 * state. The expand marker, its valid or invalid material, border walls and outlines are toggled
 * from build-mode signals and from the public setters.
 */
using System.Collections.Generic;
using Knife.HDRPOutline.Core;
using UnityEngine;
using Zenject;

[System.Serializable]
public class Parcell : MonoBehaviour, IBuildModeSelectable
{
    [Inject]
    private readonly SignalBus _signalBus;

    [Header("Main")]
    [SerializeField] private GameObject _owned;
    [SerializeField] private GameObject _ableToExpand;
    [SerializeField] private GameObject _blockBuildings;
    [SerializeField] private PlaceableEffects _effectOnBuy;

    [Header("Walls")]
    [SerializeField] private GameObject _forwardWall;
    [SerializeField] private GameObject _rightWall;
    [SerializeField] private GameObject _backWall;
    [SerializeField] private GameObject _leftWall;
    [SerializeField] private MeshRenderer _mesh;
    [SerializeField] private Material _validMaterial;
    [SerializeField] private Material _invalidMaterial;
    [Header("Oultlines")]
    [SerializeField] private List<OutlineObject> _outlines = new List<OutlineObject>();
    private NewExpandArea _expandArea;

    public bool Owned { get; private set; }
    public bool AbleToExpand { get; private set; }

    public SimpleEvent Buy { get; set; }

    public bool NotHiglightable { get; set; }
    public bool IsHighlighted { get; set; }

    private void OnEnable()
    {
        _signalBus.Subscribe<BuildModeChangedEvent>(BuildModeChanged);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(BuildModeChanged);
    }

    public void Initialize(NewExpandArea area)
    {
        _expandArea = area;
        Owned = false;
        _owned.SetActive(false);
        _ableToExpand.SetActive(false);
        // An unbought plot keeps _blockBuildings active until OnBought turns it off.
        _blockBuildings.SetActive(true);
    }
    public void OnBought()
    {
        _owned.SetActive(true);
        _ableToExpand.SetActive(false);
        _blockBuildings.SetActive(false);
        Owned = true;
    }
    public void Click()
    {
        TryBuy();
    }

    private void TryBuy()
    {
        if (Owned)
            return;

        // When no purchase is available, the player gets a notification instead of the
        // confirmation prompt.
        if (!_expandArea.AbleToBuyParcell())
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NoExpandTickets));
            return;
        }
        // The purchase goes ahead only if the player confirms; OnBuy is passed as the positive
        // action.
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.AskExpandTerrainTitle,
            NotificationKey = TranslationKeys.AskExpandTerrain,
            PositiveAction = OnBuy
        });
    }


    private void OnBuy()
    {
        _effectOnBuy.Sell();
        _effectOnBuy.SellAdditionalEffects();

        // OnBuy does not mark the plot owned; Owned changes only through OnBought.
        Buy?.Invoke();
    }
    public void SetAbleToExpand(bool ableToExpand)
    {
        AbleToExpand = ableToExpand;
        _ableToExpand.SetActive(ableToExpand);
        // _expandArea is null before Initialize, and in that case the material is left unchanged.
        if (_expandArea)
            _mesh.sharedMaterial = _expandArea.AbleToBuyParcell() ? _validMaterial : _invalidMaterial;

    }
    public void ToggleWall(Vector2Int dir, bool enable)
    {
        // Each axis is checked separately, so a direction such as (1,1) toggles both the right and
        // forward walls, and (0,0) toggles none.
        if (dir.x == 1)
            _rightWall.SetActive(enable);
        if (dir.x == -1)
            _leftWall.SetActive(enable);
        if (dir.y == 1)
            _forwardWall.SetActive(enable);
        if (dir.y == -1)
            _backWall.SetActive(enable);
    }

    public void Highlight()
    {
        // The outline is green when the area currently allows a purchase and red otherwise.
        ToggleOutlines(true, _expandArea.AbleToBuyParcell() ? Color.green : Color.red);
        IsHighlighted = true;
    }

    public void Unhighlight()
    {
        ToggleOutlines(false);
        IsHighlighted = false;
    }
    private void ToggleOutlines(bool enable, Color color = default)
    {
        _outlines.ForEach(outline =>
        {
            // Null entries in the outline list are skipped.
            if (outline == null)
                return;
            outline.enabled = enable;
            outline.Color = color;
        }
        );

    }
    private void BuildModeChanged(BuildModeChangedEvent myEvent)
    {
        // The expand marker shows in build mode only for unowned plots flagged as expandable.
        bool active = myEvent.Mode != BuildModeState.Off && !Owned && AbleToExpand;
        // Returns early when the marker already matches, so the material is recomputed only when
        // the marker switches on.
        if (_ableToExpand.activeInHierarchy == active)
            return;

        if (active == true)
            _mesh.sharedMaterial = _expandArea.AbleToBuyParcell() ? _validMaterial : _invalidMaterial;

        _ableToExpand.SetActive(active);

    }

    /// <summary>
    /// These are the build-mode marker's conditions without the mode check: only an unowned plot
    /// flagged as expandable can be highlighted.
    /// </summary>
    public bool AbleToHighlight()
    {
        if (Owned)
            return false;

        if (!AbleToExpand)
            return false;

        return true;
    }
}
