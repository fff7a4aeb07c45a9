/*
 * Fills a trait or status row with an icon, localized name and description terms built from a
 * shared prefix and the given name, and a background colour chosen by whether the entry is a
 * trait. SetHidden shows a question-mark sprite and placeholder terms instead.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TraitPanel : MonoBehaviour
{
    [SerializeField] private Sprite _questionmark;
    [SerializeField] private Image _icon;
    [SerializeField] private Image _iconBg;
    [SerializeField] private Color _traitColor;
    [SerializeField] private Color _statusColor;
    [SerializeField] private string _hiddenDesription = "? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ? ?" ;
    [SerializeField] private string _hiddenName = "? ? ?";
    [SerializeField] private Localize _nameLocalize;
    [SerializeField] private Localize _descriptionLocalize;

    void Start()
    {
        
    }

    public void Set(Sprite icon,  string name, bool isTrait = false)
    {
        _icon.sprite = icon;
        // The name and description keys differ only by DescriptionSuffix, so both must exist in
        // the localization source.
        _nameLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + name);
        _descriptionLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + name + TranslationKeys.DescriptionSuffix);
        _iconBg.color = isTrait ? _traitColor : _statusColor;
    }

    /// <summary>
    /// The background colour is left as last set, so a hidden row keeps its previous tint.
    /// </summary>
    public void SetHidden()
    {
        _icon.sprite = _questionmark;
        _nameLocalize.SetTerm(_hiddenName);
        _descriptionLocalize.SetTerm(_hiddenDesription);
    }
}
