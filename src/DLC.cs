/*
 * Serializable inspector entry for one DLC, holding its name, Steam app id and flags. DLCManager
 * sets Available at initialization, either from the built-in flag or from a Steam query.
 */
using Steamworks;
using UnityEngine;

[System.Serializable]
public class DLC
{
	[SerializeField] private DLCName _dlcName;
	[SerializeField] private AppId_t _appID = AppId_t.Invalid;
	[SerializeField] private bool _allowToLoadWithoutThis;
	[SerializeField] private bool _builtIn = false;
	[SerializeField] private bool _testInEditor;
	
	/// <summary>
	/// Written only through ChangeAvailableness. DLCManager reads it when it rebuilds its list of
	/// owned DLCs.
	/// </summary>
	public bool Available { get; private set; }
	public bool UnusedYet { get; private set; }

	public DLCName DLCName => _dlcName;
	public bool AllowToLoadWithoutThis => _allowToLoadWithoutThis;
	public bool BuiltIn => _builtIn;
	public bool TestInEditor => _testInEditor;
	public AppId_t AppID => _appID;

	public void AlreadyUsed() {
		UnusedYet = false;
	}
	
	public void ChangeAvailableness(bool available) {
		if(Available == available)
			return;
		Available = available;
	}
}
