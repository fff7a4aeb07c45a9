/*
 * Shows a photo by wrapping its texture in a full-size sprite pivoted at its centre, plus a marker
 * when the photo has an animal.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePanel : MonoBehaviour
{
    public PhotoInfo Photo;
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _photoIncludesAnimalSing;

    public void SetImage(PhotoInfo photo) 
    {
        
        this.Photo = photo;
        _image.sprite = Sprite.Create(photo.photo, new Rect(0, 0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f));
        _photoIncludesAnimalSing.SetActive(photo.Animal != null);
    }
}
