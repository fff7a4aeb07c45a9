/*
 * Keeps a localization parameter filled with the current input glyph for a configured action, and
 * refreshes it when input icons change while this component is enabled. The glyph from
 * KeyIconHandler is tinted with the hex colour. A glyph containing "sprite" is treated as a sprite
 * tag and gets a colour attribute inserted before its last character; any other text is wrapped in
 * colour tags.
 */
using System;
using I2.Loc;
using UnityEngine;
using Zenject;

public class TranslationsKeyIndexSetter : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    [SerializeField] private CompositeKey _keys = new CompositeKey();

    [SerializeField] private LocalizationParamsManager _params;

    [SerializeField] private string _keyIconColorHex = "FF0000";
    
    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateInputIconsEvent>(UpdateIcon);
        
        UpdateIcon();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateInputIconsEvent>(UpdateIcon);
    }

    private void UpdateIcon()
    {
        // With no params manager there is nowhere to write the glyph, so nothing is looked up.
        if (!_params) return;

        var icon = _keyIconHandler.GetInputIcon(_keys.ActionType, _keys.ID, _keys.CompositeID, _keys.Suffix);

        // An empty hex value leaves the glyph untinted.
        if (!string.IsNullOrEmpty(_keyIconColorHex))
        {
            if (icon.Contains("sprite"))
            {
                // Example: <sprite=3> becomes <sprite=3 color=#FF0000>; this assumes the tag ends
                // with its closing bracket.
                icon = icon.Substring(0, icon.Length - 1);
                icon += " color=#" + _keyIconColorHex + ">";
            }
            else
            {
                icon = "<color=#" + _keyIconColorHex + ">" + icon + "</color>";
            }
        }
        
        _params.SetParameterValue(TranslationKeys.KeyIndex, icon);
    }

    /// <summary>
    /// The inspector-editable arguments passed to GetInputIcon.
    /// </summary>
    [Serializable]
    private class CompositeKey
    {
        public InputActionIconIndexType ActionType;
        public int ID;
        public int CompositeID;
        public string Suffix = "";
    }
}
