/*
 * Displays one adopted animal. LoadAnimal stores the AnimalInfo, and RefreshPanel then pushes its
 * statuses, its type-based icon background, its icon and its adoption date into the UI. A null
 * animal hides the panel instead.
 */
using System;
using TMPro;
using UI.Computer;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AdoptedAnimalPanel : MonoBehaviour
{
    [SerializeField] private AnimalStatusesPassive _animalStatuses;
    [SerializeField] private Image _iconBackground;
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _adoptionDate;

    [Inject] private readonly AnimalsFiles _animalFiles = null;
    
    private AnimalInfo _loadedAnimal = null;
    public void LoadAnimal(AnimalInfo animal)
    {
        // A null argument hides the panel but leaves any earlier _loadedAnimal in place.
        if (animal == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _loadedAnimal = animal;
        RefreshPanel();
    }

    private void RefreshPanel()
    {
        if (_loadedAnimal == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        _animalStatuses.SetAnimal(_loadedAnimal);
        _iconBackground.sprite = _animalFiles.GetAnimalIconBackground(_loadedAnimal.Type);
        _icon.sprite = _loadedAnimal.Icon;

        // The date is built as day.month.year with no zero padding, so single-digit days and
        // months show as one digit.
        _adoptionDate.text = _loadedAnimal.PlayerOwnAdoptionInfo.AdoptionTime.Day + "." 
                             + _loadedAnimal.PlayerOwnAdoptionInfo.AdoptionTime.Month + "."
                             + _loadedAnimal.PlayerOwnAdoptionInfo.AdoptionTime.Year;
    }
}
