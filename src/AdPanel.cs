/*
 * Shows one adoption ad. SetData fills the name, photo and description labels from an AdWithAnimal
 * and keeps that ad, so DeleteAd can later remove the same ad from the injected HumansDatabase.
 */
using System;
using DG.Tweening.Plugins;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AdPanel : MonoBehaviour
{
    [Inject] private readonly HumansDatabase _ads = null;
    
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _description;
    
    private AdWithAnimal _ad;

    private Sprite _sprite;

    private void OnDestroy()
    {
        if (_sprite)
        {
            // Sprite.Create makes a runtime asset that is not released along with this GameObject,
            // so it is destroyed here.
            Destroy(_sprite);
        }
    }

    public void SetData(AdWithAnimal ad)
    {
        _ad = ad;
        _name.text = _ad.Animal.AnimalInfo.Type.ToString() + " " + _ad.Animal.AnimalInfo.Name;
        if (ad.PhotoOfAnimal != null)
        {
            // The sprite spans the whole photo texture, pivots at its centre and uses 100 pixels
            // per unit.
            _image.sprite  = _sprite = Sprite.Create(_ad.PhotoOfAnimal.photo, new Rect(0,0,_ad.PhotoOfAnimal.photo.width, _ad.PhotoOfAnimal.photo.height),new Vector2(0.5f,0.5f), 100);
        }
        _description.text = _ad.Description;
    }

    public void DeleteAd()
    {
        // Before SetData has run there is no ad to remove, so this does nothing.
        if (_ad == null)
        {
            return;
        }
        
        _ads.RemoveAd(_ad);
    }
}
