// Stand-in for engine namespaces that src imports but calls nothing from (Unity engine): one plain type each, so the namespaces exist.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    /// <summary>Timeline player: keeps a play state and time; plays nothing.</summary>
    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
        public double duration { get; set; }
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;

        public void Pause() => state = PlayState.Paused;

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0.0;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Sprite atlas asset: keeps its sprites.</summary>
    public class SpriteAtlas : Object
    {
        private Sprite[] _sprites = new Sprite[0];

        public Sprite GetSprite(string name)
        {
            foreach (var sprite in _sprites)
            {
                if (sprite != null && sprite.name == name)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
