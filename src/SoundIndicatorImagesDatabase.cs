/*
 * Serialized asset mapping each IndicatorImportance to the sprite GetImage returns; the first
 * matching entry wins, and a missing one yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SoundIndicatorImage
{
    public IndicatorImportance Importance;
    public Sprite Image;
}

[CreateAssetMenu(fileName = "Sound Indicator Images Database", menuName = "Scriptable Object/Sound Indicator Images Database")]
public class SoundIndicatorImagesDatabase : ScriptableObject
{
    [field: SerializeField] public List<SoundIndicatorImage> SoundIndicatorImages { get; set; } = new List<SoundIndicatorImage>();
}
