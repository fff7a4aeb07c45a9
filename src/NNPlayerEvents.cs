/*
 * Payloads for player control: animal interaction, animation start, blocking, camera and player
 * reset, bug reports, sounds, focus refresh, input action map switching and undo, icon updates and
 * debug info.
 */
using UnityEngine;

//use toggle to lock
public class AnimalInteractionEvent
{
    public AnimalInfo Animal;
    public bool Enabled;
}

public class StartAnimationEvent
{
    //start / stop animating player
    public GameObject ObjectToGive;
    public AnimalInfo Animal;
    public Transform AnimationPoint;
    public IAnimatable Caller;

    /// <summary>
    /// Starts true; the other fields here stay null unless set.
    /// </summary>
    public bool StartFromAnimationPoint = true;
}

public class BlockPlayerEvent
{
    public object Caller;
    public bool Blocked;
    public bool HideCursor = true; //only works for blocker

    /// <summary>
    /// hideCursor defaults to true both here and in the field initializer, so new
    /// BlockPlayerEvent(true, this) keeps HideCursor true and stores this as Caller.
    /// </summary>
    public BlockPlayerEvent(bool block, object caller, bool hideCursor = true)
    {
        Blocked = block;
        Caller = caller;
        HideCursor = hideCursor;
    }
}

public class ResetPlayerCameraEvent { }

public class ResetPlayerEvent { }

public class OpenBugReportEvent { }

public class PlayInteractionSoundEvent
{
    public SoundID SoundID;
}

public class RefreshPlayerFocusEvent
{
    public Interactable Interactable;
}

public class SwitchInputActionMapEvent
{
    /// <summary>
    /// Pairs the target ActionMap with its caller; the undo event below carries only a caller and
    /// names no map.
    /// </summary>
    public SwitchInputActionMapEvent(ActionMap actionMap, object caller)
    {
        ActionMap = actionMap;
        Caller = caller;
    }

    public object Caller;
    public ActionMap ActionMap;
}

public class UndoInputActionMapEvent
{
    public UndoInputActionMapEvent(object caller)
    {
        Caller = caller;
    }

    public object Caller;
}

public class UpdateInputIconsEvent { }

/// <summary>
/// Key and Info are separate strings, so a debug line is identified by Key alongside its Info text.
/// </summary>
public class PassDebugInfoEvent
{
    public string Key;
    public string Info;
}
