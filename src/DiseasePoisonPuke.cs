/*
 * Gives a sick animal repeated puking episodes. A repeating TimeToPuke timer, starting after 4
 * seconds, plays particles at the mouth, stops the animal's interaction and queues a puke action.
 * It skips the episode while the animal is held, on a station or in usable mode. Heal destroys the
 * effect and cancels the timer.
 */
using UnityEngine;
using Zenject;

public class DiseasePoisonPuke : Disease {
	
	[SerializeField] private float _pukeFrequency = 20f;
	[SerializeField] private PukeAction _pukeAction;
	[SerializeField] private Transform _pukeEffect;
	[Inject] private readonly AnimalInfo _animal;

	public override void FallSick() {
		base.FallSick();
		
		InvokeRepeating("TimeToPuke", 4f, _pukeFrequency);

		_pukeEffect.transform.parent = _animalInfo.Mouth.transform;
		_pukeEffect.transform.localPosition = Vector3.zero;
		_pukeEffect.transform.localScale = new Vector3(1, 1,1);
		_pukeEffect.transform.localRotation = default;
	}

	protected override void Heal() {
		Destroy(_pukeEffect.gameObject);
		
		CancelInvoke("TimeToPuke");
		
		base.Heal();
	}

	private void TimeToPuke() {
		if(_animal.Interaction.IsHeld())
			return;
			
		if(_animal.Interaction.IsOnSomeStation)
			return;

		if(_animal.Interaction.InUsableMode)
			return;
		
		// The particle system is looked up on the effect transform at every tick.
		_pukeEffect.GetComponent<ParticleSystem>().Play();
		_signalBus.Fire(new StopAnimalInteractionEvent {AnimalInfo = _animalInfo});
		_signalBus.Fire(new AddAnimalActionEvent {
			AnimalInfo = _animalInfo,
			Action	   = _pukeAction
		});
	}
}
