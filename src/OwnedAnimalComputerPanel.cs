/*
 * Computer list entry for one adopted animal that shows its statuses and icon. It also marks
 * whether a human has been matched and shows extra objects when the player adopted the animal.
 * Initialize stores the AdoptedAnimalInfo that every other method reads. While enabled, the panel
 * listens for PassHumanWaitingToArriveEvent and refreshes the matched marker only when the event's
 * human wants this panel's animal. Its buttons cancel the ad, request the more-info view over the
 * signal bus, and play a click sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Toggle))]
public class OwnedAnimalComputerPanel : MonoBehaviour
{
    [SerializeField] GameObject _alreadyMatched;
    [SerializeField] Image _iconBackground;
    [SerializeField] Image _icon;
    [SerializeField] AnimalStatusesPassive _animalStatuses;
    [SerializeField] Button _adButton;
    [SerializeField] AudioSource _audioSource;
    /// <summary>
    /// Shown or hidden together by ManageAdoptedByPlayerObjects.
    /// </summary>
    [SerializeField] List<GameObject> _objectsToActivateWhenAdoptedByPlayer = new List<GameObject>();

    [Inject] readonly HumansDatabase _ads;
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly AudioClipDataBase _audio;
    [Inject] readonly AnimalsFiles _animalFiles;

    private AdoptedAnimalInfo _adoptedAnimal;
    public AdoptedAnimalInfo AdoptedAnimal => _adoptedAnimal;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassHumanWaitingToArriveEvent>(OnAdopt);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassHumanWaitingToArriveEvent>(OnAdopt);
    }

    public void Initialize(AnimalToTakeInfo animalToAdopt, AdoptedAnimalInfo adoptedAnimal)
    {
        // The stored info is read by every later call, including the event handler.
        _adoptedAnimal = adoptedAnimal;

        _animalStatuses.SetAnimal(adoptedAnimal.AnimalInfo);
        _iconBackground.sprite = _animalFiles.GetAnimalIconBackground(adoptedAnimal.AnimalInfo.Type);
        _icon.sprite = adoptedAnimal.AnimalInfo.Icon;

        CheckForMatchedHuman();
        ManageAdoptedByPlayerObjects();
    }

    public void UpdateInfo()
    {
        _animalStatuses.SetAnimal(_adoptedAnimal.AnimalInfo);
        ManageAdoptedByPlayerObjects();
    }

    public void ToggleToggle(bool enable)
    {
        // RequireComponent normally guarantees the Toggle; the guard returns silently if it is
        // missing.
        if (TryGetComponent(out Toggle toggle) == false) return;

        toggle.interactable = enable;
    }

    public void ToggleAdoptionButton(bool enable)
    {
        _adButton.gameObject.SetActive(enable);
    }

    public void OnAdopt(PassHumanWaitingToArriveEvent myEvent)
    {
        // Compares the event's animal with this panel's animal by equality, so events for other
        // animals are ignored.
        if (myEvent.Human.Animal != AdoptedAnimal.AnimalInfo) return;

        CheckForMatchedHuman();
    }

    public void CheckForMatchedHuman()
    {
        if (AdoptedAnimal == null) return;
        if (AdoptedAnimal.AnimalInfo == null) return;

        // The marker mirrors AlreadyMatched at the moment of each call.
        _alreadyMatched.SetActive(AdoptedAnimal.AnimalInfo.AlreadyMatched());
    }

    public void CancelAd()
    {
        // Removes this animal's ad from the humans database when info is set; the button hides
        // either way.
        if(AdoptedAnimal != null)
        {
            _ads.RemoveAd(AdoptedAnimal.AnimalInfo);
        }

        _adButton.gameObject.SetActive(false);
    }

    public void ShowMoreInfo()
    {
        if (AdoptedAnimal == null) return;

        _signalBus.Fire(new ShowMoreInfoEvent()
        {
             AnimalInfo =AdoptedAnimal.AnimalInfo
        });
    }

    public void PlayClick()
    {
        _audioSource.PlayOneShot(_audio.GetClip(SoundID.Computer_Button_Press));
    }

    private void ManageAdoptedByPlayerObjects()
    {
        bool adoptedByPlayer;

        // Any missing link in the chain counts as not adopted, which hides every listed object.
        if (AdoptedAnimal == null)
        {
            adoptedByPlayer = false;
        }
        else if (AdoptedAnimal.AnimalInfo == null)
        {
            adoptedByPlayer = false;
        }
        else if (AdoptedAnimal.AnimalInfo.PlayerOwnAdoptionInfo == null)
        {
            adoptedByPlayer = false;
        }
        else
        {
            adoptedByPlayer = AdoptedAnimal.AnimalInfo.PlayerOwnAdoptionInfo.IsAdopted;
        }

        foreach (var item in _objectsToActivateWhenAdoptedByPlayer)
        {
            item.SetActive(adoptedByPlayer);
        }
    }
}
