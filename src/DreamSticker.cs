/*
 * Shows an animal's current craving as an icon with a punch-scale animation. SetDreamStickerInfo
 * moves the CravingRefreshed subscription from the old AnimalInfo to the new one and forces a
 * redraw, while later refreshes redraw only when the craving changed. When the database has no
 * icon for a craving, a cat or dog default sprite is shown instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DreamSticker : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _imACat;
    [SerializeField] private Sprite _imADog;

    [Inject] private readonly AnimalCravingsDatabase _cravingDatabase;
    
    private AnimalInfo _info;
    private AnimalCraving _currentCraving;

    public void SetDreamStickerInfo(AnimalInfo info)
    {
        // Setting the same info again only refreshes, without adding a second subscription.
        if (_info == info)
        {
            RefreshCraving();
            return;
        }

        if (_info != null)
        {
            _info.AnimalCraving.CravingRefreshed -= RefreshCraving;
        }
        
        if (info != null)
        {
            info.AnimalCraving.CravingRefreshed += RefreshCraving;
        }
        
        _info = info;
        SetCraving(_info.AnimalCraving.GetCraving(),true);
    }

    public void RefreshCraving()
    {
        if (_info == null)
        {
            return;
        }
        SetCraving(_info.AnimalCraving.GetCraving(), false);
    }

    public void SetCraving(AnimalCraving craving, bool force = false)
    {
        // force skips the equality check, so a newly assigned animal redraws even when its craving
        // equals the last one shown.
        if (craving == _currentCraving && force == false)
        {
            return;
        }
        
        _currentCraving = craving;
        
        var icon = _cravingDatabase.GetAnimalsCravingIcon(craving);
        if (icon == null)
        {
            SetDefaultIcon(_info.Type);
            return;
        }

        if (_image == null)
        {
            return;
        }
        _image.sprite = icon;
        PlayAnimation();
    }

    private void SetDefaultIcon(AnimalType type)
    {
        if (_imADog == null || _imACat == null)
        {
            return;
        }

        _image.sprite = type == AnimalType.Dog ? _imADog : _imACat;
        PlayAnimation();
    }
    
    private void PlayAnimation()
    {
        // Does not restart while a tween on this transform is running; otherwise the scale is
        // reset to 1 before punching.
        if (DOTween.IsTweening(_image.transform)) return;
        
        _image.transform.localScale = Vector3.one;
        _image.transform.DOPunchScale(Vector3.one*1.3f, 0.5f, 5, 0.4f);
    }
}
