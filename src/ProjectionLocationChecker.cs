/*
 * A LocationChecker that reports every location change only as a projection event carrying the new
 * type, whether or not it is the player. It holds its own injected bus because the base one is
 * private, and Appeared resends the current type.
 */
using UnityEngine;
using Zenject;

public class ProjectionLocationChecker : LocationChecker
{
  [Inject]
  private readonly SignalBus _signalBus;

  protected override void OnChangeLocation(Location newLocation, LocationType lastLocation)
  {
    LocationType newLocationType = LocationType.None;
    if (newLocation != null)
    {
      newLocationType = newLocation.ThisLocation;
    }

    _signalBus.Fire(new OnChangeProjectionLocationEvent { NewLocation = newLocationType });
  }

  public void Appeared()
  {
    _signalBus.Fire(new OnChangeProjectionLocationEvent { NewLocation = CurrentLocation });
  }
}
