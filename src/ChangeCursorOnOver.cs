/*
 * Fires a cursor-change signal with the configured cursor when the pointer enters this element and
 * a Normal cursor signal when it leaves. Both are skipped while a Button on the same object is
 * non-interactable, and _isOver lets OnDisable reset the cursor when disabled mid-hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class ChangeCursorOnOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private CursorUIType _onOver = CursorUIType.Click;

    [Inject] private readonly SignalBus _signalBus;

    private Button _button;
    private bool _isOver;
    
    private void Start()
    {
        _button = GetComponent<Button>();
    }

    private void OnDisable()
    {
        if (_isOver == true)
        {
            OnPointerExit(null);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (CantChangeCursor() == true) return;
        
        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = _onOver});
        _isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (CantChangeCursor() == true) return;
        
        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Normal});
        _isOver = false;
    }

    private bool CantChangeCursor()
    {
        // Without a Button the cursor always changes; only a present, non-interactable Button
        // blocks it.
        if (_button == null) return false;
        if (_button.interactable == true) return false;

        return true;
    }
}
