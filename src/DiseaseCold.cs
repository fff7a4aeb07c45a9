/*
 * While sick, attaches a snot particle object to the animal's nose, and destroys it when healed.
 */
using UnityEngine;

public class DiseaseCold : Disease {
	[SerializeField] private GameObject _snotParticles;
	
	public override void FallSick() {
		base.FallSick();

		// After reparenting, the position is zeroed so the particles sit at the nose origin.
		_snotParticles.transform.parent = _animalInfo.Nose.transform;
		_snotParticles.transform.localPosition = Vector3.zero;
		_snotParticles.transform.rotation = default;
	}

	protected override void Heal() {
		Destroy(_snotParticles);
		base.Heal();
	}
}
