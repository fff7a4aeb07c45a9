/*
 * After the first frame ends, fires two reputation change events that add 15000 to the Main and
 * Horses shelters.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class MaxReputationAtStart : MonoBehaviour
{
  [Inject]
  private readonly SignalBus _signalBus;

  private void Start()
  {
    StartCoroutine(LateStart());
  }

  private IEnumerator LateStart()
  {
    // Waiting for the end of the frame lets that frame's Start calls run before the events are
    // fired.
    yield return new WaitForEndOfFrame();

    _signalBus.Fire(new ChangeReputationEvent { ReputationChange = 15000, ShelterName = ShelterName.Main });
    _signalBus.Fire(new ChangeReputationEvent { ReputationChange = 15000, ShelterName = ShelterName.Horses });
  }
}
