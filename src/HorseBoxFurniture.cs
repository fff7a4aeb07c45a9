/*
 * Horse box variant that enables its inside collider whenever dragging starts and disables it only
 * after a successful placement; a failed placement leaves it enabled.
 */
using UnityEngine;
using Zenject;
public class HorseBoxFurniture : CageFurniture
{
    [SerializeField] private Collider _insideCollider;
    protected override void DonePlacing(bool success)
    {
        base.DonePlacing(success);

        if (success)
        {
            _insideCollider.enabled = false;
        }
    }

    protected override void StartDragging(Ray ray)
    {
        _insideCollider.enabled = true;
        
        base.StartDragging(ray);
    }
}
