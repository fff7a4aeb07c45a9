/*
 * Rebuilds a list of photo buttons from PhotosDatabase each time it is enabled, destroying the
 * previous buttons first. Each button shows its photo as a sprite. When clicked, it hands that
 * sprite's texture to SetPhoto, which deactivates the selector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PhotoSelectBugReport : MonoBehaviour
{
    [Inject] private readonly PhotosDatabase _photosDatabase;
    [SerializeField] private Transform _photosParent;
    [SerializeField] private Button _photoPanelPrefab;
    private List<GameObject> _photoPanels = new List<GameObject>();

    private void OnEnable()
    {
        RefreshPhotosList();
    }
    
    private void RefreshPhotosList()
    {
        CleraPhotoList();

        if (_photosDatabase.GetPhotos().Count == 0)
        {
            return;
        }

        foreach (var photo in _photosDatabase.GetPhotos())
        {
            var button = Instantiate(_photoPanelPrefab, _photosParent);
            // Each rebuild creates new sprites that cover the whole texture and have a centred
            // pivot.
            button.image.sprite = Sprite.Create(photo.photo, new Rect(0,0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f));
            // The lambda captures this iteration's button, so each listener reports its own photo.
            button.onClick.AddListener(() =>
            {
                SetPhoto(button.image.sprite.texture);
            });
            _photoPanels.Add(button.gameObject);
        }
    }

    public void SetPhoto(Texture2D photoTexture)
    {
        gameObject.SetActive(false);
    }

    private void CleraPhotoList()
    {
        if (_photoPanels.Count == 0)
            return;
        
        for (int i = 0; i < _photoPanels.Count; i++)
        {
            Destroy(_photoPanels[i]);
        }
        // Clearing the list after destroying the objects keeps the next rebuild from destroying
        // the same objects again.
        _photoPanels.Clear();
    }
}
