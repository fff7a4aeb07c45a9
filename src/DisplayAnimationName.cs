/*
 * Writes the name of an Animation's default clip into a text label, using a parent Animation and a
 * text component on this object when the fields are unset.
 */
using UnityEngine;
using TMPro;

public class DisplayAnimationName : MonoBehaviour
{
    [SerializeField] private Animation _animation;
    [SerializeField] private TMP_Text _label;
    
    private void Start()
    {
        if (_animation == null)
        {
            _animation = GetComponentInParent<Animation>();
        }

        if (_label == null)
        {
            _label = GetComponent<TMP_Text>();
        }

        // With no default clip, the label keeps its authored text.
        if (_animation.clip == null)
        {
            return;
        }
        
        _label.text = _animation.clip.name;
    }
}
