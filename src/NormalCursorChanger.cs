/*
 * Copies the game cursor ID from the current settings into ID and reports it through
 * OnValueChanged, once on enable and again on each RefreshSettingsEvent.
 */
using UnityEngine;
using Zenject;

public class NormalCursorChanger : MonoBehaviour, IIDChooser
{
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly SignalBus _signalBus;

    public int ID { get; set; }

    public int MaxID { get; set; }

    public event IntEvent OnValueChanged;
    
    
    private void OnEnable()
    {
        // Reading the setting on enable, before subscribing, picks up any change made while the
        // component was disabled.
        Refresh();
        
        _signalBus.Subscribe<RefreshSettingsEvent>(Refresh);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshSettingsEvent>(Refresh);
    }

    private  void Refresh()
    {
        SetValue(_gameSetting.CurrentSetting.GameCursorID);
    }

    public void SetValue(int value)
    {
        // OnValueChanged is raised on every call, even when the value equals the current ID.
        ID = value;
        OnValueChanged?.Invoke(value);
    }
}
