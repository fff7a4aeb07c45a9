/*
 * While sick, places a flea particle object at an offset from the animal's center point. Its
 * GoodMedApplied override fires no signal, and healing destroys the particles.
 */
using UnityEngine;

public class DiseaseFleas : Disease {
	[SerializeField] private float _height = 0.35f;
	[SerializeField] private float _forwardLocalOffset = 0.14f;

	[SerializeField] private GameObject _fleasParticles;

	public override void FallSick()
	{
		base.FallSick();

		_fleasParticles.transform.parent = _animalInfo.CenterPoint.transform;
		// The offset is in the center point's local space; the defaults give 0.35 up and 0.14
		// forward.
		_fleasParticles.transform.localPosition = Vector3.up * _height + Vector3.forward * _forwardLocalOffset;
		_fleasParticles.transform.localRotation = default;
		
		NeedMed = true;
	}

	protected override void GoodMedApplied() {}

	protected override void Heal() {
		Destroy(_fleasParticles);
		
		base.Heal();
	}
}
