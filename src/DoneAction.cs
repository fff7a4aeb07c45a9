/*
 * Pairs a player action with how many times it was received.
 */
using UnityEngine;

public class DoneAction
{
    public PlayerAction PlayerAction;
    public int Counter;
}
