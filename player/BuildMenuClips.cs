using UnityEngine;

namespace Player
{
    /// <summary>
    /// Plays the part of the build menu's and its categories' Show and Hide clips (art that is not here): Show brings
    /// the content in, Hide takes it away. Called by AnimatorClips when BuildMode sets the menu animator's triggers, or
    /// when a category's animator plays those states (and the package window's Hide, the same way).
    /// </summary>
    public sealed class BuildMenuClips : MonoBehaviour
    {
        [SerializeField] private GameObject _content;

        public void SetContent(GameObject content) => _content = content;

        public void ShowMenu() => _content.SetActive(true);

        public void HideMenu() => _content.SetActive(false);
    }
}
