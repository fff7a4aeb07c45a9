/*
 * Serializable lists of bought items: items not yet sent, and packages with a sending flag and a
 * world position and rotation.
 */
using System;

[Serializable]
public class NotSentItems
{
    public ItemBoughtSaveInfo[] Items;
}

[Serializable]
public class SavedPackages
{
    public bool Sending;
    public ItemBoughtSaveInfo[] Items;
    public ExtraSaveType.SaveVector3 Pos = new();

    public ExtraSaveType.SaveQuaternion Rot = new();
}
