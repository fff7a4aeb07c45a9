/*
 * Serializable save records for a bought item (type name, ID, amount) and for a photo's metadata.
 * The photo record copies key, visibility, name, time taken and pixel size from a PhotoInfo, but
 * not the image itself.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBoughtSaveInfo
{
    public string TypeOfItem;

    public int Id;
        
    public int Amount;
}

[Serializable]
public class PhotoInfoSave
{
    public string AnimalKey;
    public string Key = "";
    public int width;
    public int hight;

    public bool ComputerVisible = true;
    public string AnimalName = "";
    public DateTime Date;

    public PhotoInfoSave(PhotoInfo photoSaveInfo)
    {
        // Photos with no animal store an empty AnimalKey.
        AnimalKey = photoSaveInfo.Animal ? photoSaveInfo.Animal.Key : "";
        Key = photoSaveInfo.Key;
        ComputerVisible = photoSaveInfo.ComputerVisible;
        hight = photoSaveInfo.photo.height;
        width = photoSaveInfo.photo.width;
        AnimalName = photoSaveInfo.Name;
        Date = photoSaveInfo.TimeOfMaking;
    }
}
