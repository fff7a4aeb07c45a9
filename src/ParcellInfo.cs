/*
 * A serializable grid record for one plot, holding its coordinates, ownership, expandability and
 * flags, with small setters and a copy method.
 */
using UnityEngine;
using NaughtyAttributes;

[System.Serializable]
public class ParcellInfo
{
    public int OldSystemID; 
    public int OldSystemID2; 

    public Vector2Int GridPos { get => new Vector2Int(X, Y); }
    public bool ExpandedAtStart;
    public bool Gate;
    public bool Owned;
    public bool Expandable;
    public int X;
    public int Y;

    public ParcellInfo(int x, int y)
    {

        Owned = false;
        Expandable = false;
        X = x;
        Y = y;
    }

    public void GiveAway()
    {
        Owned = false;
    }
    public void Buy()
    {
        Owned = true;
    }

    public void SetExpandable(bool expandable)
    {
        Expandable = expandable;
    }

    public ParcellInfo GetCopy()
    {
        // The copy takes the coordinates, Gate, Owned, Expandable and both ID fields;
        // ExpandedAtStart is not copied and stays false.
        ParcellInfo info = new ParcellInfo(GridPos.x, GridPos.y);
        info.Gate = Gate;
        info.Owned = this.Owned;
        info.Expandable = this.Expandable;

        info.OldSystemID = this.OldSystemID; 
        info.OldSystemID2 = this.OldSystemID2; 
        return info;
    }
}
