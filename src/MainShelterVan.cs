/*
 * Van that instantiates its configured carrier prefab under CarrierPoint, matching its pose,
 * before the base van setup runs.
 */
using UnityEngine;

public class MainShelterVan : Van
{
    [SerializeField] private GameObject CarrierPrefab;

    public override void CreateCarrierAnimal(AnimalToTakeInfo animal)
    {
        _carrier = _container.InstantiatePrefab(CarrierPrefab, CarrierPoint.position, CarrierPoint.rotation, CarrierPoint)
            .GetComponent<BaseCarrier>();
        base.CreateCarrierAnimal(animal);
    }
}
