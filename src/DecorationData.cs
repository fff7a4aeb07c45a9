/*
 * Bundles a DLC object set, an index that starts at -1, and decoration elements.
 */
using System.Collections.Generic;

public class DecorationData
{
    public ShowDLCObjects DecorationsDLCObjects;
    public int DecorationsIndexes = -1;
    public List<DecorationElement> DecorationsLists = new List<DecorationElement>();
}
