/*
 * Tests at startup whether two drawing compute shaders really write to a texture, and stores each
 * result in the injected gameplay settings. Start runs a coroutine that binds a vertex buffer to
 * the world shader and waits two fixed-update and end-of-frame pairs. It then runs the texture
 * test to completion before the world test. Each test clears an 8x8 float render texture to black,
 * dispatches its shader with a strong brush, waits again, reads the pixels back and counts any
 * colour at pixel (0,0) as working.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class ComputeShadersEntityTest : MonoBehaviour
{
   [SerializeField] private bool _debug = false;
   [Inject] private readonly ComputeShaders _computeShaders;
   [Inject] private readonly GameplaySettings _gameplaySettings;
   private ComputeShader _drawingWorldComputeShader;
   private ComputeShader _drawingTextureComputeShader;
   private RenderTexture _renderTexture;
   private RenderTexture _renderWorldTexture;
   /// <summary>
   /// Serialized but hidden. When it is null or empty at startup, it is filled with ten zeroed
   /// vertices, so the buffer always has data to upload.
   /// </summary>
   [SerializeField, HideInInspector] Vert[] _verts;
   /// <summary>
   /// Created in SetVertBuffer and bound to the world shader. DrawWorld releases it after
   /// dispatching, and OnDestroy disposes it if it is still referenced.
   /// </summary>
   ComputeBuffer _vertBuffer;

   private void Awake()
   {
      // Instantiate makes copies, so the parameters set later go to these copies rather than to
      // the shared shader assets.
      _drawingWorldComputeShader = Instantiate(_computeShaders.DrawToWorldComputeShader);
      _drawingTextureComputeShader = Instantiate(_computeShaders.DrawToTextureComputeShader);
      // 8x8 matches the 8x8 readback and gives DrawOnTexture exactly one thread group per axis.
      // Random write must be enabled for a compute shader to write into these textures.
      _renderTexture = new RenderTexture(8, 8, 1, RenderTextureFormat.ARGBFloat);
      _renderWorldTexture = new RenderTexture(8, 8, 1, RenderTextureFormat.ARGBFloat);
      _renderTexture.enableRandomWrite = true;
      _renderWorldTexture.enableRandomWrite = true;
   }

   private void Start()
   {
      StartCoroutine(SetGameSettings());
   }

   private IEnumerator SetGameSettings()
   {
      SetVertBuffer();
      // Waits let the scene settle before testing. Because SetVertBuffer runs first, the world
      // shader's verts buffer is bound before DrawWorld is dispatched.
      yield return new WaitForFixedUpdate();
      yield return new WaitForEndOfFrame();
      yield return new WaitForFixedUpdate();
      yield return new WaitForEndOfFrame();
      yield return StartCoroutine(TestDrawTexture(false));
      yield return StartCoroutine(TestDrawTexture(true));
   }

   private IEnumerator TestDrawTexture(bool world)
   {
      // The texture is cleared to black first, so any non-zero colour read later can only come
      // from the dispatch.
      RenderTexture.active = null;
      RenderTexture temp = world ? _renderWorldTexture : _renderTexture;
      temp.enableRandomWrite = true;
      // Random write is set again before Create, which allocates the GPU texture with that flag.
      temp.Create();
      RenderTexture.active = temp;
      GL.Clear(true, true, Color.black);
      RenderTexture.active = null;
      if (world)
      {
         DrawWorld(Vector3.zero, ref temp, ColorChannel.Green, 1, 100, true);
      }
      else
      {
         DrawOnTexture(Vector3.zero, ref temp, ColorChannel.Red, 1, 100, true, true);
      }
      // These waits give the dispatch time to complete before the readback below.
      yield return new WaitForFixedUpdate();
      yield return new WaitForEndOfFrame();
      yield return new WaitForFixedUpdate();
      yield return new WaitForEndOfFrame();

      // ReadPixels copies from the active render texture, so temp must be active here.
      RenderTexture.active = temp;
      Texture2D texture = new Texture2D(8, 8);
      texture.ReadPixels(new Rect(0, 0, 8, 8), 0, 0);

      // Only the RGB of pixel (0,0) is checked, so a result written only to alpha would count as
      // not working. Both tests draw at the origin.
      bool contain = texture.GetPixel(0, 0).r + texture.GetPixel(0, 0).g + texture.GetPixel(0, 0).b > 0;

      if (world)
      {
         if (!contain) Debug.LogError("DrawWorldComputeShaderWorks assinged as not working");
         _gameplaySettings.DrawWorldComputeShaderWorks = contain;
      }
      else
      {
         if (!contain) Debug.LogError("DrawTextureComputerShaderWorks assinged as not working");
         _gameplaySettings.DrawTextureComputerShaderWorks = contain;
      }
      RenderTexture.active = null;
   }

   public void DrawOnTexture(Vector3 texturePoint, ref RenderTexture splatMap, ColorChannel channel, float brushSize, float brushStrength, bool smoothSize = true, bool includeDeltaTime = true)
   {
      _drawingTextureComputeShader.SetTexture(0, "Result", splatMap);
      _drawingTextureComputeShader.SetFloat("Resolution", splatMap.width);
      _drawingTextureComputeShader.SetInt("UseRed", channel == ColorChannel.Red ? 1 : 0);
      _drawingTextureComputeShader.SetInt("UseGreen", channel == ColorChannel.Green ? 1 : 0);
      _drawingTextureComputeShader.SetInt("UseBlue", channel == ColorChannel.Blue ? 1 : 0);
      _drawingTextureComputeShader.SetInt("UseTransparency", channel == ColorChannel.Alpha ? 1 : 0);
      // With includeDeltaTime, strength scales with frame time. Strength 100 at a 0.02 s frame
      // becomes 2.
      _drawingTextureComputeShader.SetFloat("Strength", includeDeltaTime ? brushStrength * Time.deltaTime : brushStrength);
      _drawingTextureComputeShader.SetFloat("BrushSize", brushSize);
      _drawingTextureComputeShader.SetInt("SmoothColor", smoothSize ? 1 : 0);
      _drawingTextureComputeShader.SetVector("TexturePosition", texturePoint);
      // Width and height are integer-divided by 8 for the thread-group count, so the 8x8 test
      // texture gets a single group.
      _drawingTextureComputeShader.Dispatch(0, splatMap.width / 8, splatMap.height / 8, 1);
   }

   public void DrawWorld(Vector3 worldPoint, ref RenderTexture splatMap, ColorChannel channel, float brushSize, float brushStrength, bool smoothSize = true)
   {
      _drawingWorldComputeShader.SetTexture(0, "Result", splatMap);
      _drawingWorldComputeShader.SetFloat("Resolution", splatMap.width);
      _drawingWorldComputeShader.SetInt("UseRed", channel == ColorChannel.Red ? 1 : 0);
      _drawingWorldComputeShader.SetInt("UseGreen", channel == ColorChannel.Green ? 1 : 0);
      _drawingWorldComputeShader.SetInt("UseBlue", channel == ColorChannel.Blue ? 1 : 0);
      _drawingWorldComputeShader.SetInt("UseTransparency", channel == ColorChannel.Alpha ? 1 : 0);
      // Unlike DrawOnTexture, strength here is always multiplied by Time.deltaTime.
      _drawingWorldComputeShader.SetFloat("Strength", brushStrength * Time.deltaTime);
      _drawingWorldComputeShader.SetFloat("BrushSize", brushSize);
      _drawingWorldComputeShader.SetInt("SmoothColor", smoothSize ? 1 : 0);
      _drawingWorldComputeShader.SetVector("MainPosition", Vector3.zero);
      // One thread group is dispatched, whatever the texture size.
      _drawingWorldComputeShader.Dispatch(0, 1, 1, 1);
      // Releases the buffer bound in SetVertBuffer, so SetVertBuffer has to run again before any
      // further DrawWorld call.
      _vertBuffer.Release();
   }

   void GetVerts()
   {
      _verts = new Vert[10];
      for (int i = 0; i < 10; i++)
      {
         _verts[i].Position = Vector3.zero;
         _verts[i].UV = Vector2.zero;
      }
   }

   void SetVertBuffer()
   {
      if (_verts == null || _verts.Length == 0)
      {
         GetVerts();
      }

      // The stride is 20 bytes per vertex: three 4-byte floats for Position plus two for UV. It
      // must match the Vert layout.
      const int sizeOfV3 = 3 * 4;
      const int sizeOfV2 = 2 * 4;
      int totalSize = sizeOfV3 + sizeOfV2;
      _vertBuffer = new ComputeBuffer(_verts.Length, totalSize);
      _vertBuffer.SetData(_verts);

      _drawingWorldComputeShader.SetBuffer(0, "verts", _vertBuffer);
   }

   void OnDestroy()
   {
      if (_vertBuffer != null)
      {
         _vertBuffer.Dispose();
         _vertBuffer = null;
      }
   }
}
