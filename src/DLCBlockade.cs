/*
 * Serializable pairing of a DLC name with a scene object. Block and Show toggle that object, and
 * log an error instead of acting when it is unassigned.
 */
using UnityEngine;

[System.Serializable]
public class DLCBlockade
{
	[SerializeField] private DLCName _dlcName;
	[SerializeField] private GameObject _icon;

	public GameObject Object => _icon;
	
	public DLCName DLCName => _dlcName;

	/// <summary>
	/// True only when the given name equals this entry's DLC name; ownership is not queried here.
	/// </summary>
	public bool IsAvailable(DLCName name) {
		return _dlcName == name;
	}

	public void Block() {
		if (_icon == null) {
			Debug.LogError($"Object to show in {_dlcName} DLC is null");
			return;
		}
		_icon.SetActive(true);
	}
	
	public void Show(bool show) {
		if (_icon == null) {
			Debug.LogError($"Object to show in {_dlcName} DLC is null");
			return;
		}
		_icon.SetActive(show);
	}
}
