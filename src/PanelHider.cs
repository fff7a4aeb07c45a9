/*
 * On any frame where the exit-UI input is pressed, sets the animator's Hide trigger. Close
 * deactivates the object rather than destroying it, so it can be shown again.
 */
using UnityEngine;
using Zenject;

public class PanelHider : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [Inject] private readonly InputData _inputData;
    
    
    private void Update()
    {
        InputListener();
    }
    
    private void InputListener()
    {
        if (!_inputData.ExitUIPressed)
            return;

        _animator.SetTrigger("Hide");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
