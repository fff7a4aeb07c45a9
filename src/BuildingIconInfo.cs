/*
 * Serializable pairing of a module function with the texture used as its building icon.
 */
using UnityEngine;

[System.Serializable]
public class BuildingIconInfo
{
    public ModuleFunctionType Function;
    public Texture2D Icon;
}
