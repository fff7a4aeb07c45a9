/*
 * Sends a single text notification through the injected signal bus the first time a Player-tagged
 * object collides with this object; later collisions send nothing.
 */
using UnityEngine;
using Zenject;

public class Achievment : MonoBehaviour
{
	[SerializeField] private string _achievmentTxt = "Achievment \n Get out of here";
	[SerializeField] private bool _unlocked;
	[Inject] private readonly SignalBus _signalBus = null;

	void OnCollisionEnter (Collision collision)
	{
		if (_unlocked) {
			return;
		}

		if (!collision.gameObject.CompareTag ("Player")) {
			return;
		}
		_signalBus.Fire<SendNotificationEvent> (new SendNotificationEvent (_achievmentTxt, NotificationType.Text));
		_unlocked = true;
	}
}
