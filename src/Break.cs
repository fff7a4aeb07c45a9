using UnityEngine;

/// <summary>
/// One broken bone of an animal. The bandage projection shows where the bandage goes while the
/// player aims at the break, and stays as the bandage once the bone is bound. State only moves
/// Broken to Bandaged.
/// </summary>
public class Break
{
    public HealingBreakState CurrentState = HealingBreakState.Broken;
    public GameObject BandageProjection;
    public Transform Bone;
    public int BoneID;

    private readonly float _projectionSize;
    private float _bandagedPercent;

    /// <summary>
    /// 0..100; reaches 100 when the bone is bandaged.
    /// </summary>
    public float BandagedPercent
    {
        get => _bandagedPercent;
        set => _bandagedPercent = Mathf.Clamp(value, 0, 100);
    }

    public Break(Transform bone, int boneID, GameObject bandageProjection, float projectionSize)
    {
        Bone = bone;
        BoneID = boneID;
        BandageProjection = bandageProjection;
        _projectionSize = projectionSize;

        RefreshScale();
        Unfocused();
    }

    /// <summary>
    /// Null once the bone is gone.
    /// </summary>
    public Vector3? Position()
    {
        if (Bone == null)
            return null;

        return Bone.position;
    }

    public void Focused()
    {
        if (CurrentState != HealingBreakState.Broken)
            return;

        if (BandageProjection != null)
            BandageProjection.SetActive(true);
    }

    /// <summary>
    /// Hides the projection of a broken bone; a bandaged bone keeps showing its bandage.
    /// </summary>
    public void Unfocused()
    {
        if (CurrentState != HealingBreakState.Broken)
            return;

        if (BandageProjection != null)
            BandageProjection.SetActive(false);
    }

    /// <summary>
    /// Keeps the projection the same world size whatever the scale of the bone it hangs on, e.g.
    /// a size of 0.2 on a bone scaled 2 gives a local scale of 0.1.
    /// </summary>
    public void RefreshScale()
    {
        if (BandageProjection == null)
            return;

        Transform parent = BandageProjection.transform.parent;
        float parentScale = parent == null ? 1f : parent.lossyScale.x;
        if (Mathf.Approximately(parentScale, 0f))
            return;

        BandageProjection.transform.localScale = Vector3.one * (_projectionSize / parentScale);
    }

    public void BandageBone()
    {
        if (CurrentState != HealingBreakState.Broken)
            return;

        CurrentState = HealingBreakState.Bandaged;
        BandagedPercent = 100;

        if (BandageProjection != null)
            BandageProjection.SetActive(true);
    }
}
