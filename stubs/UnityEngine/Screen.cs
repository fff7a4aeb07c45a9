// Stand-in for UnityEngine.Screen (Unity engine): one 1920x1080 display whose window keeps the size and mode it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        private static readonly DisplayInfo _display = new DisplayInfo { handle = 1, width = 1920, height = 1080, name = "Display 1" };

        private static readonly Resolution[] _resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        private static int _width = 1920;
        private static int _height = 1080;
        private static Resolution _currentResolution = _resolutions[_resolutions.Length - 1];
        private static FullScreenMode _fullScreenMode = FullScreenMode.FullScreenWindow;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        public static Resolution currentResolution
        {
            get { return _currentResolution; }
        }

        /// <summary>
        /// The supported resolutions, the largest last.
        /// </summary>
        public static Resolution[] resolutions
        {
            get { return (Resolution[])_resolutions.Clone(); }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return _fullScreenMode; }
            set { _fullScreenMode = value; }
        }

        public static DisplayInfo mainWindowDisplayInfo
        {
            get { return _display; }
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            // The new size and mode take effect at once here, while Unity applies a resolution
            // change only when the current frame ends.
            _width = width;
            _height = height;
            _fullScreenMode = fullscreenMode;
            _currentResolution = new Resolution
            {
                width = width,
                height = height,
                refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : _currentResolution.refreshRate
            };
        }

        public static void GetDisplayLayout(List<DisplayInfo> displayLayout)
        {
            displayLayout.Clear();
            displayLayout.Add(_display);
        }

        /// <summary>
        /// There is only one display, so the window stays; the operation is already done.
        /// </summary>
        public static AsyncOperation MoveMainWindowTo(ref DisplayInfo display, Vector2Int position)
        {
            return AsyncOperation.Done();
        }
    }
}
