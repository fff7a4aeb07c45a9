/*
 * Pauses the game with a list of callers: each pause request adds its caller Component, and time
 * resumes only when an unpause arrives while the list is empty. Pausing sets timeScale to 0 and
 * switches input to the UI action map, and unpausing sets timeScale back to 1 and undoes that
 * switch. Every frame a weight drifts toward 0 while time is stopped and toward 1 otherwise. Two
 * audio snapshots are blended using that weight and one minus it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UnityEngine.Audio;

public class GameTimeController : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus;
    [SerializeField]
    private AudioMixer _audioMixer;
    [SerializeField]
    private AudioMixerSnapshot[] _snapshots;
    [SerializeField]
    private float[] _weights;
    [SerializeField]
    private float _snapshotTransmisionSpeed = 2f;
    /// <summary>
    /// Weight of the first snapshot, while the second gets one minus it. It is clamped to 0..1 one
    /// frame after it crosses a bound.
    /// </summary>
    public float _snapshotWeight = 0f;
    /// <summary>
    /// Callers that currently hold a pause, with one entry per caller however many times it paused.
    /// </summary>
    [SerializeField]
    private List<Component> _components = new List<Component>();

    /// <summary>
    /// Forces normal speed on enable, which undoes, for example, a 0 set earlier by
    /// CustomSceneManager.LoadSceneAsync.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<PauseEvent>(GameTime);
        _signalBus.Subscribe<OnExitSceneEvent>(ResetWeightOfSnapshots);
        Time.timeScale = 1;
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PauseEvent>(GameTime);
        _signalBus.Unsubscribe<OnExitSceneEvent>(ResetWeightOfSnapshots);
    }

    private void Update()
    {
        SetWeightOfSnapshot();
        NuteSounds();
    }

    /// <summary>
    /// Returns true if this caller paused the game.
    /// </summary>
    /// <param name="caller">The one who paused the game. Usually should be passed
    /// as "this".</param>
    public bool PausedByThis(Component caller)
    {
        return _components.Contains(caller);
    }

    /// <summary>
    /// Pauses and unpausesGame by signal.
    /// </summary>
    /// <param name="myEvent">Contains the boolean that pauses (true) or unpause (false) the game.</param>
    private void GameTime(PauseEvent myEvent)
    {
        if (myEvent.PauseGame)
        {
            if (!_components.Contains(myEvent.caller))
            {
                _components.Add(myEvent.caller);
            }
            PauseGame();
        }
        else
        {
            if (_components.Contains(myEvent.caller))
            {
                _components.Remove(myEvent.caller);
            }
            UnpauseGame();
        }
    }

    /// <summary>
    /// Skips the input switch when time is already stopped, so a second caller does not push
    /// another UI action map.
    /// </summary>
    private void PauseGame()
    {
        if (_components.Count <= 0)
        {
            return;
        }
        if (TimeIsStopped())
        {
            return;
        }
        _signalBus.Fire<SwitchInputActionMapEvent>(new SwitchInputActionMapEvent(ActionMap.UI, this));
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Does nothing unless time is stopped and no caller remains, so two callers and one unpause
    /// leave time at 0.
    /// </summary>
    private void UnpauseGame()
    {
        if (!TimeIsStopped())
        {
            return;
        }
        if (_components.Count > 0)
        {
            return;
        }
        _signalBus.Fire<UndoInputActionMapEvent>(new UndoInputActionMapEvent(this));
        Time.timeScale = 1;
    }

    /// <summary>
    /// Uses unscaled delta so the fade keeps going while timeScale is 0. At speed 2, a full fade
    /// takes about half a second.
    /// </summary>
    private void SetWeightOfSnapshot()
    {
        if (Time.timeScale == 0)
        {
            if (_snapshotWeight <= 0f)
            {
                _snapshotWeight = 0f;
                return;
            }
            _snapshotWeight -= Time.unscaledDeltaTime * _snapshotTransmisionSpeed;
        }
        else 
        {
            if (_snapshotWeight >= 1f)
            {
                _snapshotWeight = 1f;
                return;
            }
            _snapshotWeight += Time.unscaledDeltaTime * _snapshotTransmisionSpeed;
        }
    }

    private void NuteSounds()
    {
       _weights[0] = _snapshotWeight;
       _weights[1] = Mathf.Lerp(1f, 0f, _snapshotWeight/1f);
        _audioMixer.TransitionToSnapshots(_snapshots, _weights, 0f);
    }

    /// <summary>
    /// Jumps straight to full weight instead of fading, then applies the blend at once.
    /// </summary>
    private void ResetWeightOfSnapshots()
    {
        _snapshotWeight = 1f;
        NuteSounds();
    }


    public bool TimeIsStopped()
    {
        return Time.timeScale == 0;
    }
}
