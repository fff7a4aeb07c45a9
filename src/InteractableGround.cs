using UnityEngine;

/// <summary>
/// A patch of floor that gets dirty and is cleaned with a tool. The dirt lives in a small splat
/// map (one value per texel, 0..1, written to every channel); the map is shown through the
/// renderer's material and its fill percent is counted by _myAreaDirtCounter. With a reversed
/// counter the channel holds cleanliness, so 1 is clean.
/// </summary>
public class InteractableGround : Interactable
{
    private static readonly int SplatMapProperty = Shader.PropertyToID("_SplatMap");

    [SerializeField] protected TextureFillCounter _myAreaDirtCounter;
    [SerializeField] protected CursorType _cleaningCursor = CursorType.Brush;
    [SerializeField] private int _splatMapResolution = 32;

    protected Material _mainMaterial;
    protected float _currDirtPercent;
    /// <summary>
    /// Shown on the progress bar, 0..1.
    /// </summary>
    protected float _progressBarState;
    /// <summary>
    /// Value the splat map starts with; subclasses set it before InitializeAtAwake runs.
    /// </summary>
    protected float _dirtPercentToLoad;

    private float[] _splatMap;
    private float[] _splatMapToLoad;
    private Texture2D _splatTexture;
    private RenderTexture _splatRenderTexture;
    private bool _selfInitialized;

    /// <summary>
    /// 0..100, as last reported by the counter.
    /// </summary>
    public float CurrDirtPercent => _currDirtPercent;

    /// <summary>
    /// The splat map as the material and the counter see it; every channel holds the same value.
    /// </summary>
    public RenderTexture DirtSplatMap => _splatRenderTexture;

    public TextureFillCounter DirtCounter => _myAreaDirtCounter;

    private bool CountReversed => _myAreaDirtCounter != null && _myAreaDirtCounter.CountReversedColor;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        if (_myAreaDirtCounter == null)
            _myAreaDirtCounter = GetComponentInChildren<TextureFillCounter>();

        _splatMapResolution = Mathf.Max(8, _splatMapResolution);
        _splatMap = new float[_splatMapResolution * _splatMapResolution];
        for (int i = 0; i < _splatMap.Length; i++)
        {
            _splatMap[i] = _dirtPercentToLoad;
        }

        if (_splatMapToLoad != null)
        {
            ApplyLoadedSplatMap(_splatMapToLoad);
            _splatMapToLoad = null;
        }
    }

    /// <summary>
    /// Creates the textures, gives the map to the material and the counter. Runs once.
    /// </summary>
    protected void InitializeSelf()
    {
        if (_selfInitialized)
            return;

        _selfInitialized = true;

        RenderTexture.active = null;
        _splatRenderTexture = new RenderTexture(_splatMapResolution, _splatMapResolution, 0, RenderTextureFormat.ARGBFloat);
        _splatRenderTexture.enableRandomWrite = true;
        _splatRenderTexture.Create();

        _splatTexture = new Texture2D(_splatMapResolution, _splatMapResolution, TextureFormat.RGBAFloat, false);

        if (MyRenderer != null)
        {
            _mainMaterial = MyRenderer.material;
            _mainMaterial.SetTexture(SplatMapProperty, _splatRenderTexture);
        }

        if (_myAreaDirtCounter != null)
            _myAreaDirtCounter.Initialize(_splatRenderTexture);

        UploadSplatMap();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Subscribe();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Unsubscribe();
    }

    protected virtual void Subscribe()
    {
    }

    protected virtual void Unsubscribe()
    {
    }

    /// <summary>
    /// Called by the cleaning tool when it stops working on this patch.
    /// </summary>
    public virtual void Exited()
    {
        TooltipsHandler.SetProgressBar(-1, false, true);
        base.OnExitUsableMode();
    }

    /// <summary>
    /// Asks the counter for a new percent; the answer comes through its ReturnPercent event.
    /// </summary>
    protected void AskForPercent()
    {
        if (_myAreaDirtCounter == null)
            return;

        _myAreaDirtCounter.RequestFillPercent();
    }

    /// <summary>
    /// Adds dirt around a texture point; size is the brush radius in texture space (0..1) and
    /// strength the amount added at its centre, e.g. strength 1 fills the centre texel.
    /// </summary>
    public void DirtOnPoint(Vector2 texturePoint, float strength, float size)
    {
        Paint(texturePoint, strength, size);
    }

    public void CleanOnPoint(Vector2 texturePoint, float strength, float size)
    {
        Paint(texturePoint, -strength, size);
    }

    /// <summary>
    /// Shows the current progress and keeps the bar up for the given number of seconds.
    /// </summary>
    public void ShowProgressBar(float seconds)
    {
        AskForPercent();
        TooltipsHandler.SetProgressBar(_progressBarState, true, true);

        CancelInvoke(nameof(HideProgressBar));
        Invoke(nameof(HideProgressBar), seconds);
    }

    private void HideProgressBar()
    {
        if (InUsableMode)
            return;

        TooltipsHandler.SetProgressBar(-1, false, true);
    }

    public float[] GetSplatMapArray()
    {
        if (_splatMap == null)
            return _splatMapToLoad != null ? (float[])_splatMapToLoad.Clone() : new float[0];

        return (float[])_splatMap.Clone();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        return new SaveLoadInfo { FloatArray_1 = GetSplatMapArray() };
    }

    /// <summary>
    /// A saved map of another size (or none) leaves the patch as it is. Loading before Awake is
    /// kept until the map exists.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        if (saveLoadInfo == null || saveLoadInfo.FloatArray_1 == null)
            return;

        if (_splatMap == null)
        {
            _splatMapToLoad = (float[])saveLoadInfo.FloatArray_1.Clone();
            return;
        }

        ApplyLoadedSplatMap(saveLoadInfo.FloatArray_1);
        UploadSplatMap();
        AskForPercent();
    }

    private void ApplyLoadedSplatMap(float[] values)
    {
        if (values.Length != _splatMap.Length)
            return;

        for (int i = 0; i < values.Length; i++)
        {
            _splatMap[i] = Mathf.Clamp01(values[i]);
        }
    }

    /// <summary>
    /// Dirt rises toward 1 in the counted channel, or toward 0 when the counter is reversed. The
    /// brush falls off smoothly from its centre to its edge.
    /// </summary>
    private void Paint(Vector2 texturePoint, float strength, float size)
    {
        if (_splatMap == null || size <= 0)
            return;

        float direction = CountReversed ? -1f : 1f;
        float texel = 1f / _splatMapResolution;
        int minX = Mathf.Max(0, Mathf.FloorToInt((texturePoint.x - size) * _splatMapResolution));
        int maxX = Mathf.Min(_splatMapResolution - 1, Mathf.CeilToInt((texturePoint.x + size) * _splatMapResolution));
        int minY = Mathf.Max(0, Mathf.FloorToInt((texturePoint.y - size) * _splatMapResolution));
        int maxY = Mathf.Min(_splatMapResolution - 1, Mathf.CeilToInt((texturePoint.y + size) * _splatMapResolution));

        bool changed = false;
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                Vector2 texelCentre = new Vector2((x + 0.5f) * texel, (y + 0.5f) * texel);
                float distance = Vector2.Distance(texelCentre, texturePoint);
                if (distance > size)
                    continue;

                float falloff = 1f - (distance / size) * (distance / size);
                int index = y * _splatMapResolution + x;
                _splatMap[index] = Mathf.Clamp01(_splatMap[index] + direction * strength * falloff);
                changed = true;
            }
        }

        if (changed)
            UploadSplatMap();
    }

    private void UploadSplatMap()
    {
        if (_splatTexture == null)
            return;

        var colors = new Color[_splatMap.Length];
        for (int i = 0; i < _splatMap.Length; i++)
        {
            float value = _splatMap[i];
            colors[i] = new Color(value, value, value, value);
        }

        _splatTexture.SetPixels(colors);
        _splatTexture.Apply();
        Graphics.Blit(_splatTexture, _splatRenderTexture);
    }
}
