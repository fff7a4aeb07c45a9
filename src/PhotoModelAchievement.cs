/*
 * When a photo is taken of an object that carries AnimalInfo, counts the stored photos of that
 * same animal by key. It unlocks the achievement once it finds 10. Cheap checks run first, and an
 * already unlocked achievement ends the handler before the photo list is scanned.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza osiągnięciem wziełeś udział w 10 zdjęciach jednego zwierzaka
/// </summary>
public class PhotoModelAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Photomodel";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly PhotosDatabase _photosDatabase;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(TookPhoto);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(TookPhoto);
    }

    /// <summary>
    /// Gdy gracz zrobi zdjęcie zwierzakowi, sprawdza zdjęcia i jeżeli znajdzie 10 zdjęć tego pupila, zalicza osiągnięcie
    /// </summary>
    private void TookPhoto(PassActionEvent myEvent)
    {
        if(myEvent.Action != PlayerAction.TakeAPhoto)
        {
            return;
        }

        // Uses Unity's object truth test, so a missing or destroyed caller is treated as absent.
        if(!myEvent.Caller)
        {
            return;
        }

        if(!myEvent.Caller.gameObject.GetComponent<AnimalInfo>())
        {
            return;
        }

        if(_steamCommunicator.GetAchievement(_achievementName))
        {
            return;
        }

        string animalKey = myEvent.Caller.GetComponent<AnimalInfo>().Key;
        // An animal without a key cannot be matched to photos, so the scan is skipped.
        if(string.IsNullOrEmpty(animalKey))
        {
            return;
        }

        if(_photosDatabase.GetPhotos().Count == 0)
        {
            return;
        }

        int sameAnimalPhotoCount = 0;
        // The scan stops at the tenth match. Photos with no animal are skipped. For example, 12
        // matching photos unlock on the tenth, and the rest are not examined.
        for(int i = 0; i < _photosDatabase.GetPhotos().Count; i++)
        {
            if(_photosDatabase.GetPhotos()[i].Animal == null)
            {
                continue;
            }

            if(_photosDatabase.GetPhotos()[i].Animal.Key == animalKey)
            {
                sameAnimalPhotoCount++;
            }

            if(sameAnimalPhotoCount >= 10)
            {
                _steamCommunicator.SetAchievement(_achievementName);
                return;
            }
        }
    }
}
