/*
 * Named group of GameSounds. AudioClipDataBase flattens all groups into one lookup and uses Name
 * when reporting duplicate IDs.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class SoundCategory
{
    public GameSound[] GameSounds;
    public String Name = "";
}
