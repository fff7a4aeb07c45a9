/*
 * Shows an editable preview of one photo and can save the result as a new photo. Initialize stores
 * the source PhotoInfo, which the effect buttons, ResetButton and SaveCopy then read. Slider
 * callbacks store per-channel offsets and a grayscale weight. The Next and Prev buttons move an
 * effect index, where -1 means no effect. Every rebuild starts again from the original photo's
 * pixels, so settings are never applied twice. The newest generated texture is held in
 * _previewTexture and destroyed when it is replaced.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerEditPhoto : MonoBehaviour
{
    [Inject] private readonly PhotoEffects _photoEffects;
    [Inject] private readonly PhotosDatabase _photosDatabase;
    [Inject] private readonly SignalBus _signalBus;
    [SerializeField] private Image _photoPreview;
    [SerializeField] private Slider[] _slidersToReset;
    [SerializeField] private TextMeshProUGUI _blackWhiteValueText;
    [SerializeField] private TextMeshProUGUI _redValueText;
    [SerializeField] private TextMeshProUGUI _greenValueText;
    [SerializeField] private TextMeshProUGUI _blueValueText;
    [SerializeField] private LocalizationParamsManager _effectParam;

    /// <summary>
    /// The index runs from -1, meaning no effect, to PhotoEffectsList.Count - 1. It also picks the
    /// label shown in the PHOTOEFFECT parameter.
    /// </summary>
    private int _actualPhotoEffectIndex = -1;
    private PhotoInfo _photoInfo;
    private int _redValue;
    private int _greenValue;
    private int _blueValue;
    private float _grayScaleValue;
    /// <summary>
    /// The texture this panel generated most recently. It is destroyed before a new one replaces
    /// it, unless SaveCopy has handed it over to a saved photo.
    /// </summary>
    private Texture2D _previewTexture;

    private void Start()
    {
        // The index starts at -1, so on a first Start the label shows the no-effect text.
        _effectParam.SetParameterValue("PHOTOEFFECT",
            _actualPhotoEffectIndex < 0
                ? TranslationKeys.PhotoEffectNone
                : LocalizedEffectName(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].effectName));
    }
    private void OnDisable()
    {
        //resetuj
        _photoInfo = null;
        _photoPreview.sprite = null;
        // ResetValues sets the index back to -1, so the label set below shows the no-effect text.
        ResetValues();
        _effectParam.SetParameterValue("PHOTOEFFECT",
            _actualPhotoEffectIndex < 0
                ? TranslationKeys.PhotoEffectNone
                : LocalizedEffectName(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].effectName));
    }

    public void SetNextPhotoEffect()
    {
        _actualPhotoEffectIndex++;
        // The index wraps forward. With 3 effects it goes -1, 0, 1, 2 and then back to -1.
        if (_actualPhotoEffectIndex >= _photoEffects.PhotoEffectsList.Count)
        {
            _actualPhotoEffectIndex = -1;
        }
        if (_actualPhotoEffectIndex == -1)
        {
            // With no effect, the original photo is shown first. UpdateColor then replaces it with
            // a copy that has the current color and grayscale settings.
            _photoPreview.sprite = Sprite.Create(_photoInfo.photo,
                new Rect(0, 0, _photoInfo.photo.width, _photoInfo.photo.height), new Vector2(0.5f, 0.5f));
            UpdateColor();
        }
        else
        {
            ApplyPhotoEffectTexture(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].Effect);
        }

        _effectParam.SetParameterValue("PHOTOEFFECT",
            _actualPhotoEffectIndex < 0
                ? TranslationKeys.PhotoEffectNone
                : LocalizedEffectName(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].effectName));
    }

    public void SetPrevPhotoEffect()
    {
        _actualPhotoEffectIndex--;
        // The index wraps backward. With 3 effects, stepping down from -1 gives -2, which becomes
        // 2.
        if (_actualPhotoEffectIndex < -1)
        {
            _actualPhotoEffectIndex = _photoEffects.PhotoEffectsList.Count - 1;
        }

        if (_actualPhotoEffectIndex == -1)
        {
            _photoPreview.sprite = Sprite.Create(_photoInfo.photo,
                new Rect(0, 0, _photoInfo.photo.width, _photoInfo.photo.height), new Vector2(0.5f, 0.5f));
            UpdateColor();
        }
        else
        {
            ApplyPhotoEffectTexture(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].Effect);
        }

        _effectParam.SetParameterValue("PHOTOEFFECT",
            _actualPhotoEffectIndex < 0
                ? TranslationKeys.PhotoEffectNone
                : LocalizedEffectName(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].effectName));
    }

    public void Initialize(PhotoInfo photo) {
        _photoInfo = photo;
        _photoPreview.sprite = Sprite.Create(photo.photo,
            new Rect(0, 0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Needs _photoInfo to be set and the index to be 0 or higher, because it reads the current
    /// effect entry. The effect is resized to the photo's size so both pixel arrays have the same
    /// length and pixel i lines up in both.
    /// </summary>
    public void ApplyPhotoEffectTexture(Texture2D effect) {
        effect = Resize(effect, _photoInfo.photo.width, _photoInfo.photo.height);
        // RGB24 has no alpha channel, so the saved result is always opaque.
        Texture2D newTexture = new Texture2D(effect.width, effect.height, TextureFormat.RGB24, false);

        Color32[] photo = _photoInfo.photo.GetPixels32();
        Color32[] photoEffect = effect.GetPixels32();
        // The resized copy belongs to this method. After its pixels are read it is no longer
        // needed.
        Destroy(effect);
        //nadanie efektu, ale tak jakby zrobienie koloru zdjêcia jasniejszym/ciemniejszym zale¿nie od jasnoœci koloru efektu
        for (int i = 0; i < photo.Length; i++) {
            int tempR = photo[i].r;
            tempR += _redValue;
            // Clamps to the byte range. For example, r 250 with an offset of 20 gives 270, which
            // becomes 255.
            tempR = tempR < 0 ? 0 : tempR > 255 ? 255 : tempR;
            photo[i].r = (byte)tempR;

            int tempG = photo[i].g;
            tempG += _greenValue;
            tempG = tempG < 0 ? 0 : tempG > 255 ? 255 : tempG;
            photo[i].g = (byte)tempG;

            int tempB = photo[i].b;
            tempB += _blueValue;
            tempB = tempB < 0 ? 0 : tempB > 255 ? 255 : tempB;
            photo[i].b = (byte)tempB;

            if (_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].SetTransparent)
            {
                // Overrides each effect pixel's alpha with the configured Transparent value, which
                // changes how strongly the blend below mixes it in.
                photoEffect[i].a = (byte)_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].Transparent;
            }
            
            if (_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].burn)
            {
                // In burn mode, the effect's red channel scales the pixel. Red 0 gives +0.2, so
                // photo r 200 becomes 240. Red 255 gives -0.2, so 200 becomes 160. Red near 128
                // leaves the pixel almost unchanged.
                float colorChangeValue = photoEffect[i].r / 255.0f;
                colorChangeValue = Mathf.Lerp(0.2f, -0.2f, colorChangeValue);

                float r = photo[i].r;
                r += r * colorChangeValue;
                float g = photo[i].g;
                g += g * colorChangeValue;
                float b = photo[i].b;
                b += b * colorChangeValue;

                r = r < 0 ? 0 : r > 255 ? 255 : r;
                photo[i].r = (byte)r;

                g = g < 0 ? 0 : g > 255 ? 255 : g;
                photo[i].g = (byte)g;

                b = b < 0 ? 0 : b > 255 ? 255 : b;
                photo[i].b = (byte)b;
            }
            else
            {
                // The effect pixel's alpha sets the blend amount. Alpha 128 gives t ≈ 0.5, halfway
                // between the photo pixel and the effect pixel. The result's alpha is forced to
                // 255.
                float positionToLerpT = photoEffect[i].a / 255.0f;
                Color32 positionToLerp = Color32.Lerp(photo[i], photoEffect[i], positionToLerpT);
                positionToLerp.a = 255;
                photo[i] = positionToLerp;
            }

            // Grayscale is applied last, on top of the color offsets and the effect. A weight of 0
            // leaves the pixel as it is, and 1 makes it fully gray.
            photo[i] = Color32.Lerp(photo[i], ChangeToBlackAndWhite(photo[i]), _grayScaleValue);
        }

        newTexture.SetPixels32(photo);
        newTexture.Apply();
        if (_previewTexture != null) Destroy(_previewTexture);
        _previewTexture = newTexture;
        _photoPreview.sprite = Sprite.Create(newTexture,
            new Rect(0, 0, newTexture.width, newTexture.height), new Vector2(0.5f, 0.5f));
    }
    
    private Color32 ChangeToBlackAndWhite(Color32 color)
    {
        // Uses the standard Rec. 601 luma weights. Pure red (255,0,0) gives 76.2, which truncates
        // to 76 on all three channels.
        float gray = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
        color.r = color.g = color.b = (byte)gray;
        return color;
    }

    private void ResetValues()
    {
        foreach (var slider in _slidersToReset)
        {
            slider.value = 0;
        }
        _actualPhotoEffectIndex = -1;
        // Resets only the sliders, the index and the labels. The stored offsets and the grayscale
        // weight are not changed here.
        _blackWhiteValueText.text = _redValueText.text = _greenValueText.text = _blueValueText.text = "0";
    }
    
    public void ResetButton() {
        ResetValues();
        _photoPreview.sprite = Sprite.Create(_photoInfo.photo,
            new Rect(0, 0, _photoInfo.photo.width, _photoInfo.photo.height), new Vector2(0.5f, 0.5f));
    }

    public void ChangeRed(float value) {
        _redValueText.text = value.ToString();
        _redValue = (int)value;
        // Only values that divide evenly by 5 rebuild the preview. A value of 12 updates the text
        // and the stored offset, and the next rebuild uses it.
        if (_photoInfo != null && value % 5 == 0) {
            UpdateColor();
        }
    }
    
    public void ChangeGreen(float value) {
        _greenValueText.text = value.ToString();
        _greenValue = (int)value;
        if (_photoInfo != null && value % 5 == 0) {
            UpdateColor();
        }
    }
    
    public void ChangeBlue(float value) {
        _blueValueText.text = value.ToString();
        _blueValue = (int)value;
        if (_photoInfo != null && value % 5 == 0) {
            UpdateColor();
        }
    }
    
    public void ChangeBlackAndWhite(float value) {
        _blackWhiteValueText.text = value.ToString();
        // Maps the slider range 0–255 to a blend weight of 0–1. For example, 51 gives 0.2.
        _grayScaleValue = value / 255;
        if (_photoInfo != null && value % 5 == 0) {
            UpdateColor();
        }
    }

    private void UpdateColor() {
        // With no effect selected, only the offsets and grayscale are applied. Otherwise the full
        // effect path in ApplyPhotoEffectTexture does the work.
        if (_actualPhotoEffectIndex == -1) {
            Texture2D newTexture = new Texture2D(_photoInfo.photo.width, _photoInfo.photo.height);

            Color32[] photo = _photoInfo.photo.GetPixels32();
            for (int i = 0; i < photo.Length; i++) {
                int tempR = photo[i].r;
                tempR += _redValue;
                tempR = tempR < 0 ? 0 : tempR > 255 ? 255 : tempR;
                photo[i].r = (byte)tempR;

                int tempG = photo[i].g;
                tempG += _greenValue;
                tempG = tempG < 0 ? 0 : tempG > 255 ? 255 : tempG;
                photo[i].g = (byte)tempG;

                int tempB = photo[i].b;
                tempB += _blueValue;
                tempB = tempB < 0 ? 0 : tempB > 255 ? 255 : tempB;
                photo[i].b = (byte)tempB;

                photo[i] = Color32.Lerp(photo[i], ChangeToBlackAndWhite(photo[i]), _grayScaleValue);
            }

            newTexture.SetPixels32(photo);
            newTexture.Apply();
            if (_previewTexture != null) Destroy(_previewTexture);
            _previewTexture = newTexture;
            _photoPreview.sprite = Sprite.Create(newTexture,
                new Rect(0, 0, newTexture.width, newTexture.height),
                new Vector2(0.5f, 0.5f));
            return;
        }
        ApplyPhotoEffectTexture(_photoEffects.PhotoEffectsList[_actualPhotoEffectIndex].Effect);
    }

    private Texture2D Resize(Texture2D texture2D, int targetX, int targetY) {
        // Scales the texture by drawing it into a render texture of the target size, then reading
        // that back into a new readable Texture2D. The caller owns the returned texture.
        RenderTexture rt = new RenderTexture(targetX, targetY, 24);
        RenderTexture.active = rt;
        Graphics.Blit(texture2D, rt);
        Texture2D result = new Texture2D(targetX, targetY);
        result.ReadPixels(new Rect(0, 0, targetX, targetY), 0, 0);
        result.Apply();
        // Clears the active render target before releasing it, so the render texture can be
        // destroyed.
        RenderTexture.active = null;
        rt.Release();
        Destroy(rt);
        return result;
    }
    
    public void SaveCopy() {
        PhotoInfo newPhotoInfo = new PhotoInfo {
            photo = _photoPreview.sprite.texture,
            ComputerVisible = true,
            Animal = _photoInfo.Animal,
            Name = _photoInfo.Name,
            Type = _photoInfo.Type,
            Key = Guid.NewGuid().ToString()
        };
        _photosDatabase.AddPhoto(newPhotoInfo);
        // The saved photo now owns this texture. Clearing the field stops the next rebuild from
        // destroying it.
        if (_photoPreview.sprite.texture == _previewTexture) _previewTexture = null;
        _signalBus.Fire(new SendComputerMessageEvent { Message = TranslationKeys.PhotoSaved });
    }

    private string LocalizedEffectName(string effect)
    {
        // Prefixes the effect name with "Gallery/" before building the translation key.
        effect= LocalizationManager.GetTranslation(TranslationKeys.GetPhotoEffectTranslationKey("Gallery/" + effect));
        return effect;
    }
}
