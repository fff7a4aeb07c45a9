/*
 * Adds no members and inherits all lookup behaviour from AudioClipDataBase, as a separate
 * serializable type with its own categories.
 */
using System;
using UnityEngine;


[Serializable]
public class UIAudioClipDataBase : AudioClipDataBase
{
}
