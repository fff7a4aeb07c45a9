//starts when e key is pressed and Interactable is IHoldableAndUsable
using UnityEngine;
public class ForceToPickUpObjectEvent
{
    public Interactable Object;
    public bool Smooth;
}
//starts when player stops looking and begins looking at the object (Interactable and IHoldableAndUsable), when player pressed g
public class ToggleInteractionEvent
{
    /// <summary>
    /// Lock defaults to true; RestorePreviousInteractionLockStateEvent returns to the state held
    /// before.
    /// </summary>
    public bool Lock = true;
}

public class RestorePreviousInteractionLockStateEvent { }
//starts when e key is pressed and object is held
public class ForceToDropObjectEvent
{
    public bool NuteDropSound;
    public bool SkipOnDrop;
    /// <summary>
    /// InstantDrop and CheckIfIsInsideCollider both default to true, so a plain instance drops at
    /// once and checks for colliders.
    /// </summary>
    public bool InstantDrop = true;
    public bool CheckIfIsInsideCollider = true;
}
//when changing held interactables
public class ObjectHiddenInEQ
{
    public Interactable Interactable;
}
//in equipment UI - should not be used
public class OpenItemMenuEvent
{
    public bool Enabled;
    public PlayerHandle Player;
    public Package Package;
}
//when interacted with object that unlocks UI or items is sent UnlockEncyclopediaArticle()
public class UnlockEncyclopediaArticle
{
    public EncyclopediaArticleType UnlockedArticleType;
}
