/*
 * Zenject-managed service that works out which configured DLCs the player owns. Initialize runs
 * once, asks SteamCommunicator about each DLC that is not built in, caches the owned ones in
 * _availableDLCs and logs them. The query methods call Initialize themselves, so they work even
 * before Zenject's initialization pass. Dispose clears the flag and the cache, so a later call
 * rebuilds both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[Serializable]
public class DLCManager : IInitializable, IDisposable
{
	[Inject] private readonly SteamCommunicator _communicator;
	[Inject] private readonly Logger _logger;
	
	[SerializeField] private DLC[] DLCs;
		
	private List<DLC> _availableDLCs = new List<DLC>();

	private bool _initalized;

	public List<DLC> AvailableDLCs => _availableDLCs;

	/// <summary>
	/// The _initalized guard makes the repeated calls from the query methods free after the first.
	/// </summary>
	public void Initialize() {
		if(_initalized)
			return;

		_initalized = true;
		
		// The flags must be updated before the list is rebuilt, because RefreshAvailableDLCList
		// filters on Available.
		CheckAvailableDLC();
			
		RefreshAvailableDLCList();
	}

	private void CheckAvailableDLC() {
		foreach(var t in DLCs) {
			t.ChangeAvailableness(DLCAvailableOnSteam(t));
		}
	}

	private bool DLCAvailableOnSteam(DLC dlc) {
		// Built-in DLCs count as owned without contacting Steam.
		if (dlc.BuiltIn) return true;
		
		return _communicator.GetDLC(dlc);
	}
	
	private void RefreshAvailableDLCList() {
		_availableDLCs.Clear();

		for(int i = 0; i < DLCs.Length; i++) {
			var temp = DLCs[i];
				
			if(DLCs[i].Available) {
				_availableDLCs.Add(temp);
			}
		}
		
		LogAvailableDLCs();
	}

	private void LogAvailableDLCs() {
		// Builds a numbered list. With two owned DLCs the text is "1. A", a newline, then "2. B",
		// with no trailing newline.
		string availableDLCs = string.Empty;

		for(int i = 0; i < _availableDLCs.Count; i++) {
			availableDLCs += $"{i + 1}. {_availableDLCs[i].DLCName}";
			if (i + 1 != _availableDLCs.Count) {
				availableDLCs += "\n";
			}
		}
		
		_logger.Log(LogType.Log, "Available DLCs", this, 
			$"Available DLCs Count: {_availableDLCs.Count}", 
			$"Available DLCs:\n{availableDLCs}");
	}

	public DLCName GetRandomAvailableDLC() {
		Initialize();
			
		// The integer overload of Random.Range excludes the upper bound, so the index stays within
		// the list. With no owned DLC, Count is 0 and the indexing throws.
		return _availableDLCs[UnityEngine.Random.Range(0, _availableDLCs.Count)].DLCName;
	}

	public bool IsDLCAvailable(DLCName name) {
		// Basic always counts as available, without initializing or asking Steam.
		if (name == DLCName.Basic) return true;
		
		Initialize();

		return GetAvailableDLCByName(name) != null;

	}

	public DLC GetAvailableDLCByName(DLCName name) {
		if(!_initalized)
			Initialize();
		for(int i = 0; i < _availableDLCs.Count; i++) {
			if(_availableDLCs[i].DLCName == name) {
				return _availableDLCs[i];
			}
		}
			
		return null;
	}
	
	public DLC GetDLC(DLCName name) {
		Initialize();

		foreach (DLC d in DLCs) {
			if (d.DLCName == name) {
				return d;
			}
		}
		// An unknown name is logged and falls back to the first configured DLC instead of
		// returning null.
		Debug.LogError($"There is no DLC with name: {name}");
		return DLCs[0];
	}

	public void Dispose() {
		_initalized = false;
		_availableDLCs.Clear();
	}
}
