/*
 * Shows tutorial popups one at a time. PassActionEvent signals are matched against each popup's
 * triggers, and the index of the matching popup is queued. Update counts down that popup's delay
 * and opens it when nothing else is showing, the player isn't in usable mode and game time isn't
 * stopped. Opening pauses the game and blocks the player. Close only fires the Hide animation;
 * HidingDone then undoes the blocking, marks the popup shown and moves on to the next queued one.
 * Shown flags are saved and loaded as a bool array matched to _popups by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Sirenix.OdinInspector;

using UnityEngine;

using Zenject;

public class PopupSystem : MonoBehaviour
{
	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly InputData _input;
	[Inject] private readonly PlayerHandle _player;
	[Inject] private readonly GameTimeController _timeController;
	[Inject] private readonly GameplaySettings _gameplaySettings;
	[Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
	[Inject] private readonly DLCManager _dlcManager;

	/// <summary>
	/// Both welcome IDs are indexes into _popups.
	/// </summary>
	[SerializeField, Required, FoldoutGroup("Helpers")] private int _welcomePopupId = 0;
	[SerializeField, Required, FoldoutGroup("Helpers")] private int _prologueWelcomePopupID = 1;
	[SerializeField, Required, FoldoutGroup("Helpers")] private Popup[] _popups;
	[SerializeField, Required, FoldoutGroup("Helpers")] private Animator _animator;

	private Popup _currentPopup;
	private bool _showing = false;
	private float _timer;
	/// <summary>
	/// Holds indexes into _popups; duplicates are possible, and entries already shown are skipped
	/// when dequeued.
	/// </summary>
	private readonly Queue<int> _queuedPopupsID = new Queue<int>();

	const string _show = "Show";
	const string _hide = "Hide";

	void Awake()
	{
		if (_gameplaySettings.ShowPopups)
		{
			_queuedPopupsID.Enqueue(_gameplaySettings.IsPrologue ? _prologueWelcomePopupID : _welcomePopupId);
		}
	}

	void Start()
	{
		foreach (Popup popup in _popups)
		{
			popup.Panel.SetActive(false);
		}
		// Popups already in the queue and final popups don't count as pending here.
		if (GetIDOfFirstNotShownPopup() == -1)
		{
			_signalBus.Fire(new PassActionEvent { Action = PlayerAction.AllPopupsShowned });
		}
	}

	private void OnEnable()
	{
		_signalBus.Subscribe<PassActionEvent>(AddPopupToQueue);
		_signalBus.Subscribe<SaveGameEvent>(SaveGame);
		_signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<PassActionEvent>(AddPopupToQueue);
		_signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
		_signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
	}

	void LoadGame()
	{
		if (_saveLoadGameManager.SaveData.PopupSave == null || _saveLoadGameManager.SaveData.PopupSave.Shown == null)
		{
			return;
		}
		// A saved array of a different length is ignored as a whole, because its indexes could not
		// be matched to _popups.
		if (_saveLoadGameManager.SaveData.PopupSave.Shown.Length != _popups.Length)
		{
			return;
		}
		for (int i = 0; i < _saveLoadGameManager.SaveData.PopupSave.Shown.Length; i++)
		{
			_popups[i].AlreadyShown = _saveLoadGameManager.SaveData.PopupSave.Shown[i];
			_signalBus.Fire(new UnlockEncyclopediaArticle
			{
				UnlockedArticleType = _popups[i].RelatedEncyclopediaArticle
			});
		}
	}

	void SaveGame()
	{
		if (_popups == null || _popups.Length == 0)
		{
			// A null array makes LoadGame return early.
			_saveLoadGameManager.SaveData.PopupSave.Shown = null;
			return;
		}
		_saveLoadGameManager.SaveData.PopupSave.Shown = new bool[_popups.Length];
		for (int i = 0; i < _popups.Length; i++)
		{
			_saveLoadGameManager.SaveData.PopupSave.Shown[i] = _popups[i].AlreadyShown;
		}
	}

	public void Close()
	{
		// The close finishes in HidingDone, which does all the cleanup.
		_animator.SetTrigger(_hide);
	}

	public void HidingDone()
	{
		_signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = true });
		_signalBus.Fire(new PauseEvent { PauseGame = false, caller = this });
		_signalBus.Fire(new RestorePreviousInteractionLockStateEvent());
		_signalBus.Fire(new BlockPlayerEvent(false, this, true));
		if (_player.HeldInteractable() != null)
		{
			_player.PressedToDrop();
		}
		// _currentPopup is cleared before ShowQueuedPopup, so the next queued popup can take its
		// place and start its delay.
		_showing = false;
		_currentPopup.Panel.SetActive(false);
		_currentPopup.AlreadyShown = true;
		_currentPopup = null;
		ShowQueuedPopup();
		if (GetIDOfFirstNotShownPopup() == -1)
		{
			_signalBus.Fire(new PassActionEvent { Action = PlayerAction.AllPopupsShowned });
		}
	}

	public bool IsArticleUnlocked(EncyclopediaArticleType article)
	{
		Popup popup = _popups.ToList().Find(p => p.RelatedEncyclopediaArticle == article);
		if (popup == null) return true; // You can read non-existing articles
		return popup.AlreadyShown;
	}

	void Update()
	{
		ProcessInput();
		TryShowPopup();
	}

	void ProcessInput()
	{
		if (_showing && _input.ExitUIPressed)
		{
			// Final popups can't be dismissed with the exit input.
			if (_currentPopup != null && !_currentPopup.IsFinal)
			{
				Close();
			}
		}
	}

	void ShowQueuedPopup()
	{
		if (_queuedPopupsID.Count > 0)
		{
			// Entries already shown are skipped by recursion; with a queue of [3, 5] where popup 3
			// is shown, popup 5 becomes current.
			_currentPopup = _popups[_queuedPopupsID.Dequeue()];
			if (_currentPopup.AlreadyShown)
			{
				_currentPopup = null;
				ShowQueuedPopup();
				return;
			}
			ResetDelay(_currentPopup);
			return;
		}
	}

	void AddPopupToQueue(PassActionEvent action)
	{
		int tutorialIndex = GetPopupsActionIndex(action);
		if (tutorialIndex >= 0 && tutorialIndex < _popups.Length)
		{
			// With popups turned off, the popup is marked shown and its article unlocked at once,
			// without being queued.
			if (!_gameplaySettings.ShowPopups)
			{
				_popups[tutorialIndex].AlreadyShown = true;
				_signalBus.Fire(new UnlockEncyclopediaArticle { UnlockedArticleType = _popups[tutorialIndex].RelatedEncyclopediaArticle });
				return;
			}
			_queuedPopupsID.Enqueue(tutorialIndex);
		}
	}

	void Open(Popup popup)
	{
		_signalBus.Fire(new PauseEvent { PauseGame = true, caller = this });
		_signalBus.Fire(new BlockPlayerEvent(true, this, false));
		_signalBus.Fire(new ToggleInteractionEvent { Lock = true });
		_signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = false });
		_signalBus.Fire(new UnlockEncyclopediaArticle { UnlockedArticleType = popup.RelatedEncyclopediaArticle });
		_showing = true;
		_currentPopup = popup;
		popup.Panel.SetActive(true);
		_animator.SetTrigger(_show);
	}

	void ResetDelay(Popup popup)
	{
		_timer = popup.ShowDelay;
	}

	/// <summary>
	/// Showing a popup takes two passes. First, ShowQueuedPopup picks the popup and sets _timer to
	/// its ShowDelay. Once _timer reaches zero, Open shows it, so a ShowDelay of 2 means about two
	/// seconds of frames. While a popup is showing, CantShowPopup keeps Open from running again.
	/// </summary>
	void TryShowPopup()
	{
		if (_timer > 0)
		{
			_timer -= Time.deltaTime;
			return;
		}
		if (CanShowPopup())
		{
			if (_currentPopup == null)
			{
				ShowQueuedPopup();
			}
			else
			{
				Open(_currentPopup);
			}
		}
	}

	int GetPopupsActionIndex(PassActionEvent action)
	{
		// Only the first popup whose trigger matches decides. If that popup is already shown,
		// excluded in the prologue or needs a missing DLC, -1 is returned without checking later
		// popups.
		for (int i = 0; i < _popups.Length; i++)
		{
			if (DoesActionMatchAnyTrigger(action, _popups[i].Triggers))
			{
				if (_popups[i].AlreadyShown)
				{
					return -1;
				}
				if (_gameplaySettings.IsPrologue && _popups[i].UnavailableInPrologue)
				{
					return -1;
				}
				if (!_dlcManager.IsDLCAvailable(_popups[i].DLC))
				{
					return -1;
				}
				return i;
			}
		}
		return -1;
	}

	bool DoesActionMatchAnyTrigger(PassActionEvent action, Trigger[] triggers)
	{
		for (int i = 0; i < triggers.Length; i++)
		{
			if (triggers[i].Action == action.Action)
			{
				// A trigger ItemID of ANY or 0 matches any item.
				if (triggers[i].ItemID == ItemID.ANY || (int)triggers[i].ItemID == 0 || triggers[i].ItemID == action.Id)
				{
					return true;
				}
			}
		}
		return false;
	}

	int GetIDOfFirstNotShownPopup()
	{
		for (int i = 0; i < _popups.Length; i++)
		{
			if (!_popups[i].AlreadyShown && !_popups[i].IsFinal && !_queuedPopupsID.Contains(i))
			{
				if (!_gameplaySettings.IsPrologue || !_popups[i].UnavailableInPrologue)
				{
					// A candidate whose DLC is unavailable ends the search with -1 rather than
					// moving on to the next popup.
					if (!_dlcManager.IsDLCAvailable(_popups[i].DLC)) return -1;
					return i;
				}
			}
		}
		return -1;
	}

	bool CanShowPopup()
	{
		return !CantShowPopup();
	}

	bool CantShowPopup()
	{
		if (_showing) return true;
		if (_player.UsableMode) return true;
		if (_timeController.TimeIsStopped()) return true;
		return false;
	}

	[Serializable]
	class Trigger
	{
		public PlayerAction Action;
		public ItemID ItemID;
	}

	/// <summary>
	/// Popup setup is edited in the Inspector; AlreadyShown also changes at runtime and is saved.
	/// </summary>
	[Serializable]
	class Popup
	{
		public GameObject Panel;
		public Trigger[] Triggers;
		public float ShowDelay;
		public bool UnavailableInPrologue;
		public bool AlreadyShown;
		public bool IsFinal;
		public DLCName DLC;
		public EncyclopediaArticleType RelatedEncyclopediaArticle;
	}
}
