// Stand-in for UnityEngine.Resolution (Unity engine): a screen size and refresh rate.
namespace UnityEngine
{
    public struct Resolution
    {
        private int _width;
        private int _height;
        private int _refreshRate;

        public int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int refreshRate
        {
            get { return _refreshRate; }
            set { _refreshRate = value; }
        }

        public override string ToString()
        {
            return $"{_width} x {_height} @ {_refreshRate}Hz";
        }
    }
}
