/*
 * Computer preview of one selected photo. SetData builds a sprite from the photo's texture and
 * fills in the animal type and name; ClearData blanks them and destroys that sprite. The buttons
 * act on the stored PhotoInfo: they hide it from the computer, print it, order a frame, share it,
 * edit it, or send it to whatever fired WaitingForImageComputerEvent. While such a request is
 * pending, the upload button shows and the listed buttons hide.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Rendering;

public class PhotoPreviewScreen : MonoBehaviour
{
    [SerializeField] List<GameObject> _buttonsToDisableWhileSelectingPhoto = new List<GameObject>();

    [Inject] readonly PhotosDatabase _photos;
    [Inject] readonly SignalBus _signalBus;

    [SerializeField] TextMeshProUGUI _typeOfAnimal;
    [SerializeField] TextMeshProUGUI _animalName;
    [SerializeField] Image _image;
    [SerializeField] GameObject _uploadButton;
    [SerializeField] Printer _printer;
    [SerializeField] ComputerFrameOrderScreen _orderFrameScreen;
    [SerializeField] ComputerSharePictureWindow _sharePhotoScreen;
    [SerializeField] ComputerEditPhoto _editPhotoScreen;

    Sprite _sprite;
    PhotoInfo _photo;

    private void OnEnable()
    {
        _signalBus.Subscribe<WaitingForImageComputerEvent>(SomethingWantImage);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<WaitingForImageComputerEvent>(SomethingWantImage);
    }

    private void SomethingWantImage(WaitingForImageComputerEvent value)
    {
        // IsWaiting true shows the upload button and hides the others; false does the reverse.
        _uploadButton.SetActive(value.IsWaiting);
        for (int i = 0; i < _buttonsToDisableWhileSelectingPhoto.Count; i++)
        {
            _buttonsToDisableWhileSelectingPhoto[i].SetActive(!value.IsWaiting);
        } 
    }

    public void SetData(PhotoInfo photo)
    {
        _photo = photo;
        // The sprite covers the whole texture with a centred pivot at 100 pixels per unit, and is
        // kept in _sprite so ClearData can destroy it.
        _image.sprite = _sprite = Sprite.Create(photo.photo, new Rect(0.0f, 0.0f, photo.photo.width, photo.photo.height), 
                                                new Vector2(0.5f, 0.5f), 100.0f, 0, SpriteMeshType.FullRect);
        _typeOfAnimal.text = photo.Animal != null ? TranslationKeys.GetAnimalTypeTranslation(photo.Animal.Type) : "";
        _animalName.text = photo.Animal != null ? photo.Animal.Name : ""; 
    }

    public void ClearData()
    {
        _typeOfAnimal.text = _animalName.text = "";
        _image.sprite = null;
        _photo = null;
        // Unity null check; only the sprite is destroyed, not the photo's texture.
        if (!_sprite)
            return;

        Destroy(_sprite);
    }

    public void Delete()
    {
        // Hides the photo from the computer list by key rather than removing it; SetData must have
        // run first because _photo is dereferenced.
        _photos.SetVisibleInComputerByKey(_photo.Key, false);
        ClearData();
    }

    public void SendImage()
    {
        _signalBus.Fire(new SendSelectedPhotoEvent() { Photo = _photo });
        // Ending the wait reaches SomethingWantImage here, which hides upload and restores the
        // other buttons.
        _signalBus.Fire(new WaitingForImageComputerEvent() { IsWaiting = false });
    }

    public void Print()
    {
        // Unity null check lets the screen work with no printer assigned.
        if (_printer == null)
            return;

        _printer.PrintPhoto(_photo);
    }

    public void SaveToDisc()
    {

    }

    public void OrderPicture()
    {
        _orderFrameScreen.gameObject.SetActive(true);
        _orderFrameScreen.Inicialize(_photo);
    }

    public void SharePhoto()
    {
        _sharePhotoScreen.gameObject.SetActive(true);

        _sharePhotoScreen.Initialize(_photo);
    }

    public void EditPhoto()
    {
        _editPhotoScreen.gameObject.SetActive(true);
        _editPhotoScreen.Initialize(_photo);
    }
}
