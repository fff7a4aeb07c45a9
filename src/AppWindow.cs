/*
 * A window shown by activating its GameObject and hidden either through an animator "Hide" trigger
 * or, if the animator is disabled, at once.
 */
using UnityEngine;

public class AppWindow : MonoBehaviour
{
    public AppWindow()
    {
    }

    [SerializeField]
    private Animator _animator = null;

    private void Start()
    {
    }

    public void Toggle()
    {
        if (gameObject.activeInHierarchy)
        {
            Hide();
            return;
        }
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (_animator.enabled == false)
        {
            DoneHide();
            return;
        }
        // The object stays active after this trigger until DoneHide is called.
        _animator.SetTrigger("Hide");
    }

    public void DoneHide()
    {
        gameObject.SetActive(false);
    }
}
