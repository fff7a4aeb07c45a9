/*
 * Trash lying in the world. Picking it up spawns the small or big trash prefab at the same pose
 * through the DI container, forces that object into the player's hands, and destroys this one, so
 * AbleToPickup always reports false.
 */
using UnityEngine;
using Zenject;

public class Trash : Interactable
{
    [HideInInspector] public bool SmallTrash = false;
    
    [Inject] private DiContainer _container;
    [Inject] private ItemsFiles _items;
    [Inject] private AudioClipDataBase _clips;
    
    [SerializeField] private Renderer _renderer;
    
    public override bool AbleToPickup()
    {
        // Instantiating through the DiContainer gives the new object its injected fields.
        var tmp = _container.InstantiatePrefab(_items.GetPrefab(SmallTrash ? ItemID.SmallTrash : ItemID.BigTrash), transform.position, transform.rotation, null).GetComponent<Interactable>();
        _signalBus.Fire(new ForceToPickUpObjectEvent {Object = tmp, Smooth = true});
        Destroy(gameObject);
        return false;
    }

    public void PlayTrashSound()
    {
        AudioSource src = GetComponent<AudioSource>();
        // The sound plays only when an AudioSource sits on this same GameObject.
        if(src == null)
            return;
        
        src.PlayOneShot(_clips.GetClip(SoundID.Default_Break));
    }

    public void ChangeColor(Color color)
    {
        if(_renderer == null)
            return;

        // Renderer.material gives this renderer its own material instance, so only this object
        // changes colour.
        _renderer.material.color = color;
    }
}
