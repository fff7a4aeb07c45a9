/*
 * Keeps, per frame item ID, a first-in-first-out queue of photos waiting to be put into a frame.
 * Photos arrive by signal or from the save, GetPhoto hands them out oldest first, and other
 * objects can ask by signal whether a photo key is queued here. Save flattens the queues into
 * frame-ID and photo-key pairs, and Load, on the second load signal, rebuilds them through the
 * photo database.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class PictureFrameOrderHolder : MonoBehaviour
{
    [Inject] private SignalBus _signalBus = null;
    [Inject] private SaveLoadGameManager _saveLoadGameManager = null;
    [Inject] private PhotosDatabase _photos = null;

    /// <summary>
    /// GetPhoto removes a key once its list empties; for example, adding p1 then p2 for one frame
    /// makes GetPhoto return p1, then p2, then null.
    /// </summary>
    private Dictionary<ItemID, List<PhotoInfo>> _photosToSetToFrame = new Dictionary<ItemID, List<PhotoInfo>>();
    
    private void OnEnable()
    {
        _signalBus.Subscribe<AddPhotoToFrameOrderHolderEvent>(AddPhoto);
        _signalBus.Subscribe<AskIfPhotoExistOnSceneEvent>(CheckIfPhotoIsMine);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<AddPhotoToFrameOrderHolderEvent>(AddPhoto);
        _signalBus.Unsubscribe<AskIfPhotoExistOnSceneEvent>(CheckIfPhotoIsMine);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
    }

    private void Save()
    {
        List<FrameOrderSave.FrameOrderSaveInfo> frameOrderSaveInfo = new List<FrameOrderSave.FrameOrderSaveInfo>();
        // Dictionary order is not fixed, but each frame's photos are written in queue order, so
        // the order within a frame survives a save.
        foreach (var key in _photosToSetToFrame.Keys)
        {
            if (_photosToSetToFrame[key].Count != 0)
            {
                foreach (var photo in _photosToSetToFrame[key])
                {
                    FrameOrderSave.FrameOrderSaveInfo saveInfo = new FrameOrderSave.FrameOrderSaveInfo()
                    {
                        FrameID = (int)key,
                        PhotoKey = photo.Key
                    };
                    
                    frameOrderSaveInfo.Add(saveInfo);
                }
            }
        }
                
        if (_saveLoadGameManager.SaveData.FrameOrderSave == null)
        {
            _saveLoadGameManager.SaveData.FrameOrderSave = new FrameOrderSave();
        }

        // An empty holder saves a null list rather than an empty array, and Load treats both the
        // same.
        if (frameOrderSaveInfo.Count == 0)
        {
            _saveLoadGameManager.SaveData.FrameOrderSave.FrameOrderList = null;
            return;
        }
        
        _saveLoadGameManager.SaveData.FrameOrderSave.FrameOrderList = frameOrderSaveInfo.ToArray();
    }

    private void Load()
    {
        if (_saveLoadGameManager.SaveData.FrameOrderSave == null || _saveLoadGameManager.SaveData.FrameOrderSave.FrameOrderList == null || _saveLoadGameManager.SaveData.FrameOrderSave.FrameOrderList.Length == 0)
        {
            return;
        }
        
        // Loaded photos are appended to whatever is already queued, and a key the database cannot
        // resolve gives a null photo, which AddPhoto logs and skips.
        foreach (var info in _saveLoadGameManager.SaveData.FrameOrderSave.FrameOrderList)
        {
            AddPhoto((ItemID)info.FrameID, _photos.GetPhotoByKey(info.PhotoKey));
        }
    }

    private void CheckIfPhotoIsMine(AskIfPhotoExistOnSceneEvent myEvent)
    {
        if( _photosToSetToFrame.Count == 0)
        {
            return;
        }
        
        foreach (var key in _photosToSetToFrame.Keys)
        {
            if (_photosToSetToFrame[key].Count != 0)
            {
                for (int i = 0; i < _photosToSetToFrame[key].Count; i++)
                {
                    if (_photosToSetToFrame[key][i].Key == myEvent.PhotoKey)
                    {
                        // The callback runs at most once, on the first match, even if the key is
                        // queued under several frames.
                        myEvent.InvokeIfYes.Invoke();
                        return;
                    }
                }
            }
        }
    }

    private void AddPhoto(AddPhotoToFrameOrderHolderEvent myEvent)
    {
        AddPhoto(myEvent.FrameID, myEvent.Photo);
    }

    private void AddPhoto(ItemID frameID, PhotoInfo photo)
    {
        if (photo == null)
        {
            Debug.LogError("Photo is null");
            return;
        }
        
        // Duplicates are kept, so the same photo can be queued twice for one frame.
        if (_photosToSetToFrame.ContainsKey(frameID))
        {
            _photosToSetToFrame[frameID].Add(photo);
            return;
        }
        
        _photosToSetToFrame.Add(frameID, new List<PhotoInfo>());
        _photosToSetToFrame[frameID].Add(photo);
    }

    public PhotoInfo GetPhoto(ItemID frameID)
    {
        if (_photosToSetToFrame.ContainsKey(frameID))
        {
            if (_photosToSetToFrame[frameID].Count == 0)
            {
                _photosToSetToFrame.Remove(frameID);
                return null;
            }
            
            PhotoInfo photoInfo = _photosToSetToFrame[frameID][0];
            _photosToSetToFrame[frameID].RemoveAt(0);
            if (_photosToSetToFrame[frameID].Count == 0)
            {
                _photosToSetToFrame.Remove(frameID);
            }
            
            return photoInfo;
        }

        return null;
    }
}
