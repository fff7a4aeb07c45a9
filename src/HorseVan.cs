/*
 * Van variant that builds a horse carrier under its carrier point and controls that carrier's ramp
 * hologram, showing it once the van arrives and hiding it when the van may go.
 */
using UnityEngine;

public class HorseVan : Van
{
    [SerializeField] private Transform _horseCarrierPoint;
    [SerializeField] private GameObject _rampHologram; 
    [SerializeField] private GameObject _horseCarrierPrefab;
    
    public override void CreateCarrierAnimal(AnimalToTakeInfo animal)
    {
        _carrier = _container.InstantiatePrefab(_horseCarrierPrefab, _horseCarrierPoint.position, 
            _horseCarrierPoint.rotation, _horseCarrierPoint).GetComponent<BaseCarrier>();

        // The hologram field is replaced with the new carrier's own before the base van setup
        // runs.
        _rampHologram = ((HorseCarrier) _carrier).RampHologram;
        base.CreateCarrierAnimal(animal);
    }

    public void ToggleRampHologram(bool toggle)
    {
        if (_rampHologram == null)
        {
            return;
        }
        
        _rampHologram.SetActive(toggle);
    }

    public override void VanCanGo()
    {
        ToggleRampHologram(false);
        base.VanCanGo();
    }

    public override void OnArrived()
    {
        base.OnArrived();
        ToggleRampHologram(true);
    }
}
