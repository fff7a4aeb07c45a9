/*
 * Maps the player's adopted animals onto a fixed list of panels by index. The panels are refreshed
 * on enable and whenever PlayerAdoptionsManager reports an adoption change.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class AdoptedAnimalPanelsManager : MonoBehaviour
{
    [SerializeField] private List<AdoptedAnimalPanel> _panels = new List<AdoptedAnimalPanel>();

    [Inject] private PlayerAdoptionsManager _playerAdoptions;
    
    private void OnEnable()
    {
        _playerAdoptions.OnAnyAdoptionChange.AddListener(RefreshPanels);
        RefreshPanels();
    }

    private void OnDisable()
    {
        _playerAdoptions.OnAnyAdoptionChange.RemoveListener(RefreshPanels);
    }

    private void RefreshPanels()
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            // Panels beyond the number of adoptions are hidden, and adoptions beyond the number of
            // panels get no panel.
            if (_playerAdoptions.AdoptedAnimals.Count <= i)
            {
                _panels[i].gameObject.SetActive(false);
                continue;
            }

            _panels[i].gameObject.SetActive(true);
            _panels[i].LoadAnimal(_playerAdoptions.AdoptedAnimals[i]);
        }
    }
}
