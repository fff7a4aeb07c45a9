/*
 * Drives the on-screen tooltip for one interactable object by firing SignalBus events. These cover
 * the name, the left and right actions, the warning, additional info, the progress bar, the cursor
 * and the renderer or transform the tooltip follows. Stored fields such as the left option,
 * warning, cursor, progress and name key can be changed by other code and are sent on the next
 * ShowInfo. HideInfo clears every tooltip slot. The handler listens for ExitUsableModeEvent only
 * while enabled.
 */
using System;
using Zenject;
using UnityEngine;

public class ItemTooltipHandler : MonoBehaviour
{
	public ItemInfo ItemInfo => _itemInfo;

	[SerializeField]
	private CursorType _defaultCursor = CursorType.Pickup;

	[SerializeField]
	private string _leftOption = null;

	[SerializeField]
	private string _warning = null;

	[SerializeField]
	private Color _warningColor = Color.red;

	[SerializeField]
	private string _additionalInfo = null;

	[SerializeField]
	private bool _useTransformPosition = false;

	private ItemInfo _itemInfo = null;

	private Interactable _interactable = null;

	private CursorType _currCursor = CursorType.Pickup;
	private float _progress = -1;

	[Inject]
	private readonly SignalBus _signalBus;

	[Inject]
	private readonly PlayerHandle _player;

	private string _translationKey = "";

	private TranslationParameter[] _warningTranslationParams = null;

	/// <summary>
	/// ItemInfo may sit on a parent object, so the search falls back to the hierarchy above.
	/// </summary>
	private void Awake()
	{
		_itemInfo = GetComponent<ItemInfo>();
		if (_itemInfo == null)
		{
			_itemInfo = GetComponentInParent<ItemInfo>();
		}
	}

	private void Start()
	{
		ForceToInitialize(_interactable);
	}
	
	/// <summary>
	/// Searches for ItemInfo again if Awake found none, resets the cursor to its default and takes
	/// the name key from the item ID. Without an ItemInfo the name key stays empty.
	/// </summary>
	public void ForceToInitialize(Interactable interactable = null)
	{
		if (_interactable == null)
		{
			_interactable = GetComponent<Interactable>();
		}
		else
		{
			_interactable = interactable;
		}
		
		if (_itemInfo == null)
		{
			_itemInfo = GetComponent<ItemInfo>();
		}

		if (_itemInfo == null)
		{
			_itemInfo = GetComponentInParent<ItemInfo>();
		}

		_currCursor = _defaultCursor;

		if (!!_itemInfo)
		{
			_translationKey = TranslationKeys.GetItemNameKeyFromID(_itemInfo.ID);
		}
	}

	private void OnEnable()
	{
		_signalBus.Subscribe<ExitUsableModeEvent>(ExitUsableMode);
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<ExitUsableModeEvent>(ExitUsableMode);
	}

	public void UseMyTarget()
	{
		if (_interactable == null)
		{
			return;
		}

		// With _useTransformPosition set, the tooltip follows the transform instead of the
		// renderer; both cases use the interactable's world offset.
		if (_useTransformPosition)
		{
			_signalBus.Fire(new PassTooltipTargetEvent()
			{
				TargetByTransform = transform,
				WorldOffset = _interactable.WorldTooltipOffset
			});
		}
		else
		{
			_signalBus.Fire(new PassTooltipTargetEvent()
			{
				Target = _interactable.MyRenderer,
				WorldOffset = _interactable.WorldTooltipOffset
			});
		}
	}

	public void ShowCursor()
	{
		_signalBus.Fire(new ChangeCursorEvent() {Cursor = _currCursor});
	}

	public void ShowCursor(CursorType type)
	{
		_signalBus.Fire(new ChangeCursorEvent() {Cursor = type});
	}

	public void ShowDefaultName()
	{
		UseMyTarget();
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Name, _translationKey));
	}

	public void ShowInfo(TooltipType type, string text = "", Color color = default(Color),
		params TranslationParameter[] translationParameters)
	{
		// default(Color) stands for "no colour given" and becomes white, so transparent black
		// cannot be passed this way.
		if (color == default(Color))
		{
			color = Color.white;
		}
		
		// Left text goes through HandleLeftRightTooltip so the pick-up hint on the right is
		// updated with it.
		if (type == TooltipType.Left)
		{
			HandleLeftRightTooltip(text, color, translationParameters);
			return;
		}

		_signalBus.Fire(new SetTooltipEvent(type, text, color, translationParameters));
	}

	/// <summary>
	/// Rebuilds the whole tooltip from stored state: cursor, name, warning, last progress value and
	/// the left option in white.
	/// </summary>
	public void ShowInfo()
	{
		ShowCursor();
		ShowDefaultName();
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, _warning, _warningColor, _warningTranslationParams));
		_signalBus.Fire(new PassTooltipProgressBarEvent() {Progress = _progress});

		HandleLeftRightTooltip(_leftOption, Color.white);
	}

	public void HideInfo()
	{
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Left, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Name, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.Right, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.AdditionalInfo, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.LeftAdditional, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.RightAdditional, ""));
		_signalBus.Fire(new SetTooltipEvent(TooltipType.AnimalStatus, ""));
		_signalBus.Fire(new PassTooltipTargetEvent() {Target = null});
		// In usable mode the progress bar is kept; ExitUsableMode hides it when that event
		// arrives.
		if (!_player.UsableMode)
		{
			_signalBus.Fire(new PassTooltipProgressBarEvent() {Progress = -1});
		}

		ShowCursor(CursorType.Normal);
	}

	/// <summary>
	/// Without an interactable, both action slots are cleared. The pick-up hint appears only for
	/// pickable objects while the player holds nothing; otherwise this method leaves the right slot
	/// untouched.
	/// </summary>
	private void HandleLeftRightTooltip(string text, Color color, params TranslationParameter[] translationParameters)
	{
		if (_interactable == null)
		{
			_signalBus.Fire(new SetTooltipEvent(TooltipType.Right, ""));
			_signalBus.Fire(new SetTooltipEvent(TooltipType.Left, ""));
			return;
		}

		if (_interactable.Pickable && _player.HeldInteractable() == false)
		{
			_signalBus.Fire(new SetTooltipEvent(TooltipType.Right, TranslationKeys.PickUp));
		}

		_signalBus.Fire(new SetTooltipEvent(TooltipType.Left, text, color, translationParameters));
	}

	public void ShowAdditionalInfo()
	{
		// Fires only when text is set, so it never clears an additional-info line that is already
		// showing.
		if (_additionalInfo != "")
		{
			_signalBus.Fire(new SetTooltipEvent(TooltipType.AdditionalInfo, _additionalInfo));
		}
	}

	public void HideAdditionalInfo()
	{
		_signalBus.Fire(new SetTooltipEvent(TooltipType.AdditionalInfo, ""));
	}

	/// <summary>
	/// Always stores the value for the next ShowInfo, where -1 hides the bar. The event fires now
	/// only when show is true, and the tooltip can be retargeted first.
	/// </summary>
	public void SetProgressBar(float progress = -1f, bool show = false, bool useMyTarget = true)
	{
		_progress = progress;
		if (show)
		{
			if (useMyTarget)
			{
				UseMyTarget();
			}

			_signalBus.Fire(new PassTooltipProgressBarEvent() {Progress = progress});
		}
	}

	public void HideInfo(TooltipType type)
	{
		_signalBus.Fire(new SetTooltipEvent(type, ""));
	}

	public void SetLeftTooltip(string leftText)
	{
		_leftOption = leftText;
	}

	public void SetAdditionalInfoText(string info)
	{
		_additionalInfo = info;
	}

	/// <summary>
	/// The stored warning appears on the next ShowInfo, not immediately.
	/// </summary>
	public void SetWarningOnOver(string warning, Color color, params TranslationParameter[] parameters)
	{
		_warning = warning;
		_warningColor = color;
		_warningTranslationParams = parameters;
	}

	/// <summary>
	/// Without a colour the warning is white, as with the uncoloured SetTooltipEvent.
	/// </summary>
	public void SetWarningOnOver(string warning, params TranslationParameter[] parameters)
	{
		SetWarningOnOver(warning, Color.white, parameters);
	}

	/// <summary>
	/// A later ForceToInitialize on an object with ItemInfo replaces this key with the item's name
	/// key.
	/// </summary>
	public void ChangeName(string newName)
	{
		_translationKey = newName;
	}

	public void SetDefaultCursor()
	{
		_currCursor = _defaultCursor;
	}

	public void SetCursor(CursorType cursor)
	{
		_currCursor = cursor;
	}

	public void ExitUsableMode()
	{
		_signalBus.Fire(new PassTooltipProgressBarEvent() {Progress = -1});
	}

	/// <summary>
	/// Objects without ItemInfo report ItemID.ANY.
	/// </summary>
	public ItemID GetItemID()
	{
		if (!_itemInfo)
		{
			return ItemID.ANY;
		}

		return _itemInfo.ID;
	}
}
