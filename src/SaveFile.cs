/*
 * Metadata for one save file entry; DLCs starts empty, not null.
 */
using System;

public class SaveFile
{
    public string FileName;
    public DateTime Date;

    public int[] DLCs = new int[0];

    public string SavePath;
    public bool notCompatible;
    public SceneName SceneName;
}
