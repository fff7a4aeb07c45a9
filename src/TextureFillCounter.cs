/*
 * Measures what percentage of a render texture is filled in one color channel, using a GPU compute
 * shader. Initialize must run first: it copies the shared counting shader, binds the texture, an
 * optional mask and a two-value uint buffer, and sets the channel flags. Each count dispatches
 * Initialization and then Count on the same buffer. The result is read back either at once through
 * GetFillPercentNonAsync, or later through RequestFillPercent, whose readback callback raises
 * ReturnPercent. The buffer is released when the component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

public class TextureFillCounter : MonoBehaviour
{
    public RenderTexture RenderTexture;
    public Texture2D CountableMask;
    public ColorChannel UsedChannel = ColorChannel.Red;
    [SerializeField] private bool _countReversedColor = false;
    [SerializeField] private bool _printDebug;
    [Inject] private readonly ComputeShaders _computeShaders;


    private ComputeShader _computeShader;
    protected ComputeBuffer _computeBuffer;
    /// <summary>
    /// CPU copy of the buffer: index 0 is the numerator and index 1 the denominator of the
    /// percentage.
    /// </summary>
    private uint[] _info;

    private int _handleInit;
    private int _handleMain;

    /// <summary>
    /// Set while an asynchronous readback is pending, so that requests do not overlap.
    /// </summary>
    private bool _counting;
    private bool _initialized;

    public bool CountReversedColor => _countReversedColor;

    public event ReturnPercent ReturnPercent;

    public void Initialize(RenderTexture texture)
    {
        // Initializing a second time logs an error and keeps the first setup.
        if (_initialized)
        {
            Debug.LogError($"You're trying to intialize second time at {typeof(TextureFillCounter)}");
            return;
        }
        _initialized = true;

        RenderTexture = texture;

        // Two elements of 4 bytes each, matching the two uints in _info.
        _computeBuffer = new ComputeBuffer(2, 4);
        // Stops the buffer's finalizer from running, so it is freed by ComputeShaderCleanup in
        // OnDestroy.
        GC.SuppressFinalize(_computeBuffer);
        _info = new uint[2];
        // A per-component copy, so the bindings and flags below do not change the shared shader
        // asset.
        _computeShader = Instantiate(_computeShaders.CountingComputeShader);

        _handleInit = _computeShader.FindKernel("Initialization");
        _handleMain = _computeShader.FindKernel("Count");
        _computeShader.SetTexture(_handleMain, "_toCountTexture", RenderTexture);
        _computeShader.SetBuffer(_handleMain, "_buffer", _computeBuffer);
        _computeShader.SetBuffer(_handleInit, "_buffer", _computeBuffer);
        // Exactly one flag is 1 for Red, Green or Blue. Any other channel value leaves all three
        // flags at 0.
        _computeShader.SetInt("_countRed", UsedChannel == ColorChannel.Red ? 1 : 0);
        _computeShader.SetInt("_countGreen", UsedChannel == ColorChannel.Green ? 1 : 0);
        _computeShader.SetInt("_countBlue", UsedChannel == ColorChannel.Blue ? 1 : 0);

        // Without a mask, a 1x1 texture is made so that the mask slot is still bound.
        if (CountableMask == null)
        {
            CountableMask = new Texture2D(1, 1);
            CountableMask.SetPixel(1, 1, new Vector4(1, 1, 1, 1));
            CountableMask.Apply();
        }
        _computeShader.SetTexture(_handleMain, "_mask", CountableMask);

    }

    private void OnDestroy()
    {
        ComputeShaderCleanup();
    }

    public float GetFillPercentNonAsync()
    {
        if (!_initialized)
        {
            return 0;
        }

        if (_computeBuffer == null)
        {
            Debug.LogError($"{nameof(_computeBuffer)} is null in {typeof(TextureFillCounter)}");
            return 0;
        }

        if (_computeShader == null)
        {
            Debug.LogError($"{nameof(_computeShader)} is null in {typeof(TextureFillCounter)}");
            return 0;
        }

        if (RenderTexture == null)
        {
            Debug.LogError($"{nameof(RenderTexture)} is null in {typeof(TextureFillCounter)}");
            return 0;
        }

        _computeShader.Dispatch(_handleInit, 64, 1, 1);
        // Width and height are split into groups of 8 by integer division, so a 100x64 texture
        // dispatches 12x8 groups.
        _computeShader.Dispatch(_handleMain, RenderTexture.width / 8, RenderTexture.height / 8, 1);

        _computeBuffer.GetData(_info);

        var redChannel = (float)_info[0];
        var r = (float)_info[1];

        // For example, _info {30, 120} gives 25 percent, or 75 percent when the reversed color is
        // counted.
        var percent = (100f * redChannel) / r;

        if (_countReversedColor)
        {
            percent = 100f - percent;
        }

        return percent;
    }

    public void RequestFillPercent()
    {
        if (!_initialized)
        {
            return;
        }

        if (_computeBuffer == null)
        {
            Debug.LogError($"{nameof(_computeBuffer)} is null in {typeof(TextureFillCounter)}");
            return;
        }

        if (_computeShader == null)
        {
            Debug.LogError($"{nameof(_computeShader)} is null in {typeof(TextureFillCounter)}");
            return;
        }

        if (_counting)
        {
            return;
        }

        _counting = true;

        _computeShader.Dispatch(_handleInit, 64, 1, 1);
        _computeShader.Dispatch(_handleMain, RenderTexture.width / 8, RenderTexture.height / 8, 1);

        // The result arrives in DataReturned on a later frame. Until then, further requests are
        // skipped.
        AsyncGPUReadback.Request(_computeBuffer, DataReturned);
    }

    private void DataReturned(AsyncGPUReadbackRequest request)
    {
        if (request.hasError)
        {
            Debug.LogError($"{typeof(AsyncGPUReadbackRequest)} has error");
            _counting = false;
            // On a failed readback the flag is cleared so that counting can resume, and listeners
            // receive 1.
            ReturnPercent?.Invoke(1);
            return;
        }

        var data = request.GetData<uint>(0);
        data.CopyTo(_info);

        _counting = false;

        var channel = (float)_info[0];
        var r = (float)_info[1];
        // A zero denominator becomes 100, so _info {30, 0} reports 30 percent.
        r = r == 0 ? 100 : r;

        var percent = (100f * channel) / r;

        if (_printDebug) 
        {
            print("percent: " + (channel / r));
            print("Only mask: " + r);
            print("Whole: " + channel);
        }

        if (_countReversedColor)
        {
            percent = 100f - percent;
        }

        this.ReturnPercent?.Invoke(percent);
    }

    private void ComputeShaderCleanup()
    {
        if (this._computeBuffer is null)
        {
            return;
        }
        this._computeBuffer.Release();
        this._computeBuffer.Dispose();
        this._computeBuffer = null;
    }
}
