/*
 * Each time the object is enabled, destroys the ad panels built before and creates one AdPanel per
 * ad from the humans database under _panelParent.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class ComputerAdList : MonoBehaviour
{
    [SerializeField] private AdPanel _adPanel;
    [SerializeField] private Transform _panelParent;
    [Inject] private readonly HumansDatabase _ads;
    
    private List<AdPanel> _adPanels = new List<AdPanel>();
    
    private void OnEnable()
    {
        GeneratePanels();
    }

    private void GeneratePanels()
    {
        Clear();
        if (_ads.GetAds().Count == 0)
        {
            return;
        }

        foreach (AdWithAnimal adWithAnimal in _ads.GetAds())
        {
            AdPanel adPanel = Instantiate(_adPanel, _panelParent).GetComponent<AdPanel>();
            adPanel.SetData(adWithAnimal);
            _adPanels.Add(adPanel);
        }
    }

    private void Clear()
    {
        if (_adPanels.Count == 0)
        {
            return;
        }

        // Goes backwards so that RemoveAt does not shift entries that have not yet been visited.
        for (int i = _adPanels.Count - 1; i > -1; i--)
        {
            Destroy(_adPanels[i].gameObject);
            _adPanels.RemoveAt(i);
        }
    }
}
