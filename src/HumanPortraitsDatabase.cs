/*
 * Holds men's and women's portrait sprites and turns a portrait id into a sprite. The id is an
 * index into the array for the human's sex.
 */
using UnityEngine;

[System.Serializable]
public class HumanPortraitsDatabase
{
    public Sprite[] _portraitsM = new Sprite[0];
    public Sprite[] _portraitsW = new Sprite[0];

    public Sprite GetPortrait(Human human)
    {
        return GetPortrait(human.PortraitID, human.IsMen);
    }

    public Sprite GetPortrait(int id, bool isMen)
    {
        var portraits = isMen ? _portraitsM : _portraitsW;
        // An out-of-range id logs an error and returns null.
        if (id < 0 || id >= portraits.Length)
        {
            Debug.LogError("Array of human's portrait is out of range");
            return null;
        }

        return portraits[id];
    }



    /// <summary>
    /// Returns 0 to Length - 1. An empty array gives 0, which GetPortrait then rejects.
    /// </summary>
    public int GetRandomID(bool isMen)
    {
        if (isMen)
        {
            return Random.Range(0, _portraitsM.Length);
        }
        else
        {
            return Random.Range(0, _portraitsW.Length);
        }
    }
}
