/*
 * Shows each listed object only when the player owns its DLC. Unless _manageManually is set, every
 * enable refreshes all entries. When it is set, the caller controls visibility: Initialize hides
 * everything, and ShowObjects refreshes only the entries of one DLC. UpdateObjects and ShowObjects
 * skip null entries and log a missing manager or object.
 */
using System;
using UnityEngine;
using Zenject;

public class ShowDLCObjects : MonoBehaviour
{
	[Inject] private readonly DLCManager _dlcManager;
		
	[SerializeField] private bool _manageManually;
	[SerializeField] private DLCBlockade[] _dlcObjects;
	
	private void OnEnable() {
		if (_manageManually)
			return;
		
		UpdateObjects();
	}

	public void Initialize() {
		ToggleObjects(false);
	}

	private void UpdateObjects() {
		if (_dlcObjects == null) return;

		if (_dlcManager == null) {
			Debug.LogException(new Exception("DLC Manager is null in ShowDLCObjects."), this);
			return;
		}
		foreach(var obj in _dlcObjects) {
			if (obj == null) continue;

			if (obj.Object == null) {
				Debug.LogError($"Object to enable is null", gameObject);
				continue;
			}

			obj.Show(_dlcManager.IsDLCAvailable(obj.DLCName));
		}
	}

	private void ToggleObjects(bool enable) {
		foreach (DLCBlockade obj in _dlcObjects) {
			obj.Show(enable);
		}
	}

	public void ShowObjects(DLCName dlc) {
		if (_dlcObjects == null) return;

		if (_dlcManager == null) {
			Debug.LogException(new Exception("DLC Manager is null in ShowDLCObjects."), this);
			return;
		}
		foreach(var obj in _dlcObjects) {
			if (obj == null) continue;

			// Entries for other DLCs keep their current visibility.
			if (obj.DLCName != dlc) continue;

			obj.Show(_dlcManager.IsDLCAvailable(obj.DLCName));
		}
	}
}
