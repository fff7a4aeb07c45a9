// Stand-in for UnityEngine.ScreenCapture (Unity engine): nothing is drawn, so the screenshot is a blank PNG of the screen's size.
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            CaptureScreenshot(filename, 1);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = superSize < 1 ? 1 : superSize;
            PngBuilder builder = PngBuilder.Create(Screen.width * scale, Screen.height * scale, false);
            string directory = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(filename, builder.Save(new PngBuilder.SaveOptions()));
        }

    }
}
