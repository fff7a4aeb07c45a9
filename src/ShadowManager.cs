/*
 * Applies a shadow quality level when ChangeShadowQualitySettingsEvent arrives. The level picks a
 * resolution for each light type from ShadowsQualityDataBase. Directional, area and point HD
 * lights found in the scene get hard shadows, or none when their resolution is zero. The new
 * resolutions are then written into a configured HDRP asset's settings through reflection on a
 * private field.
 */
using UnityEngine;
using Zenject;
using UnityEngine.Rendering.HighDefinition;
using System.Reflection;
using System;

public class ShadowManager : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly ShadowsQualityDataBase _shadowsData;

    private HDRenderPipelineAsset _pipelineAsset;

    private void OnEnable() => _signalBus.Subscribe<ChangeShadowQualitySettingsEvent>(SetShadows);
    private void OnDisable() => _signalBus.Unsubscribe<ChangeShadowQualitySettingsEvent>(SetShadows);

    private void SetShadows(ChangeShadowQualitySettingsEvent myEvent)
    {
        _pipelineAsset = UnityEngine.Rendering.GraphicsSettings.allConfiguredRenderPipelines[QualitySettings.GetQualityLevel() + 1] as HDRenderPipelineAsset;
        // Settings are read from this copy, but the write at the end targets the configured asset,
        // not the copy.
        _pipelineAsset = Instantiate(_pipelineAsset);

        // RenderPipelineSettings is a struct, so the edits below reach the asset only through the
        // reflective SetValue.
        RenderPipelineSettings settings = _pipelineAsset.currentPlatformRenderPipelineSettings;

        Type type = typeof(HDRenderPipelineAsset);

        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;

        var renderPipelineSettingsFieldInfo = type.GetField("m_RenderPipelineSettings", flags);


        // Clamped to 0–4, so the Off entry at index 5 is never chosen here; a resolution of 0
        // comes only from a data entry set to 0.
        int qualityLevel = Mathf.Clamp(myEvent.QualityLevel, 0, 4);
        int directionalLightResolution = _shadowsData.DirectionalLight.GetResolutionForQuality(qualityLevel);
        int areaLightResolution = _shadowsData.AreaLight.GetResolutionForQuality(qualityLevel);
        int pointLightResolution = _shadowsData.PointLight.GetResolutionForQuality(qualityLevel);

        // FindObjectsOfType returns only active objects, so lights on inactive objects keep their
        // shadow mode.
        HDAdditionalLightData[] allAdditionalLightsData = FindObjectsOfType<HDAdditionalLightData>();
        for(int i = 0; i < allAdditionalLightsData.Length;i++)
        {
            Light light = allAdditionalLightsData[i].GetComponent<Light>();
            // Spot lights and other light types are left unchanged.
            switch (light.type)
            {
                case LightType.Directional:
                    light.shadows = directionalLightResolution == 0 ? LightShadows.None : LightShadows.Hard;
                    break;
                case LightType.Rectangle:
                    light.shadows = areaLightResolution == 0 ? LightShadows.None : LightShadows.Hard;
                    break;
                case LightType.Point:
                    light.shadows = pointLightResolution == 0 ? LightShadows.None : LightShadows.Hard;
                    break;
            }
        }

        // The same value fills all four tiers, so every quality tier of the scalable setting uses
        // the chosen resolution.
        settings.hdShadowInitParams.shadowResolutionDirectional = new IntScalableSetting(
            new int[] { directionalLightResolution, directionalLightResolution ,directionalLightResolution , directionalLightResolution },
            _pipelineAsset.currentPlatformRenderPipelineSettings.hdShadowInitParams.shadowResolutionDirectional.schemaId);
        settings.hdShadowInitParams.shadowResolutionArea = new IntScalableSetting(
            new int[] { areaLightResolution, areaLightResolution, areaLightResolution , areaLightResolution },
            _pipelineAsset.currentPlatformRenderPipelineSettings.hdShadowInitParams.shadowResolutionDirectional.schemaId);

        settings.hdShadowInitParams.shadowResolutionPunctual = new IntScalableSetting(
            new int[] { pointLightResolution, pointLightResolution, pointLightResolution, pointLightResolution },
            _pipelineAsset.currentPlatformRenderPipelineSettings.hdShadowInitParams.shadowResolutionDirectional.schemaId);

        renderPipelineSettingsFieldInfo.SetValue(UnityEngine.Rendering.GraphicsSettings.allConfiguredRenderPipelines[QualitySettings.GetQualityLevel() + 1], settings);
    }
}
