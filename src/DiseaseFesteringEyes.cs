/*
 * When the animal falls sick, attaches two eye effect objects to its right and left eyes and
 * resets their local transforms. Both are destroyed before the base healing runs.
 */
using UnityEngine;

public class DiseaseFesteringEyes : Disease
{
	[SerializeField] private GameObject _eyeR;
	[SerializeField] private GameObject _eyeL;

	public override void FallSick() {
		base.FallSick();

		// Assigning parent keeps the world pose. Resetting local scale to 1 afterwards makes each
		// effect take on the eye's scale.
		_eyeR.transform.parent        = _animalInfo.EyeR.transform;
		_eyeR.transform.localPosition = Vector3.zero;
		_eyeR.transform.localScale = new Vector3(1, 1,1);
		_eyeR.transform.localRotation = default;

		_eyeL.transform.parent        = _animalInfo.EyeL.transform;
		_eyeL.transform.localPosition = Vector3.zero;
		_eyeL.transform.localScale    = new Vector3(1, 1,1);
		_eyeL.transform.localRotation = default;
	}

	protected override void Heal() {
		Destroy(_eyeR);
		Destroy(_eyeL);

		base.Heal();
	}
}
