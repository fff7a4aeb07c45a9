/*
 * Chooses the Steam app ID for the current build and passes it to the Steam communicator when
 * Zenject initializes this object. IDs for the demo, prologue and full builds come from serialized
 * fields. A fixed ID is used instead when _checkOnlyStaticID is set.
 */
using UnityEngine;
using Zenject;
using System;

[Serializable]
public class SteamAppIDHandler : IInitializable
{
    [SerializeField]
    private uint _staticID = 0;

    [SerializeField]
    private uint _demoID = 0;

    [SerializeField]
    private uint _prologueID = 0;

    [SerializeField]
    private uint _finalVersionID = 0;

    private bool _checkOnlyStaticID;

    public uint DemoID => _demoID;
    public uint PrologueID => _prologueID;
    public uint FinalVersionID => _finalVersionID;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly GameplaySettings _gameplaySettings;

    public void Initialize()
    {
        if (_checkOnlyStaticID)
        {
            _steamCommunicator.SetAppID(_staticID);
            return;
        }

        _steamCommunicator.SetAppID(CurrentAppID());
    }

    /// <summary>
    /// The checks run in order, so the first flag that is set wins. For example, a build marked
    /// both prologue and demo gets the prologue ID. Full, beta and any build with no flag set all
    /// get the final version ID.
    /// </summary>
    private uint CurrentAppID()
    {
        if (_gameplaySettings.IsPrologue)
        {
            return _prologueID;
        }
        if (_gameplaySettings.IsDemo)
        {
            return _demoID;
        }
        if (_gameplaySettings.IsFull)
        {
            return _finalVersionID;
        }
        if (_gameplaySettings.IsBeta)
        {
            return _finalVersionID;
        }

        return _finalVersionID;
    }
}
