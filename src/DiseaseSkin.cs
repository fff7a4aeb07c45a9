/*
 * Skin disease healed by rubbing cream onto one spot. FallSick picks a random skin point, spawns a
 * decal there and raycasts onto the animal's mesh collider to find the spot's UV position. A
 * correct dose starts an Absorb loop that samples cream around that UV, fades the decal by 0.1 per
 * pass and absorbs cream through the shader controller. The disease heals once the decal has faded
 * out. ForbidAbsorbing and AllowAbsorbing pause and resume the fading.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

public class DiseaseSkin : Disease
{
	[Inject] private readonly AnimalDataBasePointsOnSkin _points;
	[Inject] private readonly AnimalInfo _animal;
	
	[SerializeField] private SkinPoint _point;
	
	[SerializeField] private LayerMask _animalMask = -1;

	[SerializeField] private GameObject _decal;
	private DecalProjector _currDecal;
	[SerializeField] private float _startBrushStrength = 5f;
	[SerializeField] private float _startBrushSize = 1f;
	[SerializeField, Range(-1, 1)] private float _absorbingCreamBrushStrength = 0.5f;
	[SerializeField, Range(0, 1)] private float _absorbingBrushSize = 0.1f;
	[SerializeField] private float _absorptionFreq = 1f;
	private Vector4 _uvPos = Vector2.zero;
	
	private RenderTexture _accuracySplatMap;

	private RenderTexture _skinSplatMap;
	
	private float _decalTransparency = 1f;

	private bool _absorbingStopped = false;

	public override void FallSick() {
		base.FallSick();
		
		VisualiseDisease();
		
		_accuracySplatMap = _animal.ShaderController.GetAccuracySplatMap();
	}

	/// <summary>
	/// Unlike the base version, no doses are counted and no signals fire; healing depends only on
	/// the Absorb loop.
	/// </summary>
	public override void ApplyMedicine() {
		if(NeedMed) {
			NeedMed = false;
			Invoke("LetWantDrug", _prefFrequencyOfApplyingMeds);
			print("Gave right medicine");

			if(!IsInvoking("Absorb"))
				Invoke("Absorb", _absorptionFreq);
		}
	}

	public Transform GetSkinPointTransform() {
		return _point.myTransform;
	}

	public bool NeedMedicine() {
		return NeedMed;
	}

	public void AllowAbsorbing() {
		_absorbingStopped = false;
	}

	public void ForbidAbsorbing() {
		_absorbingStopped = true;
	}

	private void VisualiseDisease() {
		if(_animal == null) {
			print("animal jest nul lol");
			return;
		}
		if(_animal.Interaction == null) {
			print("interaction jest null");
			return;
		}
		_decalTransparency = 1;
		
		// The mesh collider is switched on only for the raycast, so the hit can report texture
		// coordinates. The general collider is restored afterwards.
		_animal.Interaction.ChangeToMeshCollider();
		_point = _points.GetRandomTransform();
		_skinSplatMap = _animal.ShaderController.GetAccuracySplatMap();
			
		// The decal sits 0.05 units behind the point, against its forward, and faces forward. It
		// is parented to the point so it moves with the animal.
		_currDecal                    = Instantiate(_decal,
			_point.myTransform.position  + -_point.myTransform.forward * 0.05f,
			Quaternion.LookRotation(_point.myTransform.forward),
			_point.myTransform).GetComponent<DecalProjector>();

		// The ray starts 1 unit in front of the point and points back at it with length 2, so it
		// crosses the surface from outside.
		Physics.Raycast(new Ray(_point.myTransform.position + _point.myTransform.forward,
				-_point.myTransform.forward), out RaycastHit raycast, 2, _animalMask, QueryTriggerInteraction.Ignore);
		
		_animal.Interaction.ChangeToGeneralCollider();
		
		// On a miss, _uvPos keeps its previous value, which is zero the first time.
		if(raycast.collider == null) {
			return;
		}

		_uvPos = raycast.textureCoord;
	}

	private void Absorb() {
		var areas = CountCreamedAreas();
		// The loop reschedules itself only while cream remains, so it stops once the cream is
		// gone.
		if (areas.Cream > 0 && !IsInvoking("Absorb"))
			Invoke("Absorb", _absorptionFreq);

		// When no cream is left but the skin is still affected, medicine is needed again and the
		// decal does not fade on this pass.
		if (areas.Cream <= 0 && areas.Skin > 0.05f) {
			LetWantDrug();
			return;
		}
		
		if (_absorbingStopped)
			return;

		print(areas.Cream +"  " + areas.Skin + "   " + (areas.Cream + areas.Skin));

		// Skin is derived from _decalTransparency in CountCreamedAreas, so this heals once the
		// decal has fully faded.
		if (areas.Skin <= 0) {
			Heal();
			return;
		}
		
		_decalTransparency                     -= 0.1f;
		_currDecal.fadeFactor                  =  _decalTransparency;
		
		_animal.ShaderController.AbsorbCreamOnPoint(_uvPos, 
			_absorbingCreamBrushStrength, _absorbingBrushSize, true);
	}

	private	class AreasPercents{
		public float Cream;
		public float Skin;
	}

	/// <summary>
	/// Copies both render textures to CPU textures. It then samples a 3 by 3 grid around _uvPos, at
	/// pixel offsets -4, -1 and 2 on each axis.
	/// </summary>
	private AreasPercents CountCreamedAreas() {

		AreasPercents areas = new AreasPercents();
		
		// ReadPixels reads from RenderTexture.active, so that is pointed at each source in turn
		// and reset to null afterwards.
		RenderTexture.active = _accuracySplatMap;
		Texture2D accTexture = new Texture2D(_accuracySplatMap.width, _accuracySplatMap.height);
		accTexture.ReadPixels(new Rect(0, 0, _accuracySplatMap.width, _accuracySplatMap.height), 0, 0);
		accTexture.Apply();
		RenderTexture.active = null;
		
		RenderTexture.active = _skinSplatMap;
		Texture2D skinTexture = new Texture2D(_skinSplatMap.width, _skinSplatMap.height);
		skinTexture.ReadPixels(new Rect(0,0,_skinSplatMap.width, _skinSplatMap.height),0, 0);
		skinTexture.Apply();
		RenderTexture.active = null;


		for (int i = -4; i < 4; i+=3) {
			for (int j = -4; j < 4; j+=3) {
				
				areas.Cream += accTexture.GetPixelBilinear(_uvPos.x + ((float)i / _accuracySplatMap.width),
					_uvPos.y + ((float)j / _accuracySplatMap.height)).r;
				areas.Skin += skinTexture.GetPixelBilinear(_uvPos.x + ((float)i / _skinSplatMap.width),
					_uvPos.y + ((float)j / _skinSplatMap.height)).g;
				
			}
		}

		// A new pair of textures is allocated on every pass, so both are destroyed here.
		Destroy(accTexture);
		Destroy(skinTexture);
		
		// The nine red samples are summed, multiplied by 9 and divided by 64. If every sample is
		// 1, this gives 81/64, about 1.27.
		areas.Cream = (areas.Cream * 3 * 3) / 64;
		// Skin is the decal transparency as a percentage, so 0.6 gives 60.
		areas.Skin = _decalTransparency * 100;
		
		return areas;
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the cleanup after base Heal still runs. The
	/// cleanup clears cream and restores fur at the spot with a brush 1.2 times the start size.
	/// </summary>
	protected override void Heal() {
		base.Heal();
		
		Destroy(_currDecal);
		
		_animal.ShaderController.AbsorbCreamOnPoint(_uvPos, 1, _startBrushSize * 1.2f, false);
		_animal.ShaderController.MakeFutherOnPoint(_uvPos, _startBrushStrength, _startBrushSize * 1.2f, false);
	}
}
