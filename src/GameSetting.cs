/*
 * Holds the player's game settings, reads them from PlayerPrefs, pushes them into Unity quality
 * and screen settings, the HDRP camera and volume profile, the audio mixer, I2 localization and
 * the gameplay outline colors, and then writes them back. Zenject calls Initialize once. It may
 * first write lowered quality keys into PlayerPrefs based on RAM or a "low" command-line argument,
 * then sets the default resolution and language. LoadSettings then reads every key into
 * CurrentSetting, with DefaultSetting as the fallback, and calls SetSettings to apply and save
 * them. The quality, sensitivity and aliasing setters only change CurrentSetting, and nothing
 * reaches the engine or disk until SetSettings runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;
using Screen = UnityEngine.Screen;

/// <summary>
/// Plain injected class rather than a MonoBehaviour, so its serialized fields are filled by
/// whatever serializes the owning installer or asset.
/// </summary>
[Serializable]
public class GameSetting : IInitializable
{
	/// <summary>
	/// Used to fire LoadSettingsEvent at the start of every load and ToggleCloudsEvent whenever
	/// post-processing is applied.
	/// </summary>
	[Inject]
	private readonly SignalBus _signalBus;
	[Inject]
	private readonly Logger _logger;
	/// <summary>
	/// Receives the three outline colors each time SetSettings runs.
	/// </summary>
	[Inject]
	private readonly GameplaySettings _gameplaySetting;
	/// <summary>
	/// The mixer must expose parameters named by _effectVolumeParameter and _musicVolumeParameter,
	/// because SetVolume writes decibel values to those names.
	/// </summary>
	[SerializeField]
	private AudioMixer _audioMixer;
	
	/// <summary>
	/// These read-only pass-throughs reflect whatever CurrentSetting holds at that moment,
	/// including changes not yet saved.
	/// </summary>
	public bool SimulateStepVertically 
		=> CurrentSetting.SimulateStepVertically;
	public bool SimulateStepHorizontally 
		=> CurrentSetting.SimulateStepHorizontally;
	public bool GamepadInvertMouseCursorHorizontally 
		=> CurrentSetting.GamepadInvertMouseCursorHorizontally;
	public bool GamepadInvertMouseCursorVertically 
		=> CurrentSetting.GamepadInvertMouseCursorVertically;
	public bool PrintAnimalNameOnPhoto 
		=> CurrentSetting.PrintAnimalNameOnPhoto;
	/// <summary>
	/// Writing here changes only CurrentSetting, and the value is persisted on the next SetSettings
	/// call.
	/// </summary>
	public bool VisibilityOfTasks { get => CurrentSetting.VisibilityOfTasks; set => CurrentSetting.VisibilityOfTasks = value; }
	public bool HideEQBar => CurrentSetting.HideEQBar;
	public bool InvertEQScroll => CurrentSetting.InvertEQScroll;
	public bool InteractiveCursor => CurrentSetting.InteractiveCursor;
	public float MouseSensivity => CurrentSetting.MouseSensivity;
	public int FieldOfView => CurrentSetting.FieldOfView;
	public float GamepadMouseSensivity => CurrentSetting.GamepadMouseSensivity;

	public float GamepadLookSensivity => CurrentSetting.GamepadLookSensivity;
	
	/// <summary>
	/// Re-reads Screen.resolutions on every access, and the Resolution setting is an index into
	/// this array, so a stored index means whatever entry the display reports at that position.
	/// </summary>
	public Resolution[] Resolutions => Screen.resolutions;

	public float MouseUsableModeSensivityScale => _mouseUsableModeSensivityScale;

	public float GamepadUsableModeSensivityScale => _gamepadUsableModeSensivityScale;
	
	/// <summary>
	/// Fallback source for every PlayerPrefs read in LoadSettings, and Initialize overwrites its
	/// Resolution and Language before loading.
	/// </summary>
	public GameSettingValue DefaultSetting = new GameSettingValue();

	/// <summary>
	/// Named quality presets, each pairing a display name with a GameQualityValue.
	/// </summary>
	[SerializeField]
	public List<GameQualities> GameQualitiesList = new List<GameQualities>();

	/// <summary>
	/// The live settings state: LoadSettings fills it, the setters mutate it, and SetSettings
	/// applies and saves it. It is a public field, so other code can also edit it directly.
	/// </summary>
	public GameSettingValue CurrentSetting = new GameSettingValue();

	/// <summary>
	/// The Range attribute limits only the inspector slider to 0.1 to 2, and nothing here clamps it
	/// at runtime.
	/// </summary>
	[SerializeField, Range(0.1f, 2f)]
	private float _mouseUsableModeSensivityScale = 0.3f;
	
	[SerializeField, Range(0.1f, 2f)]
	private float _gamepadUsableModeSensivityScale = 0.3f;
	
	/// <summary>
	/// Must match an exposed parameter name in _audioMixer exactly, or SetVolume has no effect on
	/// that channel.
	/// </summary>
	[SerializeField]
	private string _effectVolumeParameter = "Effect volume";
	
	[SerializeField]
	private string _musicVolumeParameter = "Music volume";
	
	/// <summary>
	/// Maps Application.systemLanguage to a name that GetDefaultLanguage compares against the
	/// installed I2 language names.
	/// </summary>
	private LanguageConverter _languageConverter = new LanguageConverter();
	
	/// <summary>
	/// Flat record of every setting, with field initializers serving as the defaults for
	/// DefaultSetting. Most fields have a same-named PlayerPrefs key, except BloomEnabled, which is
	/// stored as "Bloom".
	/// </summary>
	[Serializable]
	public class GameSettingValue
	{
		public bool VSync;
		public bool LimitFPS;
		//Gameplay
		public bool GamepadInvertMouseCursorHorizontally;
		public bool GamepadInvertMouseCursorVertically;
		public bool InvertMouseCursorHorizontally;
		public bool InvertMouseCursorVertically;
		//Interface
		public bool InvertEQScroll;
		public bool InteractiveCursor;
		//Video
		public int ScreenMode;
		/// <summary>
		/// Index into Screen.resolutions, clamped in LoadSettings so it stays between 0 and the
		/// last entry.
		/// </summary>
		public int Resolution;
		/// <summary>
		/// Clamped to 0.1 to 55 when written to the shadow override, so 80 applies as 55 and 0 as
		/// 0.1, while the stored value stays unclamped.
		/// </summary>
		public float ShadowsDrawDistance;
		public Color NoInteractableColorOutline;
		public Color PickableColorOutline;
		public Color InteractableColorOutline;
		public bool BloomEnabled;
		public float Contrast;
		public float Saturation;
		public float PostExposure;
		//GameCursor
		public bool BiggerCursor;
		public bool SoundIndicators;
		public int GameCursorID;
		//Controls
		public bool RunOnToggle;
		public bool InteractionOnToggle;
		//Graphics
		public bool VolumetricClouds;
		public bool VolumetricFog;
		public bool ScreenSpaceGlobalIllumination;
		public bool DepthOfField;
		public bool MotionBlur;
		
		public bool CustomQuality;
		public bool ShadowsOn = true;
		
		/// <summary>
		/// Only takes effect when LimitFPS is true; otherwise the frame rate target is -1.
		/// </summary>
		public int LimitFPSCount = 60;
		public bool SimulateStepVertically = true;
		public bool SimulateStepHorizontally = true;
		public bool PrintAnimalNameOnPhoto = true;
		public bool VisibilityOfTasks = true;
		public bool HideEQBar = true;
		/// <summary>
		/// Linear slider value converted to decibels by VolumeInDecyBells, where 1 gives 0 dB and 0
		/// gives -80 dB.
		/// </summary>
		public float EffectVolume = 1f;

		public float MusicVolume = 1f;
		public float MouseSensivity = 1;

		public int FieldOfView = 60;
		public float GamepadMouseSensivity = 1;
		public float GamepadLookSensivity = 1;
		/// <summary>
		/// Cast to HDAdditionalCameraData.AntialiasingMode, and SetAliasing clamps it to 0 to 3.
		/// </summary>
		public int Aliasing = 2;
		/// <summary>
		/// Quality level index passed to QualitySettings.SetQualityLevel, so it must be a valid
		/// index into the project's quality levels.
		/// </summary>
		public int GraphicsQuality = 2;
		/// <summary>
		/// SetShadowsQuality keeps this between 0 and 5, but values loaded from PlayerPrefs are not
		/// clamped.
		/// </summary>
		public int ShadowsQuality = 2;
		/// <summary>
		/// Becomes QualitySettings.masterTextureLimit, the number of top mip levels dropped: 0 is
		/// full resolution, 1 is half and 3 is one eighth.
		/// </summary>
		public int TextureQuality = 1;
		/// <summary>
		/// Index into LocalizationManager.GetAllLanguages, and SetLanguage falls back to the device
		/// language when it is out of range.
		/// </summary>
		public int Language = 1;
		public int AutoSave = 2;
		public Color GameCursorColor = Color.white;
		public float GameCursorSize = 2f;
		public bool AmbientOcclusion = true;

		//Deprecated
		public float SensivityDuringInteractionMultiplier = 1f;
		public float CameraSpeedDuringInteraction = 1f;
		public float GamepadInteractionSensivity = 1f;
	}

	/// <summary>
	/// One preset's graphics values, a subset of the fields in GameSettingValue. The constructor's
	/// parameter order differs from the field order, with ambientOcclusion between volumetricClouds
	/// and volumetricFog, so positional calls must follow the parameter list.
	/// </summary>
	[Serializable]
	public class GameQualityValue
	{
		public float ShadowsDrawDistance;
		public bool VolumetricClouds;
		public bool VolumetricFog;
		public bool ScreenSpaceGlobalIllumination;
		public bool DepthOfField;
		public bool MotionBlur;
		public bool BloomEnabled;
		
		public bool ShadowsOn = true;
		public int Aliasing = 2;
		public int ShadowsQuality = 2;
		public int TextureQuality = 1;
		public bool AmbientOcclusion = true;

		public GameQualityValue(bool shadowsOn, int aliasing, int shadowsQuality, int textureQuality,
			float shadowsDrawDistance, bool volumetricClouds, bool ambientOcclusion, bool volumetricFog,
			bool screenSpaceGlobalIllumination, bool depthOfField, bool motionBlur, bool bloomEnabled)
		{
			ShadowsOn = shadowsOn;
			Aliasing = aliasing;
			ShadowsQuality = shadowsQuality;
			TextureQuality = textureQuality;
			ShadowsDrawDistance = shadowsDrawDistance;
			VolumetricClouds = volumetricClouds;
			AmbientOcclusion = ambientOcclusion;
			VolumetricFog = volumetricFog;
			ScreenSpaceGlobalIllumination = screenSpaceGlobalIllumination;
			DepthOfField = depthOfField;
			MotionBlur = motionBlur;
			BloomEnabled = bloomEnabled;
		}
	}

	/// <summary>
	/// Pairs a preset's display name with its values for GameQualitiesList.
	/// </summary>
	[Serializable]
	public class GameQualities
	{
		public string Name;
		public GameQualityValue QualityValue;
	}
	
	/// <summary>
	/// Order matters here. The RAM and "low" adjustments write PlayerPrefs before LoadSettings
	/// reads them, so their values end up in CurrentSetting. Default resolution and language are
	/// set before loading so that missing keys fall back to them.
	/// </summary>
	public void Initialize()
	{
		AdjustSettingsAccordingToMemorySize();
		// Runs after the memory adjustment, so with 8 GB and "low" present, TextureQuality is
		// first written as 1 and then overwritten with 3.
		ReadLowCommand();
        
		DefaultSetting.Resolution = GetDefaultResolutionID();
		DefaultSetting.Language = GetDefaultLanguage();
        
		LoadSettings();
	}

	/// <summary>
	/// Runs at most once per PlayerPrefs store because the flag is written before the memory check,
	/// so settings the player changes later are never overwritten by it.
	/// SystemInfo.systemMemorySize is in megabytes: 4096 lowers texture, graphics and shadows, 8192
	/// only sets TextureQuality to 1, and 16384 changes nothing.
	/// </summary>
	private void AdjustSettingsAccordingToMemorySize()
	{
		if (PlayerPrefs.GetInt("Settings auto adjusted", 0) == 1)
			return;

		PlayerPrefs.SetInt("Settings auto adjusted", 1);
		int memory = SystemInfo.systemMemorySize;

		if (memory <= 6 * 1024)
		{
			_logger.Log(LogType.Log, "Game Setting", this, $"Not enough RAM memory to run the game with default settings. Lowering the most significant settings for RAM");
			PlayerPrefs.SetInt("TextureQuality", 3);
			PlayerPrefs.SetInt("GraphicsQuality", 3);
			PlayerPrefs.SetInt("ShadowsQuality", 4);
			return;
		}
		if (memory < 9 * 1024)
		{
			PlayerPrefs.SetInt("TextureQuality", 1);
		}
	}
	
	/// <summary>
	/// Unlike the memory check, this has no once-only flag, so the three keys are overwritten on
	/// every launch that passes "low", replacing whatever the player saved.
	/// </summary>
	private void ReadLowCommand()
	{
		if (CommandLineArguments.ArgumentPresent("low"))
		{
			_logger.Log(LogType.Log, "Game Setting", this, "Graphic settings has been overwritten by 'low' command line argument. Lowering the most significant settings for RAM");
			PlayerPrefs.SetInt("TextureQuality", 3);
			PlayerPrefs.SetInt("GraphicsQuality", 3);
			PlayerPrefs.SetInt("ShadowsQuality", 4);
		}
	}
	
	/// <summary>
	/// Applies every part of CurrentSetting to the engine and services, then persists it. Each call
	/// ends in PlayerPrefs.Save, so even loading writes all keys to disk.
	/// </summary>
	public void SetSettings()
	{
		SetQualitySettings(CurrentSetting);
		ChangeResolution(CurrentSetting);
		SetAntyaliasing(CurrentSetting);
		SetPostProcessSettings(CurrentSetting);
		SetLimitFPS(CurrentSetting);
		SetOutlineColor(CurrentSetting);
		
		SetVolume(CurrentSetting.EffectVolume, CurrentSetting.MusicVolume);
		
		SetLanguage();
		SaveSettings();
	}

	/// <summary>
	/// Copies the three outline colors into GameplaySettings, overwriting the values there on every
	/// SetSettings call.
	/// </summary>
	private void SetOutlineColor(GameSettingValue setting)
	{
		_gameplaySetting.NoInteractionOutlineColor = setting.NoInteractableColorOutline;
		_gameplaySetting.PickableOutlineColor = setting.PickableColorOutline;
		_gameplaySetting.InteractionOutlineColor = setting.InteractableColorOutline;
	}
	
	/// <summary>
	/// Skipped in the main menu and intro scenes. Everywhere else it requires Camera.main to exist
	/// and to carry an HDAdditionalCameraData component.
	/// </summary>
	private void SetAntyaliasing(GameSettingValue settings)
	{
		if (Constants.CompareToCurrentScene(SceneName.MainMenu))
			return;

		if (Constants.CompareToCurrentScene(SceneName.Intro))
			return;
		Camera.main.GetComponent<HDAdditionalCameraData>().antialiasing = (HDAdditionalCameraData.AntialiasingMode)settings.Aliasing;
	}

	/// <summary>
	/// Prefers the volume reported by PostProcessingController and falls back to the object tagged
	/// "Main Volume". It returns silently when neither is found or the volume has no profile. Edits
	/// go to sharedProfile, so they affect the profile asset shared by every volume using it, and
	/// each override is touched only if the profile contains it.
	/// </summary>
	private void SetPostProcessSettings(GameSettingValue settings)
	{
		Volume volume = null;
		
		var customPP = UnityEngine.Object.FindObjectOfType<PostProcessingController>();
		if (customPP)
		{
			volume = customPP.GetCurrentVolume();
		}

		if (volume == null)
			volume = GameObject.FindGameObjectWithTag("Main Volume")?.GetComponent<Volume>();
		if (volume == null)
			return;
		if (volume.sharedProfile == null)
			return;

		HandleClouds(volume, settings);
		
		if (volume.sharedProfile.TryGet(out HDShadowSettings hm))
		{
			hm.maxShadowDistance.value = Mathf.Clamp(settings.ShadowsDrawDistance, 0.1f, 55);
		}
		
		if (volume.sharedProfile.TryGet(out Bloom b))
		{
			b.active = settings.BloomEnabled;
		}
		
		if (volume.sharedProfile.TryGet(out VolumetricClouds vc))
		{
			vc.active = settings.VolumetricClouds;
		}
		
		if (volume.sharedProfile.TryGet(out GlobalIllumination gi))
		{
			gi.active = settings.ScreenSpaceGlobalIllumination;
		}
		
		if (volume.sharedProfile.TryGet(out DepthOfField dof))
		{
			dof.active = settings.DepthOfField;
		}
		
		if (volume.sharedProfile.TryGet(out MotionBlur mb))
		{
			mb.active = settings.MotionBlur;
		}
		
		if (volume.sharedProfile.TryGet(out AmbientOcclusion ao))
		{
			ao.active = settings.AmbientOcclusion;
		}
		
		// Contrast, saturation and exposure are written without range checks, so the ranges
		// enforced are only those of the override parameters themselves.
		if (volume.sharedProfile.TryGet(out ColorAdjustments ca))
		{
			ca.contrast.value = settings.Contrast;
			ca.saturation.value = settings.Saturation;
			ca.postExposure.value = settings.PostExposure;
		}
	}

	/// <summary>
	/// When the profile has a Fog override, fog is forced active and its volumetric toggle is set
	/// from VolumetricFog. Either branch fires exactly one ToggleCloudsEvent, so listeners hear
	/// from every post-processing pass.
	/// </summary>
	private void HandleClouds(Volume volume, GameSettingValue settings)
	{
		if (volume.sharedProfile.TryGet(out Fog fog))
		{
			fog.active = true;
			fog.enableVolumetricFog.Override(settings.VolumetricFog);
			
			_signalBus.Fire(new ToggleCloudsEvent() { Enable = !settings.VolumetricClouds});
		}
		else
		{
			_signalBus.Fire(new ToggleCloudsEvent() { Enable = true});
		}
	}
	
	/// <summary>
	/// SetQualityLevel runs first because switching level loads that level's stored values, which
	/// include texture limit and vSync. Setting those two afterwards keeps the player's choices
	/// from being replaced.
	/// </summary>
	private void SetQualitySettings(GameSettingValue settings)
	{
		QualitySettings.SetQualityLevel(settings.GraphicsQuality);
		QualitySettings.masterTextureLimit = settings.TextureQuality;
		// A vSyncCount of 1 waits for every vertical blank, and 0 turns vSync off so
		// targetFrameRate governs pacing.
		QualitySettings.vSyncCount = settings.VSync ? 1 : 0;
	}

	/// <summary>
	/// Reads the toggle from CurrentSetting and the count from the argument, which are the same
	/// object when called from SetSettings. A target of -1 leaves the frame rate to the platform
	/// default.
	/// </summary>
	private void SetLimitFPS(GameSettingValue settings)
	{
		Application.targetFrameRate = CurrentSetting.LimitFPS ? settings.LimitFPSCount : -1;
	}
	
	/// <summary>
	/// Calls Screen.SetResolution only when width, height, screen mode or refresh rate differs from
	/// the current state, so an unchanged setting does not trigger a display mode switch on every
	/// save.
	/// </summary>
	private void ChangeResolution(GameSettingValue settings)
	{
		bool ChangedResolution(Resolution res)
		{
			if (Screen.currentResolution.width != res.width)
				return true;

			if (Screen.currentResolution.height != res.height)
				return true;

			if ((int)Screen.fullScreenMode != settings.ScreenMode)
				return true;

			if (Screen.currentResolution.refreshRate != res.refreshRate)
				return true;

			return false;
		}

		// Only the upper bound is checked here, and LoadSettings has already clamped the index to
		// 0 or more. With an empty resolutions list the clamped index 0 is not below the length 0,
		// so the method returns.
		if (settings.Resolution >= Resolutions.Length)
			return;

		var resolution = Resolutions[settings.Resolution];

		if (!ChangedResolution(resolution))
			return;
		
		Screen.SetResolution(resolution.width, resolution.height, (FullScreenMode)settings.ScreenMode, resolution.refreshRate);
	}

	public void SetVolume(float effectVolume, float musicVolume)
	{
		_audioMixer.SetFloat(_effectVolumeParameter, VolumeInDecyBells(effectVolume));
		_audioMixer.SetFloat(_musicVolumeParameter, VolumeInDecyBells(musicVolume));
	}

	/// <summary>
	/// Converts a linear slider value with 20 times log10: 1 gives 0 dB, 0.5 gives about -6.02 dB,
	/// 0.1 gives -20 dB, and 2 gives about +6.02 dB. Zero is special-cased to -80 because log10 of
	/// 0 is negative infinity.
	/// </summary>
	private float VolumeInDecyBells(float sliderValue)
	{
		if (sliderValue == 0)
			return -80;
		return Mathf.Log10(sliderValue) * 20f;
	}
	
	/// <summary>
	/// Out-of-range requests are pinned rather than rejected, so 7 becomes 5 and -1 becomes 0.
	/// </summary>
	public void SetShadowsQuality (int quality)
	{
		quality = Mathf.Clamp(quality, 0, 5);
		CurrentSetting.ShadowsQuality = quality;
	}
	
	public void SetGraphicsQuality (int quality)
	{
		CurrentSetting.GraphicsQuality = quality;
	}
	
	public void SetMouseSensivity(float sensivity)
	{
		CurrentSetting.MouseSensivity = sensivity;
	}
	
	public void SetGamepadMouseSensivity(float sensivity)
	{
		CurrentSetting.GamepadMouseSensivity = sensivity;
	}
	
	public void SetGamepadLookSensivity(float sensivity)
	{
		CurrentSetting.GamepadLookSensivity = sensivity;
	}
	
	/// <summary>
	/// Clamps to the four values 0 to 3 before they are cast to the HDRP antialiasing enum, so 5
	/// becomes 3.
	/// </summary>
	public void SetAliasing (int aliasing)
	{
		aliasing = Mathf.Clamp(aliasing, 0, 3);
		CurrentSetting.Aliasing = aliasing;
	}

	/// <summary>
	/// The last entry of Screen.resolutions, or -1 when the list is empty; LoadSettings then clamps
	/// -1 to 0.
	/// </summary>
	public int GetDefaultResolutionID()
	{
		return Resolutions.Length - 1;
	}

	/// <summary>
	/// Looks for an installed I2 language whose name equals the converter's name for the system
	/// language and returns its index. If none matches, it returns index 1.
	/// </summary>
	public int GetDefaultLanguage()
	{
		var languages = LocalizationManager.GetAllLanguages();
		string lang = languages.Find((language) =>
			language == _languageConverter.GetDeviceLanguage(Application.systemLanguage));
		if (!string.IsNullOrEmpty(lang))
			return languages.IndexOf(lang);
		return 1;
	}

	/// <summary>
	/// Fires LoadSettingsEvent before reading, then fills every CurrentSetting field from
	/// PlayerPrefs, falling back to DefaultSetting for missing keys. Booleans are stored as ints
	/// and read as true when above 0, except InteractiveCursor, which is true only when exactly 1.
	/// The final SetSettings call also saves, so every key exists on disk after the first load.
	/// </summary>
	public void LoadSettings() {

		GameSettingValue sv = DefaultSetting;

		_signalBus.Fire(new LoadSettingsEvent());
		
		CurrentSetting.VSync = PlayerPrefs.GetInt("Vsync", sv.VSync ? 1 : 0) > 0;
		CurrentSetting.ShadowsOn = PlayerPrefs.GetInt("ShadowsOn", sv.ShadowsOn ? 1 : 0) > 0;
		CurrentSetting.LimitFPS = PlayerPrefs.GetInt("LimitFPS", sv.LimitFPS ? 1 : 0) > 0;
		CurrentSetting.LimitFPSCount = PlayerPrefs.GetInt("LimitFPSCount", sv.LimitFPSCount);
		CurrentSetting.SimulateStepVertically = PlayerPrefs.GetInt("SimulateStepVertically", sv.SimulateStepVertically ? 1 : 0) > 0;
		CurrentSetting.SimulateStepHorizontally = PlayerPrefs.GetInt("SimulateStepHorizontally", sv.SimulateStepHorizontally ? 1 : 0) > 0;
		CurrentSetting.GamepadInvertMouseCursorVertically = PlayerPrefs.GetInt("GamepadInvertMouseCursorVertically", sv.GamepadInvertMouseCursorVertically ? 1 : 0) > 0;
		CurrentSetting.GamepadInvertMouseCursorHorizontally = PlayerPrefs.GetInt("GamepadInvertMouseCursorHorizontally", sv.GamepadInvertMouseCursorHorizontally ? 1 : 0) > 0;
		CurrentSetting.InvertMouseCursorVertically = PlayerPrefs.GetInt("InvertMouseCursorVertically", sv.InvertMouseCursorVertically ? 1 : 0) > 0;
		CurrentSetting.InvertMouseCursorHorizontally = PlayerPrefs.GetInt("InvertMouseCursorHorizontally", sv.InvertMouseCursorHorizontally ? 1 : 0) > 0;
		CurrentSetting.PrintAnimalNameOnPhoto = PlayerPrefs.GetInt("PrintAnimalNameOnPhoto", sv.PrintAnimalNameOnPhoto ? 1 : 0) > 0;
		CurrentSetting.EffectVolume = PlayerPrefs.GetFloat("EffectVolume", sv.EffectVolume);
		CurrentSetting.VisibilityOfTasks = PlayerPrefs.GetInt("VisibilityOfTasks", sv.VisibilityOfTasks ? 1 : 0) > 0;
		CurrentSetting.HideEQBar = PlayerPrefs.GetInt("HideEQBar", sv.VisibilityOfTasks ? 1 : 0) > 0;
		CurrentSetting.InvertEQScroll = PlayerPrefs.GetInt("InvertEQScroll", sv.InvertEQScroll ? 1 : 0) > 0;
		CurrentSetting.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", sv.MusicVolume);
		CurrentSetting.InteractiveCursor = PlayerPrefs.GetInt("InteractiveCursor", sv.InteractiveCursor ? 1 : 0) == 1;
		CurrentSetting.MouseSensivity = PlayerPrefs.GetFloat("MouseSensivity", sv.MouseSensivity);
		CurrentSetting.FieldOfView = PlayerPrefs.GetInt("FieldOfView", sv.FieldOfView);
		CurrentSetting.GamepadMouseSensivity = PlayerPrefs.GetFloat("GamepadMouseSensivity", sv.GamepadMouseSensivity);
		CurrentSetting.GamepadLookSensivity = PlayerPrefs.GetFloat("GamepadLookSensivity", sv.GamepadLookSensivity);
		CurrentSetting.Aliasing = PlayerPrefs.GetInt("Aliasing", sv.Aliasing);
		CurrentSetting.GraphicsQuality = PlayerPrefs.GetInt("GraphicsQuality", sv.GraphicsQuality);
		CurrentSetting.ShadowsQuality = PlayerPrefs.GetInt("ShadowsQuality", sv.ShadowsQuality);
		CurrentSetting.ScreenMode = PlayerPrefs.GetInt("ScreenMode", sv.ScreenMode);
		CurrentSetting.TextureQuality = PlayerPrefs.GetInt("TextureQuality", sv.TextureQuality);
        
		CurrentSetting.ShadowsDrawDistance = PlayerPrefs.GetFloat("ShadowsDrawDistance", sv.ShadowsDrawDistance);
        
		// Recomputes the device-language index as the fallback instead of reading
		// DefaultSetting.Language, which holds the same value after Initialize.
		CurrentSetting.Language = PlayerPrefs.GetInt("Language", GetDefaultLanguage());

		CurrentSetting.Resolution = PlayerPrefs.GetInt("Resolution", GetDefaultResolutionID());
		// Guards against a display that reports fewer modes than when the value was saved: a
		// stored 12 with 8 listed modes becomes 7.
		CurrentSetting.Resolution = Mathf.Clamp(CurrentSetting.Resolution, 0, Screen.resolutions.Length - 1);
        
		CurrentSetting.AutoSave = PlayerPrefs.GetInt("AutoSave", sv.AutoSave);
      
		CurrentSetting.Contrast = PlayerPrefs.GetFloat("Contrast", sv.Contrast);
		CurrentSetting.Saturation = PlayerPrefs.GetFloat("Saturation", sv.Saturation);
		CurrentSetting.BloomEnabled = PlayerPrefs.GetInt("Bloom", sv.BloomEnabled ? 1 : 0) > 0;

		CurrentSetting.BiggerCursor = PlayerPrefs.GetInt("BiggerCursor", sv.BiggerCursor ? 1 : 0) > 0;
		CurrentSetting.SoundIndicators = PlayerPrefs.GetInt("SoundIndicators", sv.SoundIndicators ? 1 : 0) > 0;

		CurrentSetting.RunOnToggle = PlayerPrefs.GetInt("RunOnToggle", sv.RunOnToggle ? 1 : 0) > 0;
		CurrentSetting.InteractionOnToggle = PlayerPrefs.GetInt("InteractionOnToggle", sv.InteractionOnToggle ? 1 : 0) > 0;
		
		CurrentSetting.VolumetricClouds = PlayerPrefs.GetInt("VolumetricClouds", sv.VolumetricClouds ? 1 : 0) > 0;
		CurrentSetting.AmbientOcclusion = PlayerPrefs.GetInt("AmbientOcclusion", sv.AmbientOcclusion ? 1 : 0) > 0;
		CurrentSetting.VolumetricFog = PlayerPrefs.GetInt("VolumetricFog", sv.VolumetricFog ? 1 : 0) > 0;
		CurrentSetting.ScreenSpaceGlobalIllumination = PlayerPrefs.GetInt("ScreenSpaceGlobalIllumination", sv.ScreenSpaceGlobalIllumination ? 1 : 0) > 0;
		CurrentSetting.DepthOfField = PlayerPrefs.GetInt("DepthOfField", sv.DepthOfField ? 1 : 0) > 0;
		CurrentSetting.MotionBlur = PlayerPrefs.GetInt("MotionBlur", sv.MotionBlur ? 1 : 0) > 0;
		
		CurrentSetting.PostExposure = PlayerPrefs.GetFloat("PostExposure", sv.PostExposure);
		
		CurrentSetting.GameCursorSize = PlayerPrefs.GetFloat("GameCursorSize", sv.GameCursorSize);
		CurrentSetting.GameCursorID = PlayerPrefs.GetInt("GameCursorID", sv.GameCursorID);

		// GamepadInteractionSensivity is the only field under the deprecated heading that is still
		// loaded and saved.
		CurrentSetting.GamepadInteractionSensivity = PlayerPrefs.GetFloat("GamepadInteractionSensivity", sv.GamepadInteractionSensivity);
		
		// Colors come back as four separate float keys through GetColor.
		CurrentSetting.InteractableColorOutline = GetColor("InteractableColorOutline", sv.InteractableColorOutline);
		CurrentSetting.NoInteractableColorOutline = GetColor("NoInteractableColorOutline", sv.NoInteractableColorOutline);
		CurrentSetting.PickableColorOutline = GetColor("PickableColorOutline", sv.PickableColorOutline);
		
		CurrentSetting.GameCursorColor = GetColor("GameCursorColor", sv.GameCursorColor);
        
		// SetSettings calls SetLanguage again, so the language is applied twice during a load.
		SetLanguage();
        SetSettings();
	}

	/// <summary>
	/// Key names here must match those in LoadSettings exactly, or a saved value is never read back
	/// and the default returns. Language and Resolution are stored as indices, so their meaning
	/// depends on the language and resolution lists at load time.
	/// </summary>
	private void SaveSettings() {

		PlayerPrefs.SetInt("Vsync", CurrentSetting.VSync ? 1 : 0);
		PlayerPrefs.SetInt("ShadowsOn", CurrentSetting.ShadowsOn ? 1 : 0);
		PlayerPrefs.SetInt("LimitFPS", CurrentSetting.LimitFPS ? 1 : 0);
		PlayerPrefs.SetInt("LimitFPSCount", CurrentSetting.LimitFPSCount);
		PlayerPrefs.SetInt("SimulateStepVertically", CurrentSetting.SimulateStepVertically ? 1 : 0);
		PlayerPrefs.SetInt("SimulateStepHorizontally", CurrentSetting.SimulateStepHorizontally ? 1 : 0);
		PlayerPrefs.SetInt("GamepadInvertMouseCursorVertically", CurrentSetting.GamepadInvertMouseCursorVertically ? 1 : 0);
		PlayerPrefs.SetInt("GamepadInvertMouseCursorHorizontally", CurrentSetting.GamepadInvertMouseCursorHorizontally ? 1 : 0);
		PlayerPrefs.SetInt("InvertMouseCursorVertically", CurrentSetting.InvertMouseCursorVertically ? 1 : 0);
		PlayerPrefs.SetInt("InvertMouseCursorHorizontally", CurrentSetting.InvertMouseCursorHorizontally ? 1 : 0);
		PlayerPrefs.SetInt("PrintAnimalNameOnPhoto", CurrentSetting.PrintAnimalNameOnPhoto ? 1 : 0);
		PlayerPrefs.SetInt("VisibilityOfTasks", CurrentSetting.VisibilityOfTasks ? 1 : 0);
		PlayerPrefs.SetInt("HideEQBar", CurrentSetting.HideEQBar ? 1 : 0);
		PlayerPrefs.SetInt("InvertEQScroll", CurrentSetting.InvertEQScroll ? 1 : 0);
		PlayerPrefs.SetFloat("EffectVolume", CurrentSetting.EffectVolume);
		PlayerPrefs.SetFloat("MusicVolume", CurrentSetting.MusicVolume);
		PlayerPrefs.SetInt("InteractiveCursor", CurrentSetting.InteractiveCursor ? 1 : 0);
		PlayerPrefs.SetFloat("MouseSensivity", CurrentSetting.MouseSensivity);
		PlayerPrefs.SetInt("FieldOfView", CurrentSetting.FieldOfView);
		PlayerPrefs.SetFloat("GamepadMouseSensivity", CurrentSetting.GamepadMouseSensivity);
		PlayerPrefs.SetFloat("GamepadLookSensivity", CurrentSetting.GamepadLookSensivity);
		PlayerPrefs.SetInt("Aliasing", CurrentSetting.Aliasing);
		PlayerPrefs.SetInt("GraphicsQuality", CurrentSetting.GraphicsQuality);
		PlayerPrefs.SetInt("ShadowsQuality", CurrentSetting.ShadowsQuality);
		PlayerPrefs.SetInt("ScreenMode", CurrentSetting.ScreenMode);
		PlayerPrefs.SetInt("Resolution", CurrentSetting.Resolution);
		PlayerPrefs.SetInt("TextureQuality", CurrentSetting.TextureQuality);
		PlayerPrefs.SetFloat("ShadowsDrawDistance", CurrentSetting.ShadowsDrawDistance);
		PlayerPrefs.SetInt("Language", CurrentSetting.Language);
		PlayerPrefs.SetInt("AutoSave", CurrentSetting.AutoSave);
		PlayerPrefs.SetFloat("Saturation", CurrentSetting.Saturation);
		PlayerPrefs.SetFloat("Contrast", CurrentSetting.Contrast);
		PlayerPrefs.SetFloat("PostExposure", CurrentSetting.PostExposure);
        
		PlayerPrefs.SetFloat("GameCursorSize", CurrentSetting.GameCursorSize);
		PlayerPrefs.SetInt("Bloom", CurrentSetting.BloomEnabled ? 1 : 0);
		PlayerPrefs.SetInt("BiggerCursor", CurrentSetting.BiggerCursor ? 1 : 0);
		PlayerPrefs.SetInt("SoundIndicators", CurrentSetting.SoundIndicators ? 1 : 0);
		PlayerPrefs.SetInt("RunOnToggle", CurrentSetting.RunOnToggle ? 1 : 0);
		PlayerPrefs.SetInt("InteractionOnToggle", CurrentSetting.InteractionOnToggle ? 1 : 0);
		PlayerPrefs.SetInt("VolumetricClouds", CurrentSetting.VolumetricClouds ? 1 : 0);
		PlayerPrefs.SetInt("AmbientOcclusion", CurrentSetting.AmbientOcclusion ? 1 : 0);
		PlayerPrefs.SetInt("VolumetricFog", CurrentSetting.VolumetricFog ? 1 : 0);
		PlayerPrefs.SetInt("ScreenSpaceGlobalIllumination", CurrentSetting.ScreenSpaceGlobalIllumination ? 1 : 0);
		PlayerPrefs.SetInt("DepthOfField", CurrentSetting.DepthOfField ? 1 : 0);
		PlayerPrefs.SetInt("MotionBlur", CurrentSetting.MotionBlur ? 1 : 0);
		PlayerPrefs.SetInt("GameCursorID",  CurrentSetting.GameCursorID);

		PlayerPrefs.SetFloat("GamepadInteractionSensivity", CurrentSetting.GamepadInteractionSensivity);
		
		SetColor("InteractableColorOutline", CurrentSetting.InteractableColorOutline);
		SetColor("NoInteractableColorOutline", CurrentSetting.NoInteractableColorOutline);
		SetColor("PickableColorOutline", CurrentSetting.PickableColorOutline);
		SetColor("GameCursorColor", CurrentSetting.GameCursorColor);
        
		// PlayerPrefs.Save flushes the pending writes to disk immediately instead of waiting for
		// the application to quit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// An index that is negative, or past the end of the installed languages such as 5 when three
	/// exist, falls back to the I2 device language. In that fallback CurrentSetting.Language is
	/// left unchanged, so the bad index is saved again.
	/// </summary>
	public void SetLanguage() {
		var languages = LocalizationManager.GetAllLanguages();
		if ((CurrentSetting.Language < 0) || (CurrentSetting.Language >= languages.Count)) {
			LocalizationManager.CurrentLanguage = LocalizationManager.GetCurrentDeviceLanguage();
			return;
		}

		LocalizationManager.CurrentLanguage = languages[CurrentSetting.Language];
	}

	/// <summary>
	/// Stores each channel under the key plus a suffix: "GameCursorColor" becomes
	/// "GameCursorColorR", "GameCursorColorG", "GameCursorColorB" and "GameCursorColorA".
	/// </summary>
	private void SetColor(string key, Color color)
	{
		PlayerPrefs.SetFloat(key + "R", color.r);
		PlayerPrefs.SetFloat(key + "G", color.g);
		PlayerPrefs.SetFloat(key + "B", color.b);
		PlayerPrefs.SetFloat(key + "A", color.a);
	}

	/// <summary>
	/// Each channel falls back independently, so if only the "R" key exists the result mixes the
	/// stored red with the default green, blue and alpha.
	/// </summary>
	private Color GetColor(string key, Color def)
	{
		float r = PlayerPrefs.GetFloat(key + "R", def.r);
		float g = PlayerPrefs.GetFloat(key + "G", def.g);
		float b = PlayerPrefs.GetFloat(key + "B", def.b);
		float a = PlayerPrefs.GetFloat(key + "A", def.a);
		Color val = new Color();
		val.r = r;
		val.g = g;
		val.b = b;
		val.a = a;
		return val;
	}
}
