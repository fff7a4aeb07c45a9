/*
 * While sick, tints the animal's tongue blue by swapping in a copy of the configured material. The
 * saved original material is put back before the base healing.
 */
using UnityEngine;

public class DiseaseBlueToungue : Disease 
{
	[SerializeField] private Material _blueTongueMaterial;
	private Material _basicMaterial;

	public override void FallSick() {
		base.FallSick();

		_basicMaterial = _animalInfo.ToungueSkinnedMesh.material;
		
		// A new material copies the shader and properties, so the shared asset itself is not
		// edited.
		Material newMaterial = new Material(_blueTongueMaterial.shader);
		newMaterial.CopyPropertiesFromMaterial(_blueTongueMaterial);
		_animalInfo.ToungueSkinnedMesh.material = newMaterial;
	}

	protected override void Heal() {
		_animalInfo.ToungueSkinnedMesh.material = _basicMaterial;

		base.Heal();
	}
}
