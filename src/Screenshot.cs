/*
 * Captures the main camera's view at screen size as a texture or a sprite. TakeScreenshot renders
 * the camera into a temporary render texture and reads the pixels into an RGB texture. It then
 * restores the camera target and the active render texture.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public static class Screenshot
{
  //not the best quality
  public static Texture2D TakeScreenshot()
  {
    int width = Screen.width;
    int height = Screen.height;

    Camera mainCamera = Camera.main;

    RenderTexture renderTexture = new RenderTexture(width, height, 24);
    mainCamera.targetTexture = renderTexture;

    Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);

    mainCamera.Render();

    RenderTexture.active = renderTexture;
    screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
    screenshot.Apply();
    RenderTexture.active = null;
    mainCamera.targetTexture = null;

    Object.Destroy(renderTexture);

    return screenshot;
  }

  public static Sprite TakeSpriteScreenshot()
  {
    Texture2D original = TakeScreenshot();
    // The sprite is built on a copy while the first texture is destroyed, and its pivot is the
    // center.
    Texture2D screenShot = Object.Instantiate(original);
    Object.Destroy(original);
    return Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f));
  }
}
