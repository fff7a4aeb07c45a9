/*
 * Payloads for pausing, leaving a scene, and locking the pause menu or pausing itself; PauseEvent
 * stores the calling Component next to its flag.
 */
using UnityEngine;

public class PauseEvent
{
    public Component caller;
    public bool PauseGame;
}

public class OnExitSceneEvent { }

public class BlockExitPauseMenuEvent
{
    public bool Toggle;
}

public class ToggleAllowToPauseEvent
{
    public bool Allow;
}
