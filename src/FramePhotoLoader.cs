/*
 * On Start, gives a framed photo its image key by looking up the item's ID in the injected picture
 * order holder. It does this only when the object has both Photo and ItemInfo and the photo has no
 * key yet, so an existing key is kept.
 */
using UnityEngine;
using Zenject;

public class FramePhotoLoader : MonoBehaviour
{
    [Inject]
    private PictureFrameOrderHolder _pictureOrderHolder;

    private Photo _photo;
    private ItemInfo _item;
    
    private void Start()
    {
        _photo = GetComponent<Photo>();
        _item = GetComponent<ItemInfo>();
        
        if (_photo == null || _item == null)
            return;
        
        if(!string.IsNullOrEmpty(_photo.GetPhotoKey())) return;

        var photoInfo = _pictureOrderHolder.GetPhoto(_item.ID);

        if (photoInfo == null) return;
        
        _photo.SetPhotoKey(photoInfo.Key);
    }
}
