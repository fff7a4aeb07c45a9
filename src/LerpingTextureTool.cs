/*
 * Applies a blended fur texture to one animal's skinned mesh, using either randomly picked lerping
 * IDs or the IDs stored in its serialized fields. It can also swap in another animal's model
 * first. Both texture paths give the renderer its own copy of the breed material, reset cream
 * wetness and set the texture built by the texture database. SpawnAnimal replaces the current
 * model with a stripped copy and ends by randomizing, and Start can repeat randomizing every
 * second.
 */
using UnityEngine;

public class LerpingTextureTool : MonoBehaviour
{
  [SerializeField]
  private SkinnedMeshRenderer _skinnedRenderer;
  [SerializeField]
  private string _materialsTextureName = "FutherTexture";

  [SerializeField]
  private GameSettingInstaller _gameSettings;

  [SerializeField]
  private AnimalsBreed _breed;
  [SerializeField]
  private int _variation;

  [SerializeField]
  private int _mainTextureID;
  [SerializeField]
  private int _masksID;
  [SerializeField]
  private int _maskTexturesID;
  private LerpingIDs _lerpingIDs;

  [SerializeField]
  private int _prefabID = -1;
  [SerializeField]
  private bool _randomizeOnStart;


  private Material _mat;
  private string _creamWetnessVariable = "CreamWetness";

  private void GetSkinnedMesh()
  {
    // Keeps an assigned or already found renderer; otherwise the first one among the children is
    // used.
    if (_skinnedRenderer != null)
    {
      return;
    }

    _skinnedRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
  }

  public void Randomize()
  {
    GetSkinnedMesh();

    TextureDatabase animalTextures = _gameSettings.AnimalTexturesAndMasks;
    _lerpingIDs = animalTextures.RandomizeLerpingIDs(_breed, _variation);

    // Copying the picked IDs into the serialized fields lets UseLerpingIDs rebuild the same look
    // later.
    _mainTextureID = _lerpingIDs.MainTextureID;
    _masksID = _lerpingIDs.MasksID;
    _maskTexturesID = _lerpingIDs.MaskTextureID;

    // A new material is made when none exists yet or the renderer was given another one, so
    // changes go to this instance's copy rather than the shared breed material.
    if (_mat == null || _skinnedRenderer.sharedMaterial != _mat)
    {
      _mat = new Material(animalTextures.GetMaterialOfBreedsVariation(_breed));
      _skinnedRenderer.sharedMaterial = _mat;
      _skinnedRenderer.sharedMaterial.CopyPropertiesFromMaterial(animalTextures.GetMaterialOfBreedsVariation(_breed));
    }

    // Clears both mask slots so no mask from an earlier look stays on the copied material.
    _mat.SetTexture("FirstMask", null);
    _mat.SetTexture("SecondMask", null);

    _skinnedRenderer.sharedMaterial.SetFloat(_creamWetnessVariable, 0);
    _skinnedRenderer.sharedMaterial.SetTexture(_materialsTextureName, animalTextures.BlendMasks(_lerpingIDs));
  }

  public void UseLerpingIDs()
  {
    GetSkinnedMesh();

    // Rebuilds the IDs entirely from the serialized fields, breed and variation included, instead
    // of asking the database for new ones.
    _lerpingIDs.BreedID = (int)_breed;
    _lerpingIDs.Variation = _variation;

    _lerpingIDs.MainTextureID = _mainTextureID;
    _lerpingIDs.MasksID = _masksID;
    _lerpingIDs.MaskTextureID = _maskTexturesID;

    TextureDatabase animalTextures = _gameSettings.AnimalTexturesAndMasks;

    if (_mat == null || _skinnedRenderer.sharedMaterial != _mat)
    {
      _mat = new Material(animalTextures.GetMaterialOfBreedsVariation(_breed));
      _skinnedRenderer.sharedMaterial = _mat;
      _skinnedRenderer.sharedMaterial.CopyPropertiesFromMaterial(animalTextures.GetMaterialOfBreedsVariation(_breed));
    }

    _skinnedRenderer.sharedMaterial.SetFloat(_creamWetnessVariable, 0);
    _skinnedRenderer.sharedMaterial.SetTexture(_materialsTextureName, animalTextures.BlendMasks(_lerpingIDs));
  }

  private void SpawnAnimalsMesh()
  {
    AnimalInfo animalInfo = _gameSettings.AnimalsFiles.Dogs[_prefabID].ModelPrefab.GetComponent<AnimalInfo>();
    SpawnAnimal(animalInfo);
  }

  public void SpawnAnimal(AnimalInfo animal)
  {
    // Edit mode cannot use Destroy, so each removal in this method picks Destroy or
    // DestroyImmediate by Application.isPlaying.
    if (_skinnedRenderer != null)
    {
      if (Application.isPlaying)
      {
        Destroy(_skinnedRenderer.gameObject);
      }
      else
      {
        DestroyImmediate(_skinnedRenderer.gameObject);
      }
      _skinnedRenderer = null;
    }

    // The copied model is the parent of the animal's rig, found through its
    // AnimalShaderController.
    GameObject model = animal.GetComponent<AnimalShaderController>().Rig.transform.parent.gameObject;
    model = Instantiate(model, transform);
    model.GetComponent<LODGroup>().enabled = false;

    _breed = animal.GetComponent<AnimalInfo>().Breed;

    // Scripts on the copy's root object are removed; scripts on its children are left.
    MonoBehaviour[] monoBehaviours = model.GetComponents<MonoBehaviour>();
    foreach (MonoBehaviour monoBehaviour in monoBehaviours)
    {
      if (Application.isPlaying)
      {
        Destroy(monoBehaviour);
      }
      else
      {
        DestroyImmediate(monoBehaviour);
      }
    }

    // The first renderer found becomes the target, and every later one is destroyed with its game
    // object, leaving one mesh to texture.
    var skinnedMeshes = model.GetComponentsInChildren<SkinnedMeshRenderer>();
    foreach (SkinnedMeshRenderer renderer in skinnedMeshes)
    {
      if (_skinnedRenderer == null)
      {
        _skinnedRenderer = renderer;
      }
      else
      {
        if (Application.isPlaying)
        {
          Destroy(renderer.gameObject);
        }
        else
        {
          DestroyImmediate(renderer.gameObject);
        }
      }
    }

    Randomize();
  }

  private void ToggleDirtiness()
  {
    ToggleMaterialBool("ShowDirtiness");
  }

  private void ToggleWettness()
  {
    ToggleMaterialBool("ShowWater");
  }

  private void ToggleSkin()
  {
    ToggleMaterialBool("ShowSkin");
  }

  private void ToggleMaterialBool(string variable)
  {
    // Flips a material int flag: 0 becomes 1 and any other value becomes 0.
    _mat.SetInt(variable, _mat.GetInt(variable) == 0 ? 1 : 0);
  }

  private void Start()
  {
    if (!_randomizeOnStart)
    {
      return;
    }
    // Calls Randomize at once and then again every second.
    InvokeRepeating(nameof(Randomize), 0, 1);
  }
}
