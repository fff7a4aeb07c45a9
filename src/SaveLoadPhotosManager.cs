/*
 * Writes photos as PNG files into a per-save folder under persistentDataPath and turns saved photo
 * records back into PhotoInfo objects. Saving recreates that folder, then encodes each photo's raw
 * pixel data on a worker thread and writes it under the photo's Key. Loading either encodes raw
 * data already in memory or searches persistentDataPath's subfolders for a folder named like the
 * save file and reads the file matching each key. LoadPhoto links a photo to its animal through
 * MyAnimalsDataBase when a key and database are given. Errors are logged, and during saving also
 * reported through the SignalBus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Manages saving and loading photo from and to user's device.
/// </summary>
public class SaveLoadPhotosManager
{
    [Inject] private readonly SignalBus _signalBus;
    
    private readonly string _photosPath = Application.persistentDataPath;

    public void SavePhotos(List<PhotoInfo> photos, string folderName)
    {
        SavePhotos(GetPhotoSaveDatas(photos), folderName);
    }

    public void SavePhotos(List<PhotoSaveData> photos, string folderName)
    {
        // Any existing folder of this name is deleted with its contents, so photos dropped since
        // the last save do not remain on disk.
        TryToCreateCatalogForPhotos(Path.Combine(_photosPath, folderName));
        SaveToFile(photos, folderName);
    }

    private void TryToCreateCatalogForPhotos(string path)
    {
        try
        {
            if(Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
        }
        catch (Exception e)
        {
            // A failure is logged and a save-error notice sent, but SavePhotos still goes on to
            // SaveToFile.
            Debug.LogError(string.Format("Couldn't save photos: {0}", e));
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ErrorDuringSaveGame));
        }
    }

    /// <summary>
    /// PNG encoding runs on a thread-pool task and the file is written after the await, so
    /// SaveToFile returns before the files exist on disk.
    /// </summary>
    private async void SavePhotoAsyncToFile(PhotoSaveData data, string fileName)
    {
        byte[] rawData = await System.Threading.Tasks.Task.Run(() => ImageConversion.EncodeArrayToPNG(data.RawData, (UnityEngine.Experimental.Rendering.GraphicsFormat)data.GraphicsFormat, (uint)data.Width, (uint)data.Height));
        // The file is named by the photo's Key inside the folder named by fileName.
        File.WriteAllBytes(Path.Combine(_photosPath, fileName, data.Key), rawData);
    }

    public void SaveToFile(List<PhotoSaveData> photos, string fileName)
    {
        try
        {
            foreach (var photo in photos)
            {
                if(!Directory.Exists(Path.Combine(_photosPath, fileName, photo.Key)))
                {
                    SavePhotoAsyncToFile(photo, fileName);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Couldn't create photos' file {0}",e));
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ErrorDuringSaveGame));
        }
    }

    /// <summary>
    /// Builds photos from in-memory raw data, pairing photos and photoInfos by index; photos past
    /// the end of photoInfos are dropped. Example: 3 photos with 2 infos give 2 results. Each
    /// photo's raw data is PNG-encoded and then decoded into a texture.
    /// </summary>
    public List<PhotoInfo> LoadPhotos(List<PhotoSaveData> photos, PhotoInfoSave[] photoInfos, MyAnimalsDataBase myAnimalsDataBase)
    {
        List<PhotoInfo> loadedData = new List<PhotoInfo>();
        if (photos == null)
        {
            return loadedData;
        }

        for (int i = 0; i < photos.Count; i++)
        {
            var photoSaveData = photos[i];
            if (photoInfos != null && i < photoInfos.Length)
            {
                PhotoInfoSave photoInfo = photoInfos[i];
                byte[] rawBytes = ImageConversion.EncodeArrayToPNG(photoSaveData.RawData, (UnityEngine.Experimental.Rendering.GraphicsFormat)photoSaveData.GraphicsFormat, (uint)photoSaveData.Width, (uint)photoSaveData.Height);
                Texture2D texture = ConvertBytesToTexture(rawBytes, photoInfo.width, photoInfo.hight, TextureFormat.ARGB32);
                loadedData.Add(LoadPhoto(photoInfo, texture, myAnimalsDataBase));
            }
        }

        return loadedData;
    }

    /// <summary>
    /// Builds photos from files on disk; a photo whose file cannot be found is logged and left out,
    /// so the result can be shorter than photos.
    /// </summary>
    public List<PhotoInfo> LoadPhotos(PhotoInfoSave[] photos, string photoFileName, MyAnimalsDataBase myAnimalsDataBase = null)
    {
        List<PhotoInfo> loadedData = new List<PhotoInfo>();
        if (photos == null)
        {
            return loadedData;
        }
        else
        {
            foreach (PhotoInfoSave photoInfo in photos)
            {
                Texture2D savedTexture = LoadTextureFile(photoInfo.Key, photoInfo.width, photoInfo.hight, photoFileName);

                if (savedTexture == null)
                {
                    Debug.LogError("File with photo key " + photoInfo.Key + " not found");
                    continue;
                }
                loadedData.Add(LoadPhoto(photoInfo, savedTexture, myAnimalsDataBase));
            }
        }

        return loadedData;
    }

    public PhotoInfo LoadPhoto(PhotoInfoSave photoSave, Texture2D accordingTexture, MyAnimalsDataBase myAnimalsDataBase)
    {
        // Name starts as the saved AnimalName and is replaced by the animal's current Name,
        // together with its Type, when the animal is found.
        PhotoInfo loadPhoto = new PhotoInfo()
        {
            Animal = null,
            ComputerVisible = photoSave.ComputerVisible,
            Key = photoSave.Key,
            Name = photoSave.AnimalName,
            TimeOfMaking = photoSave.Date,
            AnimalKey = photoSave.AnimalKey,
        };

        // An empty AnimalKey or a missing database leaves Animal null.
        if (photoSave.AnimalKey != "" && myAnimalsDataBase != null)
        {
            loadPhoto.Animal = myAnimalsDataBase.GetAnimalByKey(photoSave.AnimalKey);
        }

        if (loadPhoto.Animal)
        {
            loadPhoto.Name = loadPhoto.Animal.Name;
            loadPhoto.Type = loadPhoto.Animal.Type;
        }

        loadPhoto.photo = accordingTexture;
        return loadPhoto;
    }

    public List<PhotoInfoSave> GetPhotoSaveInfos(List<PhotoInfo> photos)
    {
        return photos.Select(photo =>
        {
            return new PhotoInfoSave(photo);
        }).ToList();
    }

    public List<PhotoSaveData> GetPhotoSaveDatas(List<PhotoInfo> photos)
    {
        return photos.Select(photo =>
        {
            return new PhotoSaveData(photo);
        }).ToList();
    }
    
    /// <summary>
    /// Finds the save's photo folder by name: the extension is stripped from fileName and every
    /// subdirectory of persistentDataPath, at any depth, is compared case-insensitively, first
    /// match wins. Inside it, the first file whose name without extension equals the key without
    /// extension is decoded. Example: fileName Farm1.sav and key p3.png match folder farm1 and file
    /// p3.jpg.
    /// </summary>
    private Texture2D LoadTextureFile(string key, int width, int height, string fileName)
    {
        try
        {
            fileName = RemoveExtension(fileName);
            List<string> strings = Directory.GetDirectories(_photosPath, "*.*", SearchOption.AllDirectories).ToList();
            string path = null;
            string fileNameLower = fileName.ToLower();
            foreach (string s in strings)
            {
                if (Path.GetFileName(s).ToLower().CompareTo(fileNameLower) == 0)
                {
                    path = s;
                    break;
                }
            }

            if (string.IsNullOrEmpty(path))
            {
                Debug.Log("photo folder path null");
                return null;
            }

            DirectoryInfo photoFolder = new DirectoryInfo(path);
            foreach (FileInfo file in photoFolder.GetFiles("*.*"))
            
            {
                if (Path.GetFileNameWithoutExtension(file.Name) == Path.GetFileNameWithoutExtension(key))
                {
                    byte[] rawBytes = File.ReadAllBytes(Path.Combine(file.DirectoryName, file.Name));
                    return ConvertBytesToTexture(rawBytes, width, height, TextureFormat.ARGB32);
                }
            }
        }
        catch (Exception e)
        {
            // Any IO error is logged and gives null, which LoadPhotos treats as a missing file.
            Debug.Log(e);
            return null;
        }

        Debug.LogError("Couldn't load texture file " + key);
        return null;
    }

    private Texture2D ConvertBytesToTexture(byte[] bytes, int width, int height, TextureFormat format)
    {
        // LoadImage resizes the texture to the decoded image, so width and height only set the
        // starting size.
        Texture2D photo = new Texture2D(width, height, format, false);
        photo.LoadImage(bytes);
        return photo;
    }

    /// <summary>
    /// Cuts at the last dot only: a.b.sav becomes a.b, and a name without a dot is returned
    /// unchanged.
    /// </summary>
    private string RemoveExtension(string fileName)
    {
        for (int i = fileName.Length - 1; i >= 0; i--)
        {
            if (fileName[i] == '.')
            {
                return fileName.Substring(0, i);
            }
        }

        return fileName;
    }
}
