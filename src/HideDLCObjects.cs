/*
 * Each time the object is enabled, hides every listed blockade object whose DLC the player owns.
 * Objects for missing DLCs are left as they are.
 */
using UnityEngine;
using Zenject;

public class HideDLCObjects : MonoBehaviour
{
	[Inject] private DLCManager _dlcManager;
	
	[SerializeField] private DLCBlockade[] _dlcObjects;
	
	private void OnEnable()
	{
		UpdateObjects();
	}

	private void UpdateObjects() {
		foreach(var obj in _dlcObjects) {
			if(_dlcManager.IsDLCAvailable(obj.DLCName)) {
				obj.Show(false);
			}
		}
	}
}
