/// <summary>
/// Per-object save hook: the object's state goes out as one SaveLoadInfo and comes back the same.
/// </summary>
public interface ISaveLoad
{
    SaveLoadInfo PassSaveInfo();
    void LoadInfo(SaveLoadInfo saveLoadInfo);
}
