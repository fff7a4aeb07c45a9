/*
 * Holds one wound's spawned object, save IDs and healing state. The state advances from Wound to
 * CutOut to Plastered, and each transition returns without change unless the current state is the
 * one just before it. SetState bypasses that order and sets any state directly.
 */
using UnityEngine;

public class Wound
{
    public HealingWoundState CurrentState;
    public GameObject WoundObject;
    public GameObject Plaster;
    public int ObjectID;
    public int TransformID;

    /// <summary>
    /// This is null when the wound object is missing or has been destroyed.
    /// </summary>
    public Transform Position => WoundObject == null ? null : WoundObject.transform;

    public float RazorDist = 0.005f;
    public float PlasterDist = 0.005f;
    public float PlasterAccuracy = 1;

    public Wound(GameObject woundObject)
    {
        WoundObject = woundObject;
    }

    public void SetIDs(int objID, int transformID)
    {
        ObjectID = objID;
        TransformID = transformID;
    }

    public void SetState(HealingWoundState state)
    {
        CurrentState = state;
    }

    public void CutOutOnPoint()
    {
        if (CurrentState != HealingWoundState.Wound)
            return;

        CutOut();
    }

    public void CutOut()
    {
        if (CurrentState != HealingWoundState.Wound)
            return;

        CurrentState = HealingWoundState.CutOut;
    }

    public void PlasterStuck(GameObject plaster)
    {
        if (CurrentState != HealingWoundState.CutOut)
            return;

        CurrentState = HealingWoundState.Plastered;

        // The state still becomes Plastered when no plaster object is given; Plaster then keeps
        // its previous value.
        if (plaster == null)
            return;

        Plaster = plaster;
    }
}
