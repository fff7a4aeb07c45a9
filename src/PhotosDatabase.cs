/*
 * Keeps the session's photos as PhotoInfo objects and moves them through save and load. Loading
 * starts on AnimalsDatabaseLoaded, so animals already exist when photos are linked through
 * MyAnimalsDataBase. Photos come from the horse-riding or park manager's in-memory data if either
 * has any, otherwise from the save file named in the event. Saving writes photo metadata into the
 * save data. The image data goes to a file named after the save, or to the horse-riding manager
 * when there is no file name.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Zenject;

public class PhotoInfo
{
    public string Key = "";
    public Texture2D photo;
    public string AnimalKey = "";
    public AnimalInfo Animal;
    public AnimalType Type;
    public string Name;
    public DateTime TimeOfMaking;
    public bool ComputerVisible = true;
}

/// <summary>
/// Enough to rebuild a texture: raw bytes plus the format, stored as int, and the size.
/// </summary>
[Serializable]
public class PhotoSaveData
{
    public string Key = "";
    public byte[] RawData;
    public int GraphicsFormat;
    public int Width;
    public int Height;

    public PhotoSaveData(PhotoInfo photo)
    {
        Key = photo.Key;
        RawData = photo.photo.GetRawTextureData();
        GraphicsFormat = (int)photo.photo.graphicsFormat;
        Width = photo.photo.width;
        Height = photo.photo.height;
    }
}

public class PhotosDatabase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly SaveLoadPhotosManager _saveLoadPhotosManager;
    [Inject] private readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] private readonly HorseRidingSceneManager _horseRidingSceneManager;
    [Inject] private readonly ParkManager _parkSceneManager;
    private string _filesPath;
    private List<PhotoInfo> _photos = new List<PhotoInfo>();

    private void OnEnable()
    {
        // The directory is created if it does not exist.
        _filesPath = Application.persistentDataPath;
        _signalBus.Subscribe<AnimalsDatabaseLoaded>(LoadGame);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);

        if (!Directory.Exists(_filesPath))
            Directory.CreateDirectory(_filesPath);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalsDatabaseLoaded>(LoadGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }

    private void LoadGame(AnimalsDatabaseLoaded obj)
    {
        StartCoroutine(Load(obj.FileName));
    }

    private IEnumerator Load(string fileName)
    {
        _photos.Clear();
        // The horse-riding manager's data wins over the park manager's, and the save file is the
        // fallback.
        if (_horseRidingSceneManager.PhotoSaveDatas != null)
        {
            _photos = _saveLoadPhotosManager.LoadPhotos(_horseRidingSceneManager.PhotoSaveDatas,
                _saveLoadManager.SaveData.PhotoInfoSave, _myAnimalsDataBase);
        
        }
        else if (_parkSceneManager.PhotoSaveDatas != null)
        {
            _photos = _saveLoadPhotosManager.LoadPhotos(_parkSceneManager.PhotoSaveDatas,
                _saveLoadManager.SaveData.PhotoInfoSave, _myAnimalsDataBase);
        
        }
        else
        {
            _photos = _saveLoadPhotosManager.LoadPhotos(_saveLoadManager.SaveData.PhotoInfoSave, fileName, _myAnimalsDataBase);
        }
        // Cleared after any load, so held photo data is used at most once.
        _horseRidingSceneManager.ClearPhotos();
        yield return new WaitForEndOfFrame();
        _signalBus.Fire<UpdateListOfPhotosEvent>();
    }
    
    /// <summary>
    /// Photos are skipped when the event sets IgnorePhotos. The file name is the load path without
    /// folder or extension, so "save.dat" becomes "save".
    /// </summary>
    private void SaveGame(SaveGameEvent myEvent)
    {
        if (myEvent.IgnorePhotos)
            return;
        string fileName = Path.GetFileName(_saveLoadManager.FilePathToloadOnStart);
        fileName = RemoveExtension(fileName);
        // Hidden photos no longer on the scene are pruned before the metadata is written.
        RemoveDuplicates();
        _saveLoadManager.SaveData.PhotoInfoSave = _saveLoadPhotosManager.GetPhotoSaveInfos(_photos).ToArray();
        _horseRidingSceneManager.ClearPhotos();
        // With no file name, the image data stays in the horse-riding manager instead of a file.
        if (string.IsNullOrEmpty(fileName))
        {
            _horseRidingSceneManager.SetPhotoDatas(_saveLoadPhotosManager.GetPhotoSaveDatas(_photos));
            return;
        }
        _saveLoadPhotosManager.SavePhotos(_photos, fileName);
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited items. Visible photos are always kept.
    /// A hidden photo survives only if a listener calls InvokeIfYes while Fire runs.
    /// </summary>
    private void RemoveDuplicates()
    {
        for (int i = _photos.Count - 1; i >= 0; i--)
        {
            if (_photos[i].ComputerVisible == false)
            {
                var photoExistOnScene = false;
                
                _signalBus.Fire(new AskIfPhotoExistOnSceneEvent()
                {
                    PhotoKey = _photos[i].Key,
                    InvokeIfYes = 
                        () =>
                    {
                        photoExistOnScene = true;
                    }
                });
                if (photoExistOnScene == false)
                    _photos.RemoveAt(i);
            }
        }
    }

    public void AddPhoto(PhotoInfo photo)
    {
        _photos.Add(photo);
        // An empty key gets a new GUID after the photo is added to the list.
        if (photo.Key == "")
        {
            photo.Key = Guid.NewGuid().ToString();
        }

        // Hidden photos fire no update event.
        if (photo.ComputerVisible == false)
            return;
        _signalBus.Fire<UpdateListOfPhotosEvent>();
    }

    /// <summary>
    /// Fires the update event only when the photo was actually removed.
    /// </summary>
    public void RemovePhoto(PhotoInfo photo)
    {
        if (_photos.Contains(photo) == false)
            return;
        _photos.Remove(photo);
        _signalBus.Fire<UpdateListOfPhotosEvent>();
    }

    public List<PhotoInfo> GetPhotos()
    {
        return _photos;
    }

    public PhotoInfo GetPhotoByKey(string key)
    {
        if(_photos.Count == 0)
            return null;
        for (int i = 0; i < _photos.Count; i++)
        {
            if (_photos[i].Key == key)
                return _photos[i];
        }

        return null;
    }

    /// <summary>
    /// Sets the flag on every photo with the key. Whenever the list is non-empty, the update event
    /// fires even if no key matched.
    /// </summary>
    public void SetVisibleInComputerByKey(string key, bool visible = true)
    {
        if(_photos.Count == 0)
            return;
        for (int i = 0; i < _photos.Count; i++)
        {
            if (_photos[i].Key == key)
                _photos[i].ComputerVisible = visible;
        }
        _signalBus.Fire<UpdateListOfPhotosEvent>();
    }

    /// <summary>
    /// Cuts at the last dot: "a.b.c" gives "a.b", and a name without a dot is returned unchanged.
    /// </summary>
    private string RemoveExtension(string fileName)
    {
        for (int i = fileName.Length - 1; i >= 0; i--)
        {
            if (fileName[i] == '.')
                return fileName.Substring(0, i);
        }

        return fileName;
    }
}
