/*
 * Lays out a grid of animal models in the editor, each labelled with the name of one animation
 * clip, driven by two inspector checkboxes handled in OnValidate. Ticking destroy removes every
 * child of _parent. Ticking refresh clears the children, then rebuilds one model per clip. The
 * rebuild runs only if the label prefab has a TextMeshProUGUI child.
 */
using TMPro;
using UnityEngine;

public class AnimationsShowcase : MonoBehaviour
{
    [SerializeField]
    private bool _refresh;
    
    [SerializeField]
    private bool _destroy;

    [SerializeField]
    private GameObject[] _showcaseAnimals;
    
    [SerializeField]
    private AnimationClip[] _animationClips;
    
    [Tooltip("Need TMPRO!!!!")]
    [SerializeField]
    private GameObject _animationName;

    [SerializeField]
    private Transform _parent;
    
    [SerializeField]
    private int _animalsInRow = 10;

    [SerializeField]
    private float _distanceX = 1;

    [SerializeField]
    private float _distanceZ = 2;
    
    [SerializeField]
    private float _Yroot = 180;

    private void OnValidate()
    {
        if (_destroy)
        {
            DestroyAll();
            _destroy = false;
        }
        if (_refresh)
        {
            DestroyAll();
            // On this failure _refresh stays ticked, so the next validation tries again.
            if (!_animationName  || !_animationName.GetComponentInChildren<TextMeshProUGUI>())
            {
                Debug.LogError("Animation Name object needs a TextMeshProUGUI in it's child component");
                return;
            }
            _refresh = false;
            CreateAnimals();
        }
    }

    private void CreateAnimals()
    {
        for (int i = 0; i < _animationClips.Length; i++)
        {
            // Clip i goes to column i % _animalsInRow and row i / _animalsInRow; with 10 per row,
            // clip 12 sits at (2 * _distanceX, 0, 1 * _distanceZ) from _parent.
            Vector3 pos = _parent.position + new Vector3(i % _animalsInRow * _distanceX, 0, i / _animalsInRow * _distanceZ);
                
            // Models cycle through _showcaseAnimals, so fewer models than clips are repeated.
            var animal = Instantiate(_showcaseAnimals[i%_showcaseAnimals.Length],pos,Quaternion.Euler(new Vector3(0, _Yroot, 0)),_parent);
            // The label is turned 180 degrees from the animal and parented to it.
            var animationText = Instantiate(_animationName, animal.transform.position, Quaternion.Euler(new Vector3(0,_Yroot-180,0)),animal.transform );
            // Only models with a legacy Animation component get the clip, but the label text is
            // set either way.
            var anim = animal.GetComponent<Animation>();
            if (anim)
            {
                anim.clip = _animationClips[i];
            }

            animationText.GetComponentInChildren<TextMeshProUGUI>().text = _animationClips[i].name;
        }
    }

    private void DestroyAll()
    {
        // Walks backwards because DestroyImmediate removes a child at once and shifts the later
        // indices.
        for (int i = _parent.transform.childCount-1; i>=0 ;i--)
        {
            DestroyImmediate(_parent.GetChild(i).gameObject);
        }
    }
}
