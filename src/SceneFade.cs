/*
 * Fades a full Image's alpha with DOTween to reveal or cover the scene, driven by SignalBus
 * events. Tweens use SetUpdate(true), so they run as independent updates and still play while the
 * time scale is zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Fade Image when game starts or scene is changing.
/// </summary>
[RequireComponent(typeof(Image))]
public class SceneFade : MonoBehaviour
{
	[SerializeField]
	private float _duration = 0.5f;
	[Inject] private readonly SignalBus _signalBus; 

	private Image _image;

	private void Awake()
    {
		_image = GetComponent<Image>();
		// A further fade in over _duration follows 0.1 seconds after Awake.
		Invoke(nameof(FadeInOnLoad), 0.1f);
	}

    private void OnEnable()
    {
		// Each enable fades from the current alpha to clear over 0.5 seconds.
		FadeIn(0.5f);
		_signalBus.Subscribe<FadeOutEvent>(FadeOut);
		_signalBus.Subscribe<FadeInEvent>(FadeIn);
		_signalBus.Subscribe<SecondLoadGameEvent>(FadeInOnLoad);
    }

    private void OnDisable()
    {
		_signalBus.Unsubscribe<FadeOutEvent>(FadeOut);
		_signalBus.Unsubscribe<FadeInEvent>(FadeIn);
		_signalBus.Unsubscribe<SecondLoadGameEvent>(FadeInOnLoad);
    }

    private void FadeIn(FadeInEvent myEvent)
    {
		FadeIn(myEvent.Duration);
	}

	private void FadeInOnLoad()
	{
		FadeIn(_duration);
	}

	private void FadeIn(float duration = 0.5f)
    {
		if (_image == null)
        {
			return;
        }

		// Starts from the current alpha rather than from fully opaque.
		DOTween.To(ChangeAlpha, _image.color.a, 0, duration)
			.SetUpdate(true);
	}


    private void FadeOut(FadeOutEvent myEvent)
    {
		if (_image == null)
		{
			return;
		}

		// Always starts from fully clear, whatever the current alpha.
		DOTween.To(ChangeAlpha, 0, 1, myEvent.Duration)
			.SetUpdate(true);
	}

	private void ChangeAlpha(float alpha)
	{
		if (_image == null)
		{
			return;
		}
		_image.color = new Vector4(_image.color.r, _image.color.g, _image.color.b, alpha);
	}
}
