/*
 * Saves and loads game state as binary-serialized SaveData files with a ".smile" extension, kept
 * in a Saves folder with copies in a SavesBackup folder, both under the persistent data path. A
 * named save builds a fresh SaveData, fires the save events on the signal bus, then writes the
 * file through SaveDataGame, which takes a temporary copy first so it can restore the old file if
 * serialization throws. Loading takes either a file or an in-memory SaveData, sets SaveData, and
 * fires a fixed sequence of load events. Shared state is SaveData, FilePathToloadOnStart,
 * _gameLoaded, _isGameBeingSaved and _saveDataToLoad. SetupLoadFilePath or SetupSaveDataToLoad
 * must run before LoadGameOnStart for it to load anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.AreaManaging;
using CityResources;
using DG.Tweening;
using GameMechanics.ScreenNotificationSubsystem;
using UnityEngine;
using Zenject;
using LogType = UnityEngine.LogType;

public class SaveLoadGameManager
{
    /// <summary>
    /// Replaced at the start of every SaveGame call and on every load; SaveDataGameToLastLoaded
    /// serializes this instance and GetSpecialSaveData returns it.
    /// </summary>
    public SaveData SaveData = new SaveData();
    /// <summary>
    /// Full path of the session's save file; LoadGameOnStart reads it and SaveDataGameToLastLoaded
    /// overwrites the file it names. An empty value means there is nothing to load.
    /// </summary>
    public string FilePathToloadOnStart;
    private string _filePath = Application.persistentDataPath + "/Saves";
    private string _savesCopyPath = Application.persistentDataPath + "/SavesBackup";
    /// <summary>
    /// Stamped into saveData.Version on each SaveDataGame write; GetSaves compares loaded versions
    /// against it.
    /// </summary>
    private int _actualVersion = 11;
    /// <summary>
    /// Only one backup is deleted per save, so the folder shrinks by at most one file each time.
    /// </summary>
    private int _maxFilesInBackupFolder = 5;

    #region Injections
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly DLCManager _dlcManager;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly GameDifficulty _gameDifficulty;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly SaveLoadPhotosManager _saveLoadPhotosManager;
    #endregion
        
    /// <summary>
    /// Guards only named saves; SaveDataGame clears it on success and on failure, and SaveGame
    /// clears it when the events throw.
    /// </summary>
    private bool _isGameBeingSaved = false;
    /// <summary>
    /// Set by the setup methods and read by IsGameSaved, so it stays true after a load until
    /// CleanSavePath or SetLoadedFlag clears it.
    /// </summary>
    private bool _gameLoaded = false;
    /// <summary>
    /// In-memory data that LoadGameOnStart consumes once and then clears.
    /// </summary>
    private SaveData _saveDataToLoad;

    /// <summary>
    /// With an empty fileName, the method only builds and returns SaveData: it skips the
    /// concurrency guard, folder creation and the file write, but it still shows the "saved"
    /// notification. It returns null when another named save is running or when a save event
    /// handler throws.
    /// </summary>
    public SaveData SaveGame(string fileName = "")
    {
            SaveData = new SaveData();

            if (!string.IsNullOrEmpty(fileName))
            {
              
                if (_isGameBeingSaved)
                {
                    return null;
                }

                _isGameBeingSaved = true;
            }

        
            if (!string.IsNullOrEmpty(fileName))
            {
                CheckIfFolderExist();
            }

            // Left at its default when the Horses DLC is absent.
            if (_dlcManager.IsDLCAvailable(DLCName.Horses))
                SaveData.IsHorseSave = true;

            // Runs before the events so the three gameplay flags are already in the fresh SaveData
            // when handlers see it.
            SaveGameplaySetting();
            // Makes the new file the session's file and sets _gameLoaded; for example, "city1"
            // becomes Saves/city1.smile.
            if (!string.IsNullOrEmpty(fileName))
                SetupLoadFilePath(Path.Combine(this._filePath, fileName + ".smile"));
                
            try
            {
                // PrepareEQToSaveEvent is fired before SaveGameEvent.
                _signalBus.Fire(new PrepareEQToSaveEvent());
                _signalBus.Fire(new SaveGameEvent());
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"Saving failed in the events stage {e}"); 
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ErrorDuringSaveGame));
                // SaveDataGame will not run on this path, so the guard has to be released here.
                _isGameBeingSaved = false;
                return null;
            }

            // The success notification fires before the file is written; a later write failure in
            // SaveDataGame adds an error notification after it.
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.GameSaved));
            string message = "Game is saving...";
            if (_filePath != null)
                message = message + " at: \"" + _filePath + "\"";
            if (fileName != null)
                message = message + " (File name: \"" + fileName + "\")";
            _logger.Log(LogType.Log, "Save Load Game Manager", this, message, "", "SaveGame");

            // Only named saves reach the disk.
            if (!string.IsNullOrEmpty(fileName))
            {
                SaveDataGame(SaveData, fileName);
            }

            return SaveData;
    }

    /// <summary>
    /// If the file is missing, LoadDataGame returns null, so SaveData becomes null, but every load
    /// event is still fired.
    /// </summary>
    public void LoadGame(string filePath)
    {
        CheckIfFolderExist();
        string fileName = "";
        // fileName comes back through ref with its extension, such as "city1.smile", and stays ""
        // when the file does not exist.
        SaveData = LoadDataGame(ref fileName,  filePath);
        // The event order is DLC buildings, gameplay settings, first load pass, then second load
        // pass.
        _signalBus.Fire(new PrepareDLCBuildings());
        _signalBus.Fire(new LoadGameplaySettings());
        _signalBus.Fire(new FirstLoadGameEvent());
        _signalBus.Fire(new SecondLoadGameEvent() {FileName = fileName });
        // Kills every active DOTween tween without completing it, after both load passes and
        // before LoadingCompletedEvent.
        DOTween.KillAll(false);
        _signalBus.Fire(new LoadingCompletedEvent());
        LogGamemeplayAndDifficultySettingsAfterLoad();
    }
    
    /// <summary>
    /// Runs the same event sequence as the file overload, but SecondLoadGameEvent carries an empty
    /// file name.
    /// </summary>
    public void LoadGame(SaveData saveData)
    {
        SaveData = saveData;
        _signalBus.Fire(new PrepareDLCBuildings());
        _signalBus.Fire(new LoadGameplaySettings());
        _signalBus.Fire(new FirstLoadGameEvent());
        _signalBus.Fire(new SecondLoadGameEvent() {FileName = "" });
        DOTween.KillAll(false);
        _signalBus.Fire(new LoadingCompletedEvent());
        LogGamemeplayAndDifficultySettingsAfterLoad();
    }

    /// <summary>
    /// Recursively removes the folder in Saves named after the file's stem, then the file itself.
    /// For example, ".../city1.smile" removes Saves/city1. The folder is always looked up under
    /// Saves, whatever directory filePath is in.
    /// </summary>
    public void DeleteSaveFile(string filePath)
    {
        CheckIfFolderExist();
        string fileName = Path.GetFileName(filePath);
        // Strips from the last dot only, so "a.b.smile" becomes "a.b".
        fileName = RemoveExtension(fileName);
        
        if (Directory.Exists(Path.Combine(_filePath, fileName)))
        {
            Directory.Delete(Path.Combine(_filePath, fileName), recursive: true);
        }           
        File.Delete(filePath);
        string message = "File deleted";
        if (filePath != null)
            message = message + " at: \"" + filePath + "\"";
        if (filePath != null)
            message = message + " (File name: \"" + fileName + "\")";
        _logger.Log(LogType.Log, "Save Load Game Manager", this, message, "", "DeleteSaveFile");
    }
   
    /// <summary>
    /// When Saves/name.smile already exists, makes Saves/name_copy.smile unless one is already
    /// there, and refreshes SavesBackup/name_copy.smile. It then truncates the file and serializes
    /// into it. Only a copy made by this call is later used for restoring or deleted.
    /// </summary>
    public void SaveDataGame(SaveData saveData, string fileName)
    {
        CheckIfFolderExist();
        // True means a name_copy.smile predates this call; that copy is then neither restored from
        // nor deleted.
        bool copySaveExistBeforeSaving = false;
        
        //Create backup save copy
        if (File.Exists(Path.Combine(_filePath, fileName + ".smile")))
        {
            var backupFilePath = Path.Combine(_filePath, fileName + "_copy.smile");
            if(File.Exists(backupFilePath))
                copySaveExistBeforeSaving = true;
            else
                File.Copy(Path.Combine(_filePath, fileName + ".smile"), backupFilePath);
            // The backup folder holds one copy per save name, replaced on each save.
            var copyBackupFilePath = Path.Combine(_savesCopyPath, fileName + "_copy.smile");
            if (File.Exists(copyBackupFilePath))//save copy alredy exist, replace it
            {
                File.Delete(copyBackupFilePath);
            }
            File.Copy(Path.Combine(_filePath, fileName + ".smile"), copyBackupFilePath);
            // Sorting by creation time ascending puts the oldest file first. For example, 6 files
            // after this copy exceeds the cap of 5, so info[0] is deleted and 5 remain.
            var info = new DirectoryInfo(_savesCopyPath).GetFiles();
            info = info.OrderBy(x => x.CreationTime).ToArray();
            if (info.Length > _maxFilesInBackupFolder)
                info[0].Delete();//delete oldest save
        }
        StreamWriter sr = null;
        try {
            // FileMode.Create truncates an existing file to zero length or creates a new one. The
            // stream is closed at once so File.AppendText can reopen the file.
            FileStream fs2 =new FileStream(Path.Combine(_filePath, fileName + ".smile"), FileMode.Create, FileAccess.Write, FileShare.None);

            fs2.Flush();
            fs2.Dispose();
            fs2.Close();
            
            // The writer opens at the end of the now-empty file. Serialization writes straight to
            // BaseStream, not through the writer's text buffer.
            sr = File.AppendText(Path.Combine(_filePath, fileName + ".smile"));
            BinaryFormatter formatter = new BinaryFormatter();
            // Mutates the caller's object: Version and Dlc are overwritten before serializing.
            saveData.Version = _actualVersion;
            List<int> dlcs = new List<int>();
            // Each available DLC is stored as its integer enum value; GetSaves casts the values
            // back to DLCName.
            for (int i = 0; i < _dlcManager.AvailableDLCs.Count; i++)
            {
                dlcs.Add((int) _dlcManager.AvailableDLCs[i].DLCName);
            }

            saveData.Dlc = dlcs.ToArray();
            formatter.Serialize(sr.BaseStream, saveData);
            if (sr != null)
            {
                sr.Close();
            }
        }
        catch (Exception ex) {
            // Passes the exception text to the notification as a translation parameter.
            var eParam = new TranslationParameter(TranslationKeys.SaveError, ex.ToString());
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ErrorDuringSaveGame, eParam));
            Debug.LogException(ex);
            UnityEngine.Debug.LogError($"Nie udało się zapisać gry, błąd: "+ex);
            if (sr != null)
            {
                sr.Close();
            }
            // Released here because the early return skips the release at the end.
            _isGameBeingSaved = false;
            // Restores only when this call made the copy, which implies the file existed before.
            // The partial file is deleted, the copy is moved back, and the temporary copy is
            // removed.
            if (File.Exists(Path.Combine(_filePath, fileName + "_copy.smile")) && !copySaveExistBeforeSaving)
            {
                //removing currupted save, and retriving copy
                if(File.Exists(Path.Combine(_filePath, fileName + ".smile")))
                    File.Delete(Path.Combine(_filePath, fileName + ".smile"));
                File.Copy(Path.Combine(_filePath, fileName + "_copy.smile"),Path.Combine(_filePath, fileName + ".smile"));
                File.Delete(Path.Combine(_filePath, fileName + "_copy.smile"));
            }
            
            return;
        }
        
        // On success, the temporary copy made by this call is no longer needed.
        if (File.Exists(Path.Combine(_filePath, fileName + "_copy.smile")) && !copySaveExistBeforeSaving)
        {
            File.Delete(Path.Combine(_filePath, fileName + "_copy.smile"));
        }

        string message = "Game saved";
        if (_filePath != null)
            message = message + " at \"" + _filePath + "\"";
        if (fileName != null)
            message = message + " (File name: \"" + fileName + "\")";
        if (saveData != null)
            message += string.Format(" (\"SaveData\" version: {0})", saveData.Version);
        _logger.Log(LogType.Log, "Save Load Game Manager", this, message, "", "SaveDataGame");

        _isGameBeingSaved = false;
    }

    /// <summary>
    /// Fires the save events against the current SaveData without replacing it, copying settings,
    /// stamping version or DLCs, or writing a file. Returns null if a handler throws.
    /// </summary>
    public SaveData GetSpecialSaveData()
    {
        try
        {
            _signalBus.Fire(new PrepareEQToSaveEvent());
            _signalBus.Fire(new SaveGameEvent());
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError($"Couldn't create specjal savedata {e}");
            return null;
        }

        return SaveData;
    }

    /// <summary>
    /// Rewrites the session file at FilePathToloadOnStart with the current SaveData. It does
    /// nothing when the path is empty or the file is missing. Unlike SaveDataGame, it does not wrap
    /// the events in a try, does not stamp Version or Dlc, ignores the save guard and makes no
    /// SavesBackup copy.
    /// </summary>
    public void SaveDataGameToLastLoaded()
    {
        if (string.IsNullOrEmpty(FilePathToloadOnStart))
        {
            return;
        }

        if (!File.Exists(FilePathToloadOnStart))
        {
            return;
        }
        _signalBus.Fire(new PrepareEQToSaveEvent());
        _signalBus.Fire(new SaveGameEvent());
        if (File.Exists(FilePathToloadOnStart))
        {
            // The temporary copy has the fixed name Saves/_copy.smile, whatever the session file
            // is called, and overwrites any earlier one.
            File.Copy(FilePathToloadOnStart, Path.Combine(_filePath, "_copy.smile"), true);
        }
        StreamWriter sr = null;
        try
        {
            // Truncates the file the same way SaveDataGame does before appending the serialized
            // data.
            FileStream fs2 =new FileStream(FilePathToloadOnStart, FileMode.Create, FileAccess.Write, FileShare.None);
            fs2.Flush();
            fs2.Dispose();
            fs2.Close();

            sr = File.AppendText(FilePathToloadOnStart);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(sr.BaseStream, SaveData);
            if (sr != null)
            {
                sr.Close();
            }
        }
        catch (Exception ex)
        {
            var eParam = new TranslationParameter(TranslationKeys.SaveError, ex.ToString());
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ErrorDuringSaveGame, eParam));
            Debug.LogException(ex);
            UnityEngine.Debug.LogError($"Nie udało się zapisać gry, błąd: "+ex);
            if (sr != null)
            {
                sr.Close();
            }
            // On failure, the partial session file is replaced by the temporary copy, which is
            // then removed.
            if (File.Exists(Path.Combine(_filePath, "_copy.smile")))
            {   
                //removing currupted save, and retriving copy
                if(File.Exists(FilePathToloadOnStart))
                    File.Delete(FilePathToloadOnStart);
                File.Copy(Path.Combine(_filePath, "_copy.smile"),Path.Combine(FilePathToloadOnStart));
                File.Delete(Path.Combine(_filePath, "_copy.smile"));
            }
            return;
        }

        // On success, the temporary copy is removed.
        if (File.Exists(Path.Combine(_filePath, "_copy.smile")))
        {
            File.Delete(Path.Combine(_filePath, "_copy.smile"));
        }
    }

    /// <summary>
    /// In-memory data takes priority over the file path and is cleared after use, so a second call
    /// falls back to the path. FilePathToloadOnStart is not cleared here.
    /// </summary>
    public void LoadGameOnStart()
    {
        if (_saveDataToLoad != null)
        {
            LoadGame(_saveDataToLoad);
            _saveDataToLoad = null;
            return;
        }
        
        if (string.IsNullOrEmpty(FilePathToloadOnStart))
        {
            return;
        }

        LoadGame(FilePathToloadOnStart);
    }

    /// <summary>
    /// Deserializes through SaveDataBinder. It returns null both for a missing file and for content
    /// that is not a SaveData, because of the "as" cast. Exceptions from Deserialize are not caught
    /// here and reach the caller.
    /// </summary>
    public SaveData LoadDataGame(ref string filename, string filePath)
    {
        CheckIfFolderExist();
        if (File.Exists(filePath))
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The ref name is assigned only when the file exists.
            filename = Path.GetFileName(filePath);
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            SaveData saveData = formatter.Deserialize(fs) as SaveData;
            fs.Close();
            
            if (saveData != null)
                _logger.Log(LogType.Log, "Save Load Game Manager", this, 
                  "\"SaveData\" (File name: "
                + filename
                + ") retrieved SUCCESSFULLY from: "
                + "\"" 
                + filePath 
                + "\"" 
                + ", DataStream closed.","", "LoadDataGame");
            
            if (saveData != null)
                _logger.Log(LogType.Log, "Save Load Game Manager", this, string.Format("Loaded \"SaveData\" version: {0}", saveData.Version), "", "LoadDataGame");
                 
            return saveData;
        }

        Debug.LogError("Save file not found in " + filePath);
        if (this._filePath != null)
            _logger.Log(LogType.Log, "Save Load Game Manager", this, "Save file NOT FOUND at: \""
                                                                 + this._filePath + "\".","",  "LoadDataGame");
        
        return null;
    }

    /// <summary>
    /// Moves .smile files lying directly in the persistent data root into Saves, and each file's
    /// same-named folder into Photos. On a move failure, it retries with "1" appended to the stem,
    /// for example "city.smile" to "city1.smile", and gives the photo folder the same suffix so
    /// file and folder stay paired.
    /// </summary>
    private void MoveOldSavesAndPhotosToNewFolder()
    {
        DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] fileInfo = info.GetFiles();
        if (!Directory.Exists(Application.persistentDataPath+"/Photos"))
        {
            _logger.Log(LogType.Log, "Save Load Game Manager", this, "Directory: \"" + Application.persistentDataPath+"/Photos" +"\" DOES NOT EXIST. Creating directory...","", "MoveOldSavesAndPhotosToNewFolder");
            Directory.CreateDirectory(Application.persistentDataPath+"/Photos");
        }

        foreach (var file in fileInfo)
        {
            // Only .smile files are migrated; everything else in the root stays in place.
            if (!Path.GetExtension(file.FullName).Equals(".smile"))
            {
                _logger.Log(LogType.Log, "Save Load Game Manager", this,
                 "File: \"" + file.FullName + "\" has the correct extension. Continue...","",
                   "MoveOldSavesAndPhotosToNewFolder");
                
                continue;
            }

            // Becomes true only when the fallback move succeeds; it picks the photo folder's
            // destination name below.
            bool wasTriedWithDiffrentName = false;
            try
            {
                File.Move(file.FullName, Path.Combine(_filePath, Path.GetFileName(file.FullName)));
            }
            catch (Exception e)
            {
                try
                {
                    File.Move(file.FullName, Path.Combine(_filePath, Path.GetFileNameWithoutExtension(file.FullName)+1+".smile"));
                    wasTriedWithDiffrentName = true;                    
                    _logger.Log(LogType.Log,"Save Load Game Manager", this, "File name changed.","","MoveOldSavesAndPhotosToNewFolder");
                }
                catch (Exception ex)
                {
                    Debug.LogWarning($"Duplicate moving error {ex}");
                    _logger.Log(LogType.Warning,"Save Load Game Manager", this,"Duplicate moving ERROR.",$"{ex}", "MoveOldSavesAndPhotosToNewFolder");
                }
                // The original error is logged even when the fallback name worked.
                Debug.LogWarning($"Moving error {e}");
                _logger.Log(LogType.Warning,"Save Load Game Manager", this, "Moving ERROR.",$"{e}", "MoveOldSavesAndPhotosToNewFolder");
            }
            // The photo folder is still processed when both file moves failed, and in that case it
            // moves under its original name.
            if (Directory.Exists(Application.persistentDataPath+ "/"+ Path.GetFileNameWithoutExtension(file.FullName)))
            {
                _logger.Log(LogType.Log, "Save Load Game Manager", this, 
                 "Directory: \"" + Application.persistentDataPath + "/" + Path.GetFileNameWithoutExtension(file.FullName) + "\" exists.","",
                  "MoveOldSavesAndPhotosToNewFolder");
                // A failed folder move, for example when the target already exists, is logged as a
                // warning and the loop continues.
                try
                {
                    if (!wasTriedWithDiffrentName)
                    {
                        Directory.Move(Application.persistentDataPath + "/" + Path.GetFileNameWithoutExtension(file.FullName), 
                            Application.persistentDataPath + "/Photos/" + Path.GetFileNameWithoutExtension(file.FullName));
                    }
                    else
                    {
                        Directory.Move(Application.persistentDataPath + "/" + Path.GetFileNameWithoutExtension(file.FullName), 
                            Application.persistentDataPath + "/Photos/" + Path.GetFileNameWithoutExtension(file.FullName)+"1");

                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Possibly photos have already been moved to new folder");
                    _logger.Log(LogType.Warning,"Save Load Game Manager", this,"Duplicate moving ERROR.",$"{e}", "MoveOldSavesAndPhotosToNewFolder");
                }
            }
        }
    }

    /// <summary>
    /// Creates Saves and SavesBackup if absent. Most public file operations call this first,
    /// because File.Copy and DirectoryInfo.GetFiles need those folders.
    /// </summary>
    private void CheckIfFolderExist()
    {
        if (!Directory.Exists(_filePath))
        {
            if (_filePath != null)
                _logger.Log(LogType.Log, "Save Load Game Manager", this, 
                 "Directory: \"" + _filePath + "\" DOES NOT EXIST. Creating directory...","",
                  "CheckIfFolderExist");
            Directory.CreateDirectory(_filePath);
        }
        
        if (!Directory.Exists(_savesCopyPath))
        {
            if (_savesCopyPath != null)
                _logger.Log(LogType.Log, "Save Load Game Manager", this, 
                 "Directory: \"" + _savesCopyPath + "\" DOES NOT EXIST. Creating directory...","",
                  "CheckIfFolderExist");
            Directory.CreateDirectory(_savesCopyPath);
        }
    }

    /// <summary>
    /// Runs the root-folder migration first, then builds a SaveFile for each .smile file in
    /// filePath by fully deserializing it, and returns them newest first by last write time. Files
    /// that cannot be opened or deserialized raise a SaveFileCorrupted notification and are
    /// skipped. Files that deserialize to something other than SaveData are skipped silently.
    /// </summary>
    public List<SaveFile> GetSaves(string filePath)//lista plików
    {
        
        CheckIfFolderExist();
        MoveOldSavesAndPhotosToNewFolder();
        List<SaveFile> saves = new List<SaveFile>();
        DirectoryInfo info = new DirectoryInfo(filePath);
        FileInfo[] fileInfo = info.GetFiles();
        foreach (var file in fileInfo)
        {
            if (!Path.GetExtension(file.FullName).Equals(".smile"))
            {
                continue;
            }
            FileStream fs;
            try
            {
                fs = new FileStream(Path.Combine(filePath, file.Name), FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e)
            {
                TranslationParameter t = new TranslationParameter(TranslationKeys.SaveFileNameKey, file.Name);
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.SaveFileCorrupted, t ));

                Debug.LogError("Couldn't load save file " + file.Name + ", error: "+e);
                continue;
            }
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
            SaveData saveData;
            try
            {
                saveData = formatter.Deserialize(fs) as SaveData;

            }
            catch (Exception e)
            {
                fs.Close();
                TranslationParameter t = new TranslationParameter(TranslationKeys.SaveFileNameKey, file.Name);
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.SaveFileCorrupted, t ));
                Debug.LogError("Couldn't load save file " + file.Name + ", error: "+e);
                continue;
            }
            fs.Close();
            if (saveData != null)
            {
                SaveFile saveFile = new SaveFile
                {
                    SceneName = (SceneName) saveData.CurrentScene,
                    FileName = Path.GetFileNameWithoutExtension(file.FullName),
                    SavePath = Path.Combine(filePath, file.Name),
                    Date = file.LastWriteTime
                };
                    saveFile.DLCs = saveData.Dlc;
                    // With the current version at 11, this reduces to Version < 7. A version 6
                    // file is flagged incompatible, while versions 7 through 10 pass. Flagged
                    // files are still added to the list.
                    if (saveData.Version != _actualVersion && saveData.Version < 7)//7 - horses
                    {
                        Debug.LogWarning(string.Format("Detected save file: {0} in version: {1}, current version: {2}. Skipping file.",
                            file.Name, saveData.Version, _actualVersion));
                        saveFile.notCompatible = true;
                    }

                    // Each recorded DLC that is not available flags the save as incompatible,
                    // unless that DLC allows loading without it. A null Dlc array skips the check.
                    if (saveData.Dlc != null)
                    {
                        for (int i = 0; i < saveData.Dlc.Length; i++)
                        {
                            if (!_dlcManager.IsDLCAvailable((DLCName) saveData.Dlc[i]))
                            {
                                if (!_dlcManager.GetDLC((DLCName) saveData.Dlc[i]).AllowToLoadWithoutThis)
                                {
                                    saveFile.notCompatible = true;
                                    Debug.LogWarning("Save file need more dlcs");
                                }
                            }
                        }
                    }

                    saves.Add(saveFile);
            }
        }

        // Sorts by the file's LastWriteTime, not by anything stored inside the save.
        saves = saves.OrderByDescending(s => s.Date).ToList();
        return saves;
    }

    /// <summary>
    /// True when a load was set up or when a session file path is still set.
    /// </summary>
    public bool IsGameSaved()
    {
        if (_gameLoaded)
        {
            return true;
        }
        return (!string.IsNullOrEmpty(FilePathToloadOnStart));
    }
    
    /// <summary>
    /// Copies three gameplay flags into SaveData.GamePlaySetting. It writes nothing when SaveData
    /// is null and only logs an error.
    /// </summary>
    private void SaveGameplaySetting()
    {
        if (SaveData == null)
        {
            _logger.Log(LogType.Error, "Save Load Game Manager", this, "COULD NOT save GameplaySettings - SaveData is NULL.","", "SaveGameplaySetting" );
            return;
        }
        
        SaveData.GamePlaySetting.LockedEnterBuildMode= _gameplaySettings.BlockedEnterBuildMode;
        SaveData.GamePlaySetting.BlockExpandTerrain = _gameplaySettings.BlockExpandTerrain;
        SaveData.GamePlaySetting.BlockAnimalDisease = _gameplaySettings.BlockAnimalDisease;
    }

    /// <summary>
    /// Used by LoadGameOnStart ahead of any file path.
    /// </summary>
    public void SetupSaveDataToLoad(SaveData saveData)
    {
        _saveDataToLoad = saveData;
        _gameLoaded = true;
    }
    
    /// <summary>
    /// SaveGame calls this too, so a newly named save becomes the file that
    /// SaveDataGameToLastLoaded later overwrites.
    /// </summary>
    public void SetupLoadFilePath(string path)
    {
        FilePathToloadOnStart = path;
        _gameLoaded = true;
    }

    /// <summary>
    /// Always clears the path. _gameLoaded is kept when gameIsLoaded is true, so IsGameSaved then
    /// depends on that flag alone.
    /// </summary>
    public void CleanSavePath(bool gameIsLoaded = false)
    {
        FilePathToloadOnStart = "";
        if (!gameIsLoaded)
        {
            _gameLoaded = false;
        }
    }

    public void SetLoadedFlag(bool enable)
    {
        _gameLoaded = enable;
    }

    /// <summary>
    /// Scans back to the last dot. "my.city.smile" gives "my.city", a name without a dot comes back
    /// unchanged, and ".smile" gives "".
    /// </summary>
    private string RemoveExtension(string fileName)
    {
        for (int i=fileName.Length-1;i>=0;--i)
        {
            if (fileName[i] == '.')
            {
                return fileName.Substring(0, i);
            }
        }

        return fileName;
    }

    /// <summary>
    /// Writes the post-load log entry, with the gameplay and difficulty report built by
    /// GetGameplaySettingsForLog as its detail text.
    /// </summary>
    private void LogGamemeplayAndDifficultySettingsAfterLoad()
    {
        _logger.Log(LogType.Log, "Save Load Game Manager", this, "Game loaded.", GetGameplaySettingsForLog(),
            "LogGamemeplayAndDifficultySettingsAfterLoad");
    }

    /// <summary>
    /// Builds a multi-line report. Each flag produces a line such as "[X] Infinite Money: Enabled",
    /// and each multiplier a line such as "Funds multiplier: [ 1.5 ]". It returns "Settings NULL"
    /// when either injected settings object is missing.
    /// </summary>
    private string GetGameplaySettingsForLog()
    {
        string GetGameplaySettingStateForLog(bool state)
        {
            if (!state)
            {
                return ("Disabled");
            }
        
            return "Enabled";
        }
        
        string  GetGameDifficultyStateForLog(float state)
        {
            return $"[ {state} ]";
        }
        
        string GetGameplaySettingStateIconForLog(bool state)
        {
            if (!state)
            {
                return ("[ ]");
            }
        
            return ("[X]");
        }

        if (_gameplaySettings == null || _gameDifficulty == null)
        {
            return "Settings NULL";
        }

        string returnString =
              "Gameplay Settings:" + "\n" +
              GetGameplaySettingStateIconForLog(_gameplaySettings.InfinityMoney) +" Infinite Money: " + GetGameplaySettingStateForLog(_gameplaySettings.InfinityMoney) + "\n" +
              GetGameplaySettingStateIconForLog(_gameplaySettings.MaxReputation) +" Max Reputation: " + GetGameplaySettingStateForLog(_gameplaySettings.MaxReputation) + "\n" +
              GetGameplaySettingStateIconForLog(_gameplaySettings.ShowIntroductionMissions)  +" Introduction Missions: " + GetGameplaySettingStateForLog(_gameplaySettings.ShowIntroductionMissions) + "\n" +
              GetGameplaySettingStateIconForLog(_gameplaySettings.ShowPopups) +" PopUps: " + GetGameplaySettingStateForLog(_gameplaySettings.ShowPopups) + "\n" +
              GetGameplaySettingStateIconForLog(_gameplaySettings.AchievementsAllowed) + " Achievements: " + GetGameplaySettingStateForLog(_gameplaySettings.AchievementsAllowed) + "\n" +
              "Speed of animal stats decay: " + GetGameDifficultyStateForLog(_gameDifficulty.NeedChangeMultiplier) + "\n" +
              "Funds multiplier: " + GetGameDifficultyStateForLog(_gameDifficulty.BaseGrantsMultiplier) + "\n" +
              "Donation multiplier: " + GetGameDifficultyStateForLog(_gameDifficulty.BonusGrantsMultiplier) + "\n" +
              "Multiplier of prices: " + GetGameDifficultyStateForLog(_gameDifficulty.PriceMultiplier);

        return returnString;
    }
}
