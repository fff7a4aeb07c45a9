/*
 * Serialized asset mapping each IndicatorType to the sprite GetIcon returns; the first matching
 * entry wins, so later duplicates are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SoundIndicatorIcon
{
    public IndicatorType Type;
    public Sprite Icon;
}

[CreateAssetMenu(fileName = "Sound Indicator Icons Database", menuName = "Scriptable Object/Sound Indicator Icons Database")]
public class SoundIndicatorIconsDatabase : ScriptableObject
{
    [field: SerializeField] public List<SoundIndicatorIcon> SoundIndicatorIcons { get; set; } = new List<SoundIndicatorIcon>();
}
