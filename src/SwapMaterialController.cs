/*
 * Cycles a set of renderers through a list of materials, playing a sound on each change if one is
 * set up. For background and table types the list comes from the decoration database. Otherwise
 * the list set in the inspector is used. The current index is kept between calls and wraps at both
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;

public class SwapMaterialController : MonoBehaviour
{
    [SerializeField] private bool _hasAudioSrc;
    [SerializeField] private AudioSource _audioSrc;
    [SerializeField] private SoundID _soundID;
    [SerializeField] private DecorationMaterialType _materialType;
    [SerializeField] private List<Material> _material;
    [SerializeField] private List<MeshRenderer> _meshRenderers;


    [Inject]
    private readonly AudioClipDataBase _audioDatabase;
    [Inject]
    private readonly DecorationDatabase _decoration;


    private int _currMatID;

    // Start is called before the first frame update
    void Start()
    {
        // These assignments replace the inspector list, so the database decides the choices for
        // these two types.
        if(_materialType == DecorationMaterialType.Background)
        {
            _material = _decoration.Background;
        }
        if(_materialType == DecorationMaterialType.Table)
        {
            _material = _decoration.Table;
        }

        if (_hasAudioSrc)
        {
            _audioSrc.clip = _audioDatabase.GetClip(_soundID);
        }

        // Applies the material at the stored index, which is 0 on start.
        RefreshMaterial();
    }
    public void GetNextMat()
    {
        _currMatID++;
        // Wraps forward. With 3 materials, index 2 becomes 3 and then 0.
        _currMatID %= _material.Count;
        RefreshMaterial(_currMatID);
        if (_hasAudioSrc)
        {
            _audioSrc.Play();
        }
    }

    public void GetPreviousMat()
    {
        _currMatID--;
        // Wraps backward. Index 0 becomes -1 and is set to Count - 1, the last material.
        if (_currMatID < 0)
        {
            _currMatID = _material.Count - 1;
        }
        RefreshMaterial(_currMatID);
        if (_hasAudioSrc)
        {
            _audioSrc.Play();
        }
    }

    /// <summary>
    /// Every renderer gets the material at _currMatID. Because sharedMaterial is assigned, no
    /// per-renderer material copy is made.
    /// </summary>
    public void RefreshMaterial(int id = 0)
    {
        foreach (MeshRenderer item in _meshRenderers)
        {
            item.sharedMaterial = _material[_currMatID];
        }
    }
}
