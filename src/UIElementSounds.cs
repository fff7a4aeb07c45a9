/*
 * Plays hover and press sounds for a UI element through an AudioSource, skipping them while the
 * element is not interactable. Start loads the three clips from one of two injected clip
 * databases, chosen by a serialized flag, and finds a parent AudioSource when none is assigned.
 * Pointer handlers check the Selectable and the CanvasGroup on this object, each only when
 * present, and a serialized flag switches presses to the alternative click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class UIElementSounds : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
	[SerializeField] private SoundID _clickSoundID = SoundID.UI_Button_Clicked;
	[SerializeField] private SoundID _clickSoundAltID = SoundID.UI_Button_Clicked_Alt;
	[SerializeField] private SoundID _overSoundID = SoundID.UI_Button_Over;
	[SerializeField] private bool _useMainMenuDatabase = true;
	[Inject] private readonly UIAudioClipDataBase _uiAudioClips;
	[Inject] private readonly AudioClipDataBase _audioClips;
	[SerializeField] private AudioSource _audioSrc;
	[SerializeField] private bool _altPressed;
	private UnityEngine.UI.Selectable _uiElement;
	private CanvasGroup _uiGroup;
	private AudioClip _clickSound, _clickAltSound, _overSound;

	void Start ()
	{
		_uiElement = GetComponent<UnityEngine.UI.Selectable> ();
		_uiGroup = GetComponent<CanvasGroup> ();
		// GetComponentInParent also checks this object before its parents; if nothing is found a
		// warning is logged and every Play method stays silent.
		if (_audioSrc == null) {
			_audioSrc = GetComponentInParent<AudioSource> ();
		}
		if (_audioSrc == null) {
			Debug.LogWarning ("Not assigned audio source in " + gameObject.name);
		}

		if (_useMainMenuDatabase) {
			_clickSound = _uiAudioClips.GetClip (_clickSoundID);
			_clickAltSound = _uiAudioClips.GetClip (_clickSoundAltID);
			_overSound = _uiAudioClips.GetClip (_overSoundID);
		} else {
			_clickSound = _audioClips.GetClip (_clickSoundID);
			_clickAltSound = _audioClips.GetClip (_clickSoundAltID);
			_overSound = _audioClips.GetClip (_overSoundID);
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		if (_uiElement != null)
			if (!_uiElement.interactable)
				return;
		if (_uiGroup != null)
			if (!_uiGroup.interactable)
				return;
		PlayOver ();
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (_uiElement != null)
			if (!_uiElement.interactable)
				return;
		if (_uiGroup != null)
			if (!_uiGroup.interactable)
				return;
		// The flag is fixed per element, so one element always uses the same click sound.
		if (_altPressed) {
			PlayPressAlt ();
		} else {
			PlayPress ();
		}
	}

	public void PlayPress ()
	{
		if (_audioSrc != null) {
			_audioSrc.PlayOneShot (_clickSound);
		}
	}

	public void PlayPressAlt ()
	{
		if (_audioSrc != null) {
			_audioSrc.PlayOneShot (_clickAltSound);
		}
	}

	public void PlayOver ()
	{
		if (_audioSrc != null) {
			_audioSrc.PlayOneShot (_overSound);
		}
	}
}
