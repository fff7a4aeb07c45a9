/*
 * Waits until the end of the first frame, after every Start and Update of that frame, then turns
 * on the infinite-money setting and grants a large fixed sum through the funds manager.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class InfinityMoneyAtStart : MonoBehaviour
{
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly FundsManager _fundsManager;

    private void Start()
    {
        StartCoroutine(LateStart());
    }

    private IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        
        _gameplaySettings.InfinityMoney = true;
        _fundsManager.AddFunds(new AddFundsEvent{Value = 9999999});
    }
}
