/*
 * Helpers for testing whether an item ID array holds a given ID by linear scan.
 */
using UnityEngine;

public static class Utils
{
    public static bool ContainsItemID(ItemID[] IDs, ItemID requestedID)
    {
        // Null and empty arrays both log an error and count as not containing the ID.
        if(IDs == null || IDs.Length == 0)
        {
            Debug.LogError($"IDs array is empty. Requested ID: {requestedID}");
            return false;
        }
        
        for (int i = 0; i < IDs.Length; i++)
        {
            if(IDs[i] != requestedID)
                continue;

            return true;
        }

        return false;
    }

    // how to use contains as extension: ID.Contains(requestedID) instead of ContainsItemID(ID, requestedID)
    public static bool Contains(this ItemID[] IDs, ItemID requestedID)
    {
        return ContainsItemID(IDs, requestedID);
    }
}
