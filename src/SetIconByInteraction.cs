/*
 * Fills a text field with input icons for a configured list of keys. The text is rebuilt on enable
 * and whenever an input-icon update is signalled. Icons come from the injected icon handler and
 * are filtered by the current input device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using Zenject;

public class SetIconByInteraction : MonoBehaviour
{
    [SerializeField] private List<CompositeKey> _keys = new List<CompositeKey>();

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    [Inject] private readonly InputController _inputController;


    [SerializeField] private TMP_Text _inputText;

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
        if (!_inputText)
        {
            return;
        }

        StringBuilder stringBuilder = new StringBuilder();
        foreach (CompositeKey key in _keys)
        {
            // Keys with Device None are always shown; other keys only when they match the current
            // device. For example, keys for None, Gamepad and Keyboard on a keyboard give
            // icon1/icon3.
            if (key.Device != Device.None)
            {
                if (_inputController.GetCurrentDevice() != key.Device)
                {
                    continue;
                }
            }

            // Each shown key after the first is preceded by its own separator, so the text never
            // starts with one.
            if (stringBuilder.Length != 0)
            {
                stringBuilder.Append(key.PrefixSpaceCharacter);
            }

            stringBuilder.Append(_keyIconHandler.GetInputIcon(key.ActionType, key.ID, key.CompositeID, key.SuffixKey));
        }

        _inputText.text = stringBuilder.ToString();
    }

    [Serializable]
    private class CompositeKey
    {
        public Device Device;
        public InputActionIconIndexType ActionType;
        public int ID;
        public int CompositeID;
        public string SuffixKey = "";
        public string PrefixSpaceCharacter = "/";
    }
}
