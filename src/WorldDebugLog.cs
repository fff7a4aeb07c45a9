/*
 * A key-value debug overlay shown while left Ctrl is held, which lists each key with its latest
 * info on its own line. Awake hides the canvas and then destroys this component.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

public class WorldDebugLog : MonoBehaviour
{
    [SerializeField] private GameObject _canvas;
    [SerializeField] private TextMeshProUGUI _textInfo;

    [Inject] private readonly SignalBus _signalBus;

    private Dictionary<string, string> _dict = new Dictionary<string, string>();
    
    
    private void Awake()
    {
        _canvas.SetActive(false);
        Destroy(this);
    }

    private void Update()
    {
        if (Keyboard.current.leftCtrlKey.wasPressedThisFrame)
        {
            Show();
        }
        
        if (Keyboard.current.leftCtrlKey.wasReleasedThisFrame)
        {
            Hide();
        }
    }

    private void GetDebugInfo(PassDebugInfoEvent myEvent)
    {
        // Updates or inserts the entry, so each key keeps only its newest info.
        if (_dict.ContainsKey(myEvent.Key))
        {
            _dict[myEvent.Key] = myEvent.Info;
        }
        else
        {
            _dict.Add(myEvent.Key, myEvent.Info);
        }
        
        // The text is rebuilt only while visible; Show rebuilds it when the overlay opens.
        if(_canvas.activeInHierarchy)
        {
            Refresh();
        }
    }

    private void Show()
    {
        Refresh();
        _canvas.SetActive(true);
    }

    private void Refresh()
    {
        string info = "";
        
        // Lines follow the dictionary's enumeration order; an entry "fps" with value "60" becomes
        // "fps: 60" plus a newline.
        foreach (var item in _dict.Keys)
        {
            info += item + ": " + _dict[item];
            info += "\n";
        }

        _textInfo.text = info;
    }

    private void Hide()
    {
        _canvas.SetActive(false);
    }
}
