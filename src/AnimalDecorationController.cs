/*
 * Stores one saved decoration index per slot on an animal, starting at -1 (empty);
 * AnimalDecoration reads these on load and writes them on every change.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalDecorationController : MonoBehaviour
{
    public Dictionary<DecorationType, int> DecorationIndexes = new Dictionary<DecorationType, int>()
    {
        {DecorationType.Head, -1},
        {DecorationType.Eyes, -1},
        {DecorationType.Mouth, -1},
        {DecorationType.Neck, -1},
        {DecorationType.Feet, -1}
    };
}
