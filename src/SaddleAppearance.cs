/*
 * Looks up the first configured saddle entry for a horse body type, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaddleAppearance : MonoBehaviour
{
    [SerializeField] private List<SaddleType> _saddleTypes = new List<SaddleType>();

    public SaddleType GetAppearanceByType(HorseBodyType bodyType)
    {
        return _saddleTypes.Find(x => x.Type == bodyType);
    }
}
