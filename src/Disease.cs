/*
 * Base component for an animal's illness. FallSick marks that medicine is needed and, if spreading
 * is enabled, starts a timer that periodically tries to infect nearby animals. Each ApplyMedicine
 * made while medicine is needed counts a dose, fires a signal and schedules LetWantDrug to make
 * the need return after a delay. Once enough doses are counted, Heal fires a healed signal and
 * destroys the object. Medicine given while not needed fires a too-early signal instead.
 * Subclasses override FallSick and Heal to add and remove visuals.
 */
using UnityEngine;
using Zenject;

public class Disease : MonoBehaviour {
	[Header("Spread")]
	[SerializeField] private bool _maySpread;

	[SerializeField] private float _spreadRadius  = 4f;
	[SerializeField] private float _frequencyOfSpread = 30f;
	[SerializeField] private LayerMask _animalLayerMask = 1;
	[SerializeField, Range(0f, 1f)] private float _chanceToInfect = 0.7f;

	[Zenject.Inject] protected readonly SignalBus _signalBus;
	[Zenject.Inject] protected readonly AnimalInfo _animalInfo;

	public bool SideEffects = true;
	public float HealthDecline = 0.2f;
	public bool NeedMed = true;
	[Range(1, 50)] public int HealthReduction = 25;

	[Header("Main")]
	public Diseases DiseaseType;
	public Medicine NeededMedication;

	[SerializeField] public float _prefFrequencyOfApplyingMeds = 60f;
	[SerializeField, Range(1, 10)] private int _reqAmountOfApplyingMed = 1;
	protected int _amountOfAppliedMeds;


	public virtual void FallSick() {
		NeedMed = true;
		// IsInvoking stops a second repeating Spread timer from stacking when FallSick runs again.
		if (_maySpread && !IsInvoking("Spread")) {
			InvokeRepeating("Spread", _frequencyOfSpread, _frequencyOfSpread);
		}
	}

	private void Spread() {
		Collider[] colliders = Physics.OverlapSphere(transform.position, _spreadRadius, _animalLayerMask);
			
		foreach(Collider collider in colliders) {
			AnimalInfo animalInfo = collider.gameObject.GetComponent<AnimalInfo>();
			// Skips colliders without AnimalInfo and this disease's own animal. Every other animal
			// in range rolls independently, so with a chance of 0.7 about seven in ten are
			// infected per tick.
			if(animalInfo && animalInfo != _animalInfo && Random.value <= _chanceToInfect) {
				animalInfo.DiseasesController.AddDisease(DiseaseType);
				print(animalInfo.Name + " got " + DiseaseType + " from " + _animalInfo.Name);
			}
		}
	}

	/// <summary>
	/// Restores the saved dose count and need state. If medicine was not needed, the timer that
	/// brings the need back starts again with the full _prefFrequencyOfApplyingMeds delay.
	/// </summary>
	public virtual void SetInfoOnLoad(int amountOfAppliedMeds, bool needMed) {
		_amountOfAppliedMeds = amountOfAppliedMeds;
		NeedMed = needMed;

		if(!NeedMed)
			Invoke("LetWantDrug", _prefFrequencyOfApplyingMeds);
	}

	public virtual void ApplyMedicine() {
		if(NeedMed) {
			NeedMed = false;
			_amountOfAppliedMeds++;
			GoodMedApplied();
			Invoke("LetWantDrug", _prefFrequencyOfApplyingMeds);
			
			// With a requirement of 3, the third well-timed dose heals.
			if(_amountOfAppliedMeds >= _reqAmountOfApplyingMed) {
				Heal();
			}
		}
		else {
			MedAppliedToEarly();
		}
	}

    protected virtual void GoodMedApplied() {
	    _signalBus.Fire(new GoodMedAppliedEvent());
	}
    protected virtual void MedAppliedToEarly() {
	    // Too-early doses fire nothing when SideEffects is off.
	    if (!SideEffects) return;
	    
	    _signalBus.Fire(new AppliedMedTooEarlyEvent());
	}

	protected virtual void Heal() {
		_signalBus.Fire(new DiseaseHealedEvent {Disease = this});

		Destroy(gameObject);
	}
	protected void LetWantDrug() { 
		NeedMed = true; 
	}
	public bool GetNeedMedInfo() { 
		return NeedMed; 
	}

	public int GetAmountOfAppliedMeds() {
		return _amountOfAppliedMeds;
	}

	public Diseases GetDiseaseType() {
		return DiseaseType;
	}

	public void HealDisease() {
		Heal();
	}
}
