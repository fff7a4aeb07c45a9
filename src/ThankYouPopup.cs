/*
 * End-of-game screen. It pauses the game, shows the objects for the current animal, and lets the
 * player restart as a cat or a dog, return to the main menu or open external pages. Scene changes
 * go through LoadAsyncScene, which shows a loading screen and a progress slider.
 */
using System.Collections;

using Sirenix.OdinInspector;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Zenject;

public class ThankYouPopup : MonoBehaviour
{
	[Inject] private readonly GameplaySettings _gameplaySetting;
	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly SaveLoadGameManager _saveLoadGameManager;

	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject[] _currentlyPlayingAsDog;
	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject[] _currentlyPlayingAsCat;
	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject _sceneLoadingScreen;
	[SerializeField, Required, FoldoutGroup("Helpers")] private Slider _progressSlider;
	[SerializeField, Required, FoldoutGroup("Helpers")] private TMPro.TextMeshProUGUI _loadingText;

	private void Start()
	{
		_signalBus.Fire(new PauseEvent { PauseGame = true, caller = this });
		// The two checks are independent; for any other starting animal, both object sets keep
		// their scene state.
		if (_gameplaySetting.AnimalOnStart == AnimalType.Dog)
		{
			foreach (GameObject item in _currentlyPlayingAsDog)
			{
				item.SetActive(true);
			}
			foreach (GameObject item in _currentlyPlayingAsCat)
			{
				item.SetActive(false);
			}
		}
		if (_gameplaySetting.AnimalOnStart == AnimalType.Cat)
		{
			foreach (GameObject item in _currentlyPlayingAsDog)
			{
				item.SetActive(false);
			}
			foreach (GameObject item in _currentlyPlayingAsCat)
			{
				item.SetActive(true);
			}
		}
	}

	public void PlayAgainAsCat()
	{
		// The save path is cleaned and the game unpaused before the new starting animal is set and
		// Main is loaded.
		_saveLoadGameManager.CleanSavePath(false);
		_signalBus.Fire(new PauseEvent { PauseGame = false, caller = this });
		_gameplaySetting.AnimalOnStart = AnimalType.Cat;
		string levelName = "Main";
		StartCoroutine(LoadAsyncScene(levelName));
	}

	public void PlayAgainAsDog()
	{
		_saveLoadGameManager.CleanSavePath(false);
		_signalBus.Fire(new PauseEvent { PauseGame = false, caller = this });
		_gameplaySetting.AnimalOnStart = AnimalType.Dog;
		string levelName = "Main";
		StartCoroutine(LoadAsyncScene(levelName));
	}

	public void GoToMainMenu()
	{
		_signalBus.Fire(new PauseEvent { PauseGame = false, caller = this });
		StartCoroutine(LoadAsyncScene("Main Menu"));
	}

	public void Whishlist()
	{
		Application.OpenURL("https://store.example/app/wishlist");
	}

	public void Discord()
	{
		Application.OpenURL("https://chat.example/invite");
	}

	public void Survey()
	{
		Application.OpenURL("https://survey.example/form");
	}

	private IEnumerator LoadAsyncScene(string name)
	{
		_sceneLoadingScreen.SetActive(true);
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name);
		// With activation held back, Unity stops progress at 0.9 and isDone stays false, so the
		// loop keeps running until activation is allowed.
		asyncLoad.allowSceneActivation = false;
		while (!asyncLoad.isDone)
		{
			if (asyncLoad.progress >= 0.9f)
			{
				UpdateProgressSlider(1f);
				_loadingText.text = "Completed";
				if (_progressSlider.value >= 0.99f)
				{
					asyncLoad.allowSceneActivation = true;
				}
			}
			else
			{
				// Loading progress from 0 to 0.9 is rescaled to 0 to 1, so a progress of 0.45
				// becomes a target of 0.5.
				UpdateProgressSlider(asyncLoad.progress / 0.9f);
			}

			yield return null;
		}
	}

	void UpdateProgressSlider(float value)
	{
		// Each frame moves the slider part of the way toward the target. With a fixedDeltaTime of
		// 0.02, t is 0.2, which is smoothed to 0.104, so starting from 0 the slider reaches 0.99
		// after about 42 frames.
		_progressSlider.value = Mathf.SmoothStep(_progressSlider.value, value, Time.fixedDeltaTime * 10);
	}

}
