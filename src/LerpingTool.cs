/*
 * Blends a texture into a render texture where a mask selects it, using a compute shader. Lerp
 * copies the main texture, the mask and the mask texture into temporary random-write render
 * textures sized like main. It binds them with main as the output, sets the channel flags and
 * cover amount, dispatches kernel 0 and then releases the temporaries.
 */
using UnityEngine;

public static class LerpingTool
{
  static ComputeShader _lerpingComputeShader;

  public static void MultiLerp()
  {

  }

  // lerps textures by mask
  public static void Lerp(ref RenderTexture main, Texture2D mask, Texture2D maskTexture, float coverPercent = 1)
  {
    RenderTexture newMain = new RenderTexture(main.width, main.height, 24);
    newMain.enableRandomWrite = true;
    RenderTexture.active = newMain;
    // Main is copied before it is bound as Result, so the kernel reads an unchanged copy while it
    // writes into main.
    Graphics.Blit(main, newMain);
    newMain.Create();

    RenderTexture newMask = new RenderTexture(main.width, main.height, 24);
    newMask.enableRandomWrite = true;
    RenderTexture.active = newMask;
    Graphics.Blit(mask, newMask);
    newMask.Create();

    RenderTexture newMaskTexture = new RenderTexture(main.width, main.height, 24);
    newMaskTexture.enableRandomWrite = true;
    RenderTexture.active = newMaskTexture;
    Graphics.Blit(maskTexture, newMaskTexture);
    newMaskTexture.Create();

    // main itself is the output, so the caller's texture is changed in place.
    _lerpingComputeShader.SetTexture(0, "Result", main);
    _lerpingComputeShader.SetTexture(0, "MainTexture", newMain);
    _lerpingComputeShader.SetTexture(0, "Mask", newMask);
    _lerpingComputeShader.SetTexture(0, "MaskTexture", newMaskTexture);

    _lerpingComputeShader.SetInt("UseRed", 1);
    _lerpingComputeShader.SetInt("UseGreen", 1);
    _lerpingComputeShader.SetInt("UseBlue", 1);
    _lerpingComputeShader.SetInt("UseTransparency", 0);

    _lerpingComputeShader.SetFloat("CoverPercent", coverPercent);

    // The group counts are width and height divided by 8, so a 512 by 512 texture dispatches 64 by
    // 64 thread groups.
    _lerpingComputeShader.Dispatch(0, main.width / 8, main.height / 8, 1);

    RenderTexture.active = null;
    newMain.Release();
    newMask.Release();
    newMaskTexture.Release();
  }
}
