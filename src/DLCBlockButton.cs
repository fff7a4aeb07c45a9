/*
 * Each time the object is enabled, locks a UI button behind a DLC. It finds the button (assigned,
 * on this object, or on the parent). When the DLC is missing, it either shows a blockade and
 * disables interaction or hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DLCBlockButton : MonoBehaviour
{
	[SerializeField] private DLCName DLC;
	[SerializeField] private Button _optionalButton;
	[SerializeField] private GameObject _optionalBlockade;
	[SerializeField] private bool _disableGameObjectOfButton;
	[SerializeField] private bool _disableIfDLCPresent;
	[Inject] private readonly DLCManager DLCManager;
	
	private void OnEnable()
	{
		// With _disableIfDLCPresent, an owned DLC hides this object and none of the button logic
		// runs.
		if ( _disableIfDLCPresent && DLCManager.IsDLCAvailable(DLC))
		{
			gameObject.SetActive(false);
			return;
		}
			
			
		if(_optionalButton == null)
			_optionalButton = GetComponent<Button>();
			
		if(_optionalButton == null)
			_optionalButton = transform.parent.GetComponent<Button>();
			
		if(_optionalButton == null)
			return;
			
		if(!DLCManager.IsDLCAvailable(DLC)) {
			if(_optionalBlockade)
				_optionalBlockade.SetActive(true);
			// When the DLC is absent, _disableGameObjectOfButton chooses between greying the
			// button out and deactivating this object.
			if(!_disableGameObjectOfButton)
				_optionalButton.interactable = false;
			else
				gameObject.SetActive(false);
		}
		else {
			if(_optionalBlockade)
				_optionalBlockade.SetActive(false);
		}
	}
}
