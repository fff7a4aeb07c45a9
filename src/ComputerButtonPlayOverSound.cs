/*
 * When the pointer enters the Button on this object, plays the hover sound through the nearest
 * ComputerAudioManager above it; a button that is not interactable stays silent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ComputerButtonPlayOverSound : MonoBehaviour, IPointerEnterHandler
{
    private ComputerAudioManager _audio;
    private Button _button;
    
    void Start()
    {
        _audio = GetComponentInParent<ComputerAudioManager>();
        _button = GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_button.interactable)
        {
            return;
        }
        
        _audio.PlayMouseOverButton();
    }
}
