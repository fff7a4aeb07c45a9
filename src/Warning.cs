/*
 * Shows a warning panel only on the first run by storing a flag in PlayerPrefs; later runs
 * deactivate it at Start, and a context menu entry clears the flag.
 */
using UnityEngine;

public class Warning : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    private void Start()
    {
        if (PlayerPrefs.GetInt("Warning Shown", 0) >= 1)
        {
            Close();
        }
        else
        {
            PlayerPrefs.SetInt("Warning Shown", 1);
        }
    }

    public void StartHide()
    {
        _animator.SetTrigger("Hide");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    [ContextMenu("Show Warning Again")]
    void ResetWarning()
    {
        PlayerPrefs.SetInt("Warning Shown", 0);
    }
}
