/*
 * Serializable list of photo effects, each a texture with a name, burn and transparency flags, and
 * an alpha value the inspector limits to 0–255.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PhotoEffects
{
    [SerializeField] private List<PhotoEffect> _photoEffects = new List<PhotoEffect>();
    public List<PhotoEffect> PhotoEffectsList => _photoEffects;

    [System.Serializable]
    public class PhotoEffect
    {
        public Texture2D Effect;

        public string effectName;
        public bool burn;
        public bool SetTransparent;


        [Range(0, 255)]
        public int Transparent = 255;
        
    }
}
