/*
 * Replaces this object with a small or big trash prefab, tints the trash and plays its sound, then
 * destroys this object. Big trash is placed at height 0, while small trash keeps the object's
 * height. Instantiating through the DI container fills the new object's injections. If the prefab
 * or its Trash component is missing, it logs and returns without destroying this object.
 */
using UnityEngine;
using Zenject;

public class DestructibleItem : MonoBehaviour
{
    #region Injections

    [Inject] private ItemsFiles _items;
    [Inject] private DiContainer _container;

    #endregion

    [SerializeField] private Color _leadingColor = Color.gray;
    [SerializeField] private bool _debugDestroyInstant = false;
    [SerializeField] private bool _smallTrash = false;

    public void ChangeToTrash()
    {
        GameObject trashPrefab = _items.GetPrefab(_smallTrash ? ItemID.SmallTrash : ItemID.BigTrash);

        if (trashPrefab == null)
        {
            Debug.LogError("There is no " + _smallTrash + " prefab");
            return;
        }

        Vector3 pos = transform.position;
        pos.y = _smallTrash ? transform.position.y : 0;
        Trash trash = _container.InstantiatePrefab(trashPrefab, pos, new Quaternion(), null).GetComponent<Trash>();

        if (trash == null)
        {
            Debug.LogError("There is no Trash component in " + _smallTrash);
            return;
        }

        trash.ChangeColor(_leadingColor);
        trash.PlayTrashSound();
        trash.SmallTrash = _smallTrash;
        Destroy(gameObject);
    }
}
