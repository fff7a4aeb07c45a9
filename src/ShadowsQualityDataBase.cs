/*
 * CustomShadowsQuality maps a quality index from 0 (Ultra) to 5 (Off) onto a shadow map
 * resolution, and ShadowsQualityDataBase holds one such table per light type plus one for draw
 * distance.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CustomShadowsQuality
{
    public int Ultra = 4096;
    public int High = 2048;
    public int Medium = 1024;
    public int Low = 512;
    public int VeryLow = 512;
    public int Off = 0;

    public int GetResolutionForQuality(int id)
    {
        // Out-of-range indexes are clamped, so -1 reads Ultra and 9 reads Off.
        id = Mathf.Clamp(id, 0, 5);

        switch(id)
        {
            case 0:
                return Ultra;
            case 1:
                return High;
            case 2:
                return Medium;
            case 3:
                return Low;
            case 4:
                return VeryLow;
            case 5:
                return Off;
            default:
                return 0;
        }
    }
}

[System.Serializable]
public class ShadowsQualityDataBase
{
    public CustomShadowsQuality DirectionalLight = new CustomShadowsQuality();
    public CustomShadowsQuality AreaLight = new CustomShadowsQuality();
    public CustomShadowsQuality PointLight = new CustomShadowsQuality();
    public CustomShadowsQuality DrawDistance = new CustomShadowsQuality();
}
