/*
 * A UI entry for one frame item. Initialize fills in its identifier, icon, color and cost label. A
 * button handler plays the click sound, which Start fetches from the injected clip database.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

public class FramePanel : MonoBehaviour
{
    [Inject]
    private readonly AudioClipDataBase _audioClips;

    public ItemID FrameId;

    [SerializeField]
    private AudioSource _audioSrc;

    [SerializeField]
    private Image _frameIcon;

    [SerializeField]
    private TextMeshProUGUI _costText;

    [SerializeField]
    private Image _frameColor;

    private AudioClip _clickSound;


    private void Start()
    {
        _clickSound = _audioClips.GetClip(SoundID.Computer_Button_Press);
    }

    public void Initialize(ItemID frameId, Sprite icon, int cost, Color color)
    {
        FrameId = frameId;
        _frameIcon.sprite = icon;
        // For example, a cost of 25 is shown as ❤25.
        _costText.text = $"❤{cost}";
        _frameColor.color = color;
    }

    public void PlayPressButton()
    {
        _audioSrc.PlayOneShot(_clickSound);
    }
}
