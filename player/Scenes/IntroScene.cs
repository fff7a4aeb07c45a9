using UnityEngine;
using UnityEngine.Video;

namespace Player.Scenes
{
    /// <summary>
    /// "Intro" (build index 0): the studio intro, no installers. Its Intro loads "Main Menu" additively, lets it in
    /// once its animation reports DoneShowing, plays "Hide" and unloads itself on DoneHiding (the clips' events).
    /// </summary>
    public static class IntroScene
    {
        public static void Build()
        {
            SceneKit.AddCamera();
            Intro intro = new GameObject("Intro").AddComponent<Intro>();
            Prefabs.SetField(intro, "_video", intro.gameObject.AddComponent<VideoPlayer>());
            // Enabled once the video is prepared; its clip shows the logo, then the code plays "Hide".
            Animator animator = intro.gameObject.AddComponent<Animator>();
            animator.enabled = false;
            intro.gameObject.AddComponent<AnimatorClips>()
                .Add(null, (3f, nameof(Intro.DoneShowing)))
                .AddState("Hide", (1f, nameof(Intro.DoneHiding)));
            Prefabs.SetField(intro, "_animator", animator);
            Placeholders.FillHierarchy(intro.gameObject);
        }
    }
}
