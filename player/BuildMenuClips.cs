using UnityEngine;

namespace Player
{
    /// <summary>
    /// Plays the part of the build menu's Show and Hide clips (art that is not here): Show brings the menu's content
    /// in, Hide takes it away. Called by AnimatorClips when BuildMode sets the menu animator's triggers (and the
    /// package window's Hide, the same way).
    /// </summary>
    public sealed class BuildMenuClips : MonoBehaviour
    {
        [SerializeField] private GameObject _content;

        public void SetContent(GameObject content) => _content = content;

        public void ShowMenu() => _content.SetActive(true);

        public void HideMenu() => _content.SetActive(false);
    }
}
