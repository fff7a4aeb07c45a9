using UnityEngine;
using UnityEngine.Video;

namespace Player.Scenes
{
    /// <summary>
    /// "Intro" (build index 0): the studio intro, no installers. Its Intro loads "Main Menu" additively and lets it
    /// in once its animation reports DoneShowing (an animation event; nothing animates here, so the start opens the
    /// menu itself).
    /// </summary>
    public static class IntroScene
    {
        public static void Build()
        {
            SceneKit.AddCamera();
            Intro intro = new GameObject("Intro").AddComponent<Intro>();
            intro.gameObject.AddComponent<VideoPlayer>();
            Placeholders.FillHierarchy(intro.gameObject);
        }
    }
}
