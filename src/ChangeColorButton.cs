/*
 * Opens a color picker on click, seeds it with the stored color and registers a callback that
 * stores the applied color and tints each probe image with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tayx.Graphy.CustomizationScene;

[RequireComponent(typeof(Button))]
public class ChangeColorButton : MonoBehaviour
{
    [SerializeField] private G_CUIColorPicker _colorPicker;
    [SerializeField] private List<Image> _probeColor = new List<Image>();

    private Button _button;
    private Color _color;

    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        _colorPicker.gameObject.SetActive(true);
        _colorPicker.Color = _color;
        
        _colorPicker.SetOnApply(c => SetValueWithoutNotify(c));
    }

    public void SetValueWithoutNotify(Color color)
    {
        // Alpha is forced to 1, so any color set through here is opaque.
        color.a = 1;
        
        _color = color;

        foreach (var singleColor in _probeColor)
        {
            singleColor.color = color;
        }
    }
    
    public Color GetColor()
    {
        return _color;
    }
}
