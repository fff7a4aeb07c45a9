/*
 * Paints per-animal wash state (dirt, wetness, soap, cream and bare skin) into two render textures
 * that the animal's material reads as masks. Initialize must run first: it copies both drawing
 * compute shaders, uploads the mesh vertices to a GPU buffer, builds a copied material from the
 * breed's material and creates the splat maps. The public paint methods then either dispatch a
 * texture-space brush at a UV point or a vertex-space brush at a world point, each writing one
 * colour channel of one splat map. Whole-map changes go through the texture database's Lerp with
 * small solid-colour textures, and three fill counters read the same splat maps.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

public class AnimalShaderController : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer _meshInfo = null;
    [SerializeField] private GameObject _rig = null;
    [SerializeField] private TextureFillCounter _myAreaWetCounter = null;
    [SerializeField] private TextureFillCounter _myAreaDirtCounter = null;
    [SerializeField] private TextureFillCounter _myAreaSoapCounter = null;

    [Header("First Shader's Mask")]
    [SerializeField] private ColorChannel _dirtChannel = ColorChannel.Red;
    [SerializeField] private ColorChannel _wetChannel = ColorChannel.Green;

    [Header("Second Shader's Mask")]
    [SerializeField] private ColorChannel _creamChannel = ColorChannel.Red;
    [SerializeField] private ColorChannel _skinChannel = ColorChannel.Green;
    [SerializeField] private ColorChannel _soapChannel = ColorChannel.Blue;

    /// <summary>
    /// Multiplied with the rig's world x scale in GetVerts; with a rig scale of 1 the vertices end
    /// up at 0.85 of their mesh positions.
    /// </summary>
    [SerializeField] private float _modelScale = 0.85f;
    /// <summary>
    /// Hidden but serialized, so vertices stored through RefreshMeshInfo survive; when empty at
    /// runtime SetVertBuffer rebuilds them from the animal's skinned mesh.
    /// </summary>
    [SerializeField] [HideInInspector] private Vert[] _verts;

    [Inject] private readonly AnimalInfo _animal;
    [Inject] private readonly TextureDatabase _textureDatabase;
    [Inject] private readonly ComputeShaders _computeShaders;

    /// <summary>
    /// Replaced in GetVerts, so this starting value only stands until vertices are read.
    /// </summary>
    private float _meshScale = 100;
    private ComputeShader _drawingWorldComputeShader = null;
    private ComputeShader _drawingTextureComputeShader = null;
    private int _materialID = -1;
    private int _vertBufferSize = 0;
    private ComputeBuffer _vertBuffer;
    private RenderTexture _firstSplatMap;
    private RenderTexture _secondSplatMap;
    private Texture2D _mask;
    private Material _mainMaterial;
    /// <summary>
    /// Guards Initialize so a second call keeps the existing buffer, material and splat maps and
    /// ignores its argument.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Filled by GetMainTexture during SetMaterial; DirtRandomly, MakeDirtPercently and the random
    /// mask lookup in Initialize all read it afterwards.
    /// </summary>
    private LerpingIDs _lerpingIDs;

    private bool _debug = false;

    public LerpingIDs LerpingIDs { get { return _lerpingIDs; } }
    public Texture2D Mask { get { return _mask; } }
    public TextureFillCounter WetCounter { get { return _myAreaWetCounter; } }
    public TextureFillCounter DirtCounter { get { return _myAreaDirtCounter; } }
    public TextureFillCounter SoapCounter { get { return _myAreaSoapCounter; } }
    public int callbackOrder => 0;
    public GameObject Rig { get { return _rig; } }


    void RefreshMeshInfo()
    {
        GetVerts(_meshInfo);
    }

    public void Awake()
    {
    }
	/// <summary>
	/// Passing null lets SetMaterial pick random lerping IDs for the breed.
	/// </summary>
	public void Initialize(LerpingIDs lerpingIDs = null)
	{
		if (_initialized)
			return;
		_initialized = true;
		if (_animal.WashAnimal != null)
		{
			// Washing stays disabled during setup and is turned back on for cats, dogs and horses.
			_animal.WashAnimal.Enable(false);
		}

		// Each component works on its own copy, so the buffer and parameters bound below do not
		// leak to other animals using the same shader assets.
		_drawingWorldComputeShader = Instantiate(_computeShaders.DrawToWorldComputeShader);
		_drawingTextureComputeShader = Instantiate(_computeShaders.DrawToTextureComputeShader);

		// Must follow the instantiation above because it binds the vertex buffer to the
		// world-drawing shader copy.
		SetVertBuffer();
		SetMaterial(lerpingIDs);

		// Runs after SetMaterial because it assigns the splat maps to the material that
		// SetMaterial creates.
		PrepareSplatMaps();

		if (_animal.Type == AnimalType.Cat || _animal.Type == AnimalType.Dog || _animal.Type == AnimalType.Horse)
		{
			if (_animal.WashAnimal != null)
			{
				_animal.WashAnimal.Enable(true);
			}

			// The random dirt mask is only set for cats, dogs and horses; DirtOnPoint reads it, so
			// other types must not call that.
			_mask = _textureDatabase.GetDirtableRandomMask(_lerpingIDs);
		}
	}

    /// <summary>
    /// Stores the IDs as a side effect before blending, which is how _lerpingIDs gets its value.
    /// </summary>
    RenderTexture GetMainTexture(LerpingIDs lerpingIDs)
    {
        _lerpingIDs = lerpingIDs;

        return _textureDatabase.BlendMasks(lerpingIDs);
    }

    void GetVerts(SkinnedMeshRenderer skinnedMesh)
    {
        Mesh mesh = skinnedMesh.sharedMesh;
        _verts = new Vert[mesh.vertexCount];

        // Example: rig lossy x scale 2 with _modelScale 0.85 gives a factor of 1.7 applied to
        // every vertex position.
        _meshScale = _rig.transform.lossyScale.x * _modelScale;

        for (int s = 0; s < mesh.vertexCount; s++)
        {
            // Only positions are scaled; UVs are copied unchanged so texture-space and world-space
            // brushes share the same UV layout.
            _verts[s].Position = mesh.vertices[s] * _meshScale;
            _verts[s].UV = mesh.uv[s];
        }
    }

    void SetVertBuffer()
    {
        if (_verts == null || _verts.Length == 0)
        {
            GetVerts(_animal.SkinnedMesh);
        }

        // Stride is 12 + 8 = 20 bytes per element, which assumes each Vert holds exactly three
        // position floats followed by two UV floats.
        int size_vector3 = sizeof(float) * 3;
        int size_vector2 = sizeof(float) * 2;

        int vertexStride = size_vector3 + size_vector2;

        _vertBuffer = new ComputeBuffer(_verts.Length, vertexStride);
        _vertBuffer.SetData(_verts);

        // Kernel 0 of the world shader reads this buffer in DrawWorld; the vertex count is saved
        // to size that dispatch.
        _drawingWorldComputeShader.SetBuffer(0, "verts", _vertBuffer);

        _vertBufferSize = _verts.Length;
    }

    void SetMaterial(LerpingIDs lerpingIDs)
    {
        if (lerpingIDs == null)
        {
            lerpingIDs = _textureDatabase.RandomizeLerpingIDs(_animal.Breed);
        }

        // The breed material is copied rather than edited so the shared asset keeps its settings
        // while this animal's toggles and textures change.
        Material oldMaterial = _textureDatabase.GetMaterialOfBreedsVariation(_animal.Breed);
        _mainMaterial = new Material(oldMaterial.shader);
        _mainMaterial.CopyPropertiesFromMaterial(oldMaterial);
        _mainMaterial.SetTexture("FutherTexture", GetMainTexture(lerpingIDs));
        // Every type starts with cream hidden and skin shown; dogs get no dirt, water or shampoo
        // toggles here and keep whatever the copied material has.
        _mainMaterial.SetInt("ShowCream", 0);
        _mainMaterial.SetInt("ShowSkin", 1);

        if (_animal.Type == AnimalType.Cat)
        {
            _mainMaterial.SetInt("ShowDirtiness", 1);
            _mainMaterial.SetInt("ShowWater", 1);
            _mainMaterial.SetInt("ShowShampoo", 1);
        }

        if (_animal.Type == AnimalType.Horse)
        {
            _mainMaterial.SetInt("ShowDirtiness", 1);
            _mainMaterial.SetInt("ShowWater", 1);
            _mainMaterial.SetInt("ShowShampoo", 1);
        }

        // Searches from the parent of the animal's skinned mesh so sibling meshes are covered, but
        // only those tagged "Animal" receive the new material.
        var skinnedMeshes = _animal.SkinnedMesh.transform.parent.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < skinnedMeshes.Length; i++)
        {
            if (!skinnedMeshes[i].CompareTag("Animal"))
                continue;

            skinnedMeshes[i].material = _mainMaterial;
        }
    }

    void PrepareSplatMaps()
    {
        RenderTexture.active = null;

        // The 32x32 map holds dirt and wetness; the 128x128 float map holds cream, skin and soap,
        // so those channels get finer detail.
        _firstSplatMap = new RenderTexture(32, 32, 24);
        // Random write has to be enabled before Create so compute shaders can write into the
        // texture.
        _firstSplatMap.enableRandomWrite = true;
        _firstSplatMap.Create();

        _mainMaterial.SetTexture("FirstMask", _firstSplatMap);

        RenderTexture.active = null;

        _secondSplatMap = new RenderTexture(128, 128, 0, RenderTextureFormat.ARGBFloat);
        _secondSplatMap.enableRandomWrite = true;
        _secondSplatMap.Create();

        _mainMaterial.SetTexture("SecondMask", _secondSplatMap);

        RenderTexture.active = null;

        // Wet and dirt counters read the first map and the soap counter reads the second, matching
        // where each channel is painted.
        _myAreaWetCounter.Initialize(_firstSplatMap);
        _myAreaWetCounter.UsedChannel = _wetChannel;
        _myAreaWetCounter.enabled = true;

        _myAreaDirtCounter.Initialize(_firstSplatMap);
        _myAreaDirtCounter.UsedChannel = _dirtChannel;
        _myAreaDirtCounter.enabled = true;
        _myAreaSoapCounter.Initialize(_secondSplatMap);
        _myAreaSoapCounter.UsedChannel = _soapChannel;
        _myAreaSoapCounter.enabled = true;

        // Starts with the skin channel set across the whole second map and the wet channel set to
        // full, since 100 becomes 1 after scaling in MakeDryPercently.
        MakeFuther();
        MakeDryPercently(100);
    }

    public void SetCoverAlpha(float value)
    {
        _mainMaterial.SetFloat("CoverAlpha", value);
    }

    /// <summary>
    /// Negative strength subtracts from the dirt channel; the UV is taken from the x and y of the
    /// Vector4.
    /// </summary>
    public void CleanOnPoint(Vector4 texturePoint, float brushStrength = 1, float brushSize = 100, bool cleaning = false)
    {
        DrawOnTexture(texturePoint, ref _firstSplatMap, _dirtChannel, brushSize, -brushStrength, true);
    }

    public void CleanOnPoint(Vector3 worldPoint, float brushStrength = 1, float brushSize = 100, bool cleaning = false)
    {
        DrawWorld(worldPoint, ref _firstSplatMap, _dirtChannel, brushSize, -brushStrength);
    }

    /// <summary>
    /// Skips painting where the random dirt mask is zero; e.g. on a 256x256 mask, UV (0.5, 0.25)
    /// samples pixel (128, 64).
    /// </summary>
    public void DirtOnPoint(Vector4 texturePoint, float brushStrength = 1, float brushSize = 100)
    {
        if (_mask.GetPixel((int)(_mask.width * texturePoint.x), (int)(_mask.height * texturePoint.y)).r == 0)
            return;

        DrawOnTexture(texturePoint, ref _firstSplatMap, _dirtChannel, brushSize, brushStrength, true);
    }

    /// <summary>
    /// Chooses the area allowed to get dirty and the dirt pattern, then blends them into the dirt
    /// channel of the first map by dirtPercent.
    /// </summary>
    public void DirtRandomly(float dirtPercent = 0.1f, bool onlyOnCountableMask = false, bool drawOnWholeMask = false)
    {
        Texture2D dirtableMask;

        // With false, a one-pixel white texture stands in, so no area is excluded.
        if (onlyOnCountableMask == true)
        {
            dirtableMask = _textureDatabase.GetDirtableMask((AnimalsBreed)_lerpingIDs.BreedID);
        }
        else
        {
            dirtableMask = new Texture2D(1, 1);
            dirtableMask.SetPixel(1, 1, Color.white);
            dirtableMask.Apply();
        }

        Texture2D dirt;

        if (drawOnWholeMask == false)
        {
            dirt = _textureDatabase.GetDirtableRandomMask(_lerpingIDs);
            // Falls back to the allowed area itself when the breed has no random dirt texture.
            if (dirt == null)
                dirt = dirtableMask;
        }
        else
        {
            dirt = new Texture2D(1, 1);
            dirt.SetPixel(1, 1, Color.white);
            dirt.Apply();
        }

        _textureDatabase.Lerp(ref _firstSplatMap, dirt, dirtableMask, dirtPercent, _dirtChannel);
    }

    /// <summary>
    /// Uses the breed's dirtable mask as the blend source, or white everywhere when the breed has
    /// none.
    /// </summary>
    public void MakeDirtPercently(float dirtPercent = 0.1f)
    {
        Texture2D pureWhite = new Texture2D(1, 1);
        pureWhite.SetPixel(1, 1, Color.white);
        pureWhite.Apply();

        Texture2D dirtableMask = _textureDatabase.GetDirtableMask((AnimalsBreed)_lerpingIDs.BreedID);
        if (dirtableMask == null)
            dirtableMask = pureWhite;

        _textureDatabase.Lerp(ref _firstSplatMap, dirtableMask, pureWhite, dirtPercent, _dirtChannel);
    }

    public void MakeCleanInPercent(float cleanPercent = 0.1f)
    {
        Texture2D pureWhite = new Texture2D(1, 1);
        pureWhite.SetPixel(1, 1, Color.white);
        pureWhite.Apply();

        Texture2D pureBlack = new Texture2D(1, 1);
        pureBlack.SetPixel(1, 1, Color.black);
        pureBlack.Apply();

        // Passes the fraction as given, without the /100 scaling and clamping that
        // MakeDryPercently applies.
        _textureDatabase.Lerp(ref _firstSplatMap, pureBlack, pureWhite, cleanPercent, _dirtChannel);
    }

    /// <summary>
    /// World-space brush adding soap to the blue channel (by default) of the second map.
    /// </summary>
    public void SoapOnPoint(Vector3 worldPoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawWorld(worldPoint, ref _secondSplatMap, _soapChannel, brushSize, brushStrength);
    }

    /// <summary>
    /// Negative strength removes soap at a UV point, scaled by frame time.
    /// </summary>
    public void WashOffOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawOnTexture(texturePoint, ref _secondSplatMap, _soapChannel, brushSize, -brushStrength, includeDeltaTime: true);
    }

    /// <summary>
    /// Negative strength lowers the wet channel of the first map at a UV point.
    /// </summary>
    public void MakeDryOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawOnTexture(texturePoint, ref _firstSplatMap, _wetChannel, brushSize, -brushStrength, includeDeltaTime: true);
    }

    public void MakeDryOnPoint(Vector3 worldPoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawWorld(worldPoint, ref _firstSplatMap, _wetChannel, brushSize, -brushStrength);
    }

    public void MakeDryPercently(float percent)
    {
        Texture2D pureWhite = new Texture2D(1, 1);
        pureWhite.SetPixel(1, 1, Color.white);
        pureWhite.Apply();

        Texture2D pureBlack = new Texture2D(1, 1);
        pureBlack.SetPixel(1, 1, Color.black);
        pureBlack.Apply();

        // Converts a 0 to 100 value to a 0 to 1 fraction; 50 gives 0.5 and 250 is clamped to 1.
        percent = Mathf.Clamp(percent / 100f, 0, 1);

        _textureDatabase.Lerp(ref _firstSplatMap, pureBlack, pureWhite, percent, _wetChannel);
    }

    public void MakeFuther()
    {
        Texture2D pureWhite = new Texture2D(1, 1);
        pureWhite.SetPixel(0, 0, Color.white);
        pureWhite.Apply();

        Texture2D pureBlack = new Texture2D(1, 1);
        pureBlack.SetPixel(0, 0, Color.black);
        pureBlack.Apply();

        // A blend factor of 1 applies the full change to the skin channel of the second map.
        _textureDatabase.Lerp(ref _secondSplatMap, pureWhite, pureBlack, 1, _skinChannel);
    }

    /// <summary>
    /// Positive strength on the skin channel with a tiny default brush; constColor is forwarded as
    /// the smoothing flag, so true turns smoothing on.
    /// </summary>
    public void CutOutOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 0.001f, bool constColor = false, bool includeDeltaTime = true)
    {
        DrawOnTexture(texturePoint, ref _secondSplatMap, _skinChannel, brushSize, brushStrength, constColor, includeDeltaTime);
    }

    /// <summary>
    /// Negative strength on the skin channel, the opposite of CutOutOnPoint, always smoothed and
    /// scaled by frame time.
    /// </summary>
    public void MakeFutherOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100, bool constColor = false)
    {
        DrawOnTexture(texturePoint, ref _secondSplatMap, _skinChannel, brushSize, -brushStrength, true, true);
    }

    public void CreamOnPointWorld(Vector3 worldPoint, float brushStrength = 1, float brushSize = 100, bool constColor = false)
    {
        DrawWorld(worldPoint, ref _secondSplatMap, _creamChannel, brushSize, brushStrength);
    }

    public void CreamOnPointTexture(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100, bool constColor = false)
    {
        DrawOnTexture(texturePoint, ref _secondSplatMap, _creamChannel, brushSize, brushStrength, true, true);
    }

    /// <summary>
    /// Negative strength on the cream channel, undoing CreamOnPointWorld and CreamOnPointTexture.
    /// </summary>
    public void AbsorbCreamOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100, bool constColor = false)
    {
        DrawOnTexture(texturePoint, ref _secondSplatMap, _creamChannel, brushSize, -brushStrength, true, true);
    }

    public void MakeWetOnPoint(Vector3 worldPoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawWorld(worldPoint, ref _firstSplatMap, _wetChannel, brushSize, brushStrength);
    }

    /// <summary>
    /// Texture-space counterpart of the world overload above, always smoothed and scaled by frame
    /// time.
    /// </summary>
    public void MakeWetOnPoint(Vector2 texturePoint, float brushStrength = 1, float brushSize = 100)
    {
        DrawOnTexture(texturePoint, ref _firstSplatMap, _wetChannel, brushSize, brushStrength, true, true);
    }

    /// <summary>
    /// Vector2 callers arrive here with z set to 0; the point is sent to the shader as a vector
    /// with w set to 0.
    /// </summary>
    public void DrawOnTexture(Vector3 texturePoint, ref RenderTexture splatMap, ColorChannel channel, float brushSize, float brushStrength, bool smoothSize = true, bool includeDeltaTime = true)
    {
        _drawingTextureComputeShader.SetTexture(0, "Result", splatMap);

        _drawingTextureComputeShader.SetFloat("Resolution", splatMap.width);

        // Exactly one flag is 1 for the chosen channel, so a single call touches only one channel
        // of the map.
        _drawingTextureComputeShader.SetInt("UseRed", (channel == ColorChannel.Red) ? 1 : 0);
        _drawingTextureComputeShader.SetInt("UseGreen", (channel == ColorChannel.Green) ? 1 : 0);
        _drawingTextureComputeShader.SetInt("UseBlue", (channel == ColorChannel.Blue) ? 1 : 0);
        _drawingTextureComputeShader.SetInt("UseTransparency", (channel == ColorChannel.Alpha) ? 1 : 0);

        // With frame time, strength 1 at 60 frames per second adds about 0.0167 per call, so
        // holding a brush gives the same rate at any frame rate.
        _drawingTextureComputeShader.SetFloat("Strength", (includeDeltaTime) ? brushStrength * Time.deltaTime : brushStrength);
        _drawingTextureComputeShader.SetFloat("BrushSize", brushSize);

        _drawingTextureComputeShader.SetInt("SmoothColor", smoothSize ? 1 : 0);

        _drawingTextureComputeShader.SetVector("TexturePosition", texturePoint);

        // Thread groups are the map size divided by 8: 4 by 4 for the 32x32 map and 16 by 16 for
        // the 128x128 map.
        _drawingTextureComputeShader.Dispatch(0, splatMap.width / 8, splatMap.height / 8, 1);
    }

    /// <summary>
    /// Unlike DrawOnTexture, strength is always scaled by frame time and there is no option to skip
    /// that.
    /// </summary>
    public void DrawWorld(Vector3 worldPoint, ref RenderTexture splatMap, ColorChannel channel, float brushSize, float brushStrength, bool smoothSize = true)
    {
        _drawingWorldComputeShader.SetTexture(0, "Result", splatMap);

        _drawingWorldComputeShader.SetFloat("Resolution", splatMap.width);

        _drawingWorldComputeShader.SetInt("UseRed", (channel == ColorChannel.Red) ? 1 : 0);
        _drawingWorldComputeShader.SetInt("UseGreen", (channel == ColorChannel.Green) ? 1 : 0);
        _drawingWorldComputeShader.SetInt("UseBlue", (channel == ColorChannel.Blue) ? 1 : 0);
        _drawingWorldComputeShader.SetInt("UseTransparency", (channel == ColorChannel.Alpha) ? 1 : 0);

        _drawingWorldComputeShader.SetFloat("Strength", brushStrength * Time.deltaTime);
        _drawingWorldComputeShader.SetFloat("BrushSize", brushSize);

        _drawingWorldComputeShader.SetInt("SmoothColor", smoothSize ? 1 : 0);

        // The brush centre is converted into the local space of the animal's skinned mesh
        // transform before the shader compares it with the buffered vertices.
        _drawingWorldComputeShader.SetVector("MainPosition", _animal.SkinnedMesh.transform.InverseTransformPoint(worldPoint));

        // Uses integer division, so 5000 vertices give 500 thread groups.
        _drawingWorldComputeShader.Dispatch(0, _vertBufferSize / 10, 1, 1);
    }

    public int GetMaterialID()
    {
        return _materialID;
    }

    /// <summary>
    /// Returns the second map, which holds the cream, skin and soap channels.
    /// </summary>
    public RenderTexture GetAccuracySplatMap()
    {
        return _secondSplatMap;
    }

    /// <summary>
    /// The vertex buffer is null if Initialize never ran, hence the check.
    /// </summary>
    private void OnDestroy()
    {
        if (_vertBuffer != null)
            _vertBuffer.Dispose();
    }
}
