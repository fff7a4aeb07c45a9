/*
 * Gives a sick animal repeated diarrhea episodes. After FallSick, a repeating timer (first after 4
 * seconds, then every _releaseFrequency seconds) plays the effect, stops the animal's current
 * interaction and queues a diarrhea action through the signal bus. Episodes are skipped while the
 * animal is held, on a station or in usable mode. Heal cancels the timer and destroys the effect
 * objects.
 */
using UnityEngine;
using Zenject;

public class DiseasePoisonDiarrhea : Disease {
	
	[SerializeField] private float _releaseFrequency = 20f;
	[SerializeField] private DiarrheaAction _diarrheaAction;
	[SerializeField] private ParticleSystem _diarrheaEffect;
	[SerializeField] private Transform _diarrheaParent;
	[Inject] private readonly AnimalInfo _animal;

	public override void FallSick() {
		base.FallSick();
		
		InvokeRepeating("TimeToRelease", 4f, _releaseFrequency);

		_diarrheaParent.transform.parent = _animalInfo.PoopPoint.transform;
		_diarrheaParent.transform.localPosition = Vector3.zero;
		_diarrheaParent.transform.localScale = new Vector3(1, 1,1);
		_diarrheaParent.transform.localRotation = default;
	}

	protected override void Heal() {
		Destroy(_diarrheaEffect);
		Destroy(_diarrheaParent.gameObject);
		
		// Stops further TimeToRelease calls before the base Heal destroys the object.
		CancelInvoke("TimeToRelease");
		
		base.Heal();
	}

	private void TimeToRelease() {
		if(_animal.Interaction.IsHeld())
			return;
			
		if(_animal.Interaction.IsOnSomeStation)
			return;
			
		if(_animal.Interaction.InUsableMode)
			return;
		
		_diarrheaEffect.Play();
		_signalBus.Fire(new StopAnimalInteractionEvent {AnimalInfo = _animalInfo});
		_signalBus.Fire(new AddAnimalActionEvent {
			AnimalInfo = _animalInfo,
			Action	   = _diarrheaAction
		});
	}
}
