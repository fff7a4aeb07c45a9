/*
 * A summary row for a trait or human condition that sets a localized name, description and sprite,
 * then, if the row is active, pops the image in and tints the background by match state. The state
 * is held in _state: overloads that take a match flag, or that mark a trait as not mentioned, set
 * it before delegating to Initialize(AnimalPerk), which starts the coroutine with the current
 * state. PlaySound picks a good or bad clip from the same state. The tweens run independently of
 * time scale, and they are killed on destroy.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TraitSummaryPanel : MonoBehaviour
{
    [Inject] private readonly AnimalPerksDataBase _perks;
    [Inject] private readonly HumanConditionManager _conditions;
    [Inject] private readonly AudioClipDataBase _audioBase;

    [SerializeField] private AudioSource _audioSource;
    
    [SerializeField] private Image _bg;
    [SerializeField] private Image _image;
    [SerializeField] private Localize _name;
    [SerializeField] private Localize _descprition;
    [SerializeField] private TextMeshProUGUI _pointsTxt;

    [SerializeField] private Color _neutralColor;
    [SerializeField] private Color _notMatched;
    [SerializeField] private Color _matchedPositiveCorrectColor;
    [SerializeField] private Color _matchedNegativeCorrectColor;
    [SerializeField] private Color _matchedNonCorrectPositiveColor;
    [SerializeField] private Color _matchedNonCorrectNegativeColor;

    /// <summary>
    /// Kept between calls, so an Initialize overload that takes no state reuses whatever was set
    /// last.
    /// </summary>
    private TraitMatchState _state = TraitMatchState.Neutral;
    
    /// <summary>
    /// This overload hides the description and leaves _state unchanged.
    /// </summary>
    public void InitializeCondition(string nameKey, Sprite sprite)
    {
        _name.SetTerm(nameKey);
        _descprition.gameObject.SetActive(false);
        _image.sprite = sprite;
        
        // The coroutine only starts on an active, enabled object; otherwise there is no pop or
        // tint, and the background keeps its colour.
        if(isActiveAndEnabled)
        {
            StartCoroutine(MarkAsMatched(_state));
        }
    }
    
    public void InitializeCondition(HumanCondition condition, TraitMatchState matchState = TraitMatchState.Neutral)
    {
        _state = matchState;
        _descprition.SetTerm(TranslationKeys.PeoplePrefix + condition.ToString() + TranslationKeys.DescriptionSuffix);
        _name.SetTerm(TranslationKeys.PeoplePrefix + condition.ToString());
        
        // The sprite is only replaced when the manager returns one; otherwise the previous sprite
        // stays.
        if (_conditions.GetSprite(condition))
        {
            _image.sprite = _conditions.GetSprite(condition);
        }

        if(isActiveAndEnabled)
        {
            StartCoroutine(MarkAsMatched(matchState));
        }
    }

    public void Initialize(AnimalPerk perk)
    {
        _image.sprite = perk.Icon;
        _name.SetTerm(TranslationKeys.GetAnimalStatusKey(perk.Name));
        _descprition.gameObject.SetActive(true);
        
        _descprition.SetTerm(TranslationKeys.GetAnimalStatusKey(perk.Name) + TranslationKeys.DescriptionSuffix);
        
        if(isActiveAndEnabled)
        {
            StartCoroutine(MarkAsMatched(_state));
        }
    }

    public void Initialize(string traitName)
    {
        var perk = _perks.GetPerkByName(traitName);
        
        Initialize(perk);
    }

    public void InitializeNotMentioned(string traitName)
    {
        // Set before delegating, so the coroutine started in Initialize(AnimalPerk) receives
        // NotMentioned.
        _state = TraitMatchState.NotMentioned;
        
        Initialize(traitName);
    }
    
    public void Initialize(string traitName, bool matched, bool positiveTrait)
    {
        // Passes mentioned as true, so this path never yields NotMentioned.
        _state = RecogniseState(matched, positiveTrait, true);
        
        Initialize(traitName);
    }

    public void ShowPoints(int points)
    {
        _pointsTxt.gameObject.SetActive(true);
        _pointsTxt.text = points.ToString();
    }

    /// <summary>
    /// Traced cases: matched positive gives VeryCorrect, unmatched positive gives Neutral, matched
    /// negative gives VeryIncorrect, and unmatched negative gives VeryCorrect.
    /// </summary>
    private TraitMatchState RecogniseState(bool matched, bool positive, bool mentioned)
    {
        if (mentioned == false)
        {
            return TraitMatchState.NotMentioned;
        }
        
        if (positive)
        {
            if (matched)
            {
                return TraitMatchState.VeryCorrect;
            }

            return TraitMatchState.Neutral;
        }

        if (matched)
        {
            return TraitMatchState.VeryIncorrect;
        }

        return TraitMatchState.VeryCorrect;
    }

    public void PlaySound()
    {
        // The good clip plays for Correct, VeryCorrect, Neutral or the enum's default value; every
        // other state gets the bad clip.
        if (_state == TraitMatchState.Correct || _state == TraitMatchState.VeryCorrect || _state == TraitMatchState.Neutral || _state == default(TraitMatchState))
        {
            _audioSource.clip = _audioBase.GetClip(SoundID.AdoptionSummary_GoodMatch);
            _audioSource.Play();
        }

        else
        {
            _audioSource.clip = _audioBase.GetClip(SoundID.AdoptionSummary_BadMatch);
            _audioSource.Play();
        }
    }

    IEnumerator MarkAsMatched(TraitMatchState state)
    {
        _image.transform.localScale = Vector3.zero;
        // Scales from zero to one over 0.5 s of real time with an overshoot of 2.
        _image.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).easeOvershootOrAmplitude = 2;
        
        // The tint starts 0.2 s of real time into the pop, while the scale tween is still running.
        yield return new WaitForSecondsRealtime(0.2f);

        // Stays white for any state the switch does not list.
        Color color = Color.white;

        switch (state)
        {
            case TraitMatchState.NotMentioned:
                color = _notMatched;
                break;
            
            case TraitMatchState.Neutral:
                color = _neutralColor;
                break;
            
            case TraitMatchState.VeryCorrect:
                color = _matchedPositiveCorrectColor;
                break;
            
            case TraitMatchState.Correct:
                color = _matchedNegativeCorrectColor;
                break;
            
            case TraitMatchState.Incorrect:
                color = _matchedNonCorrectPositiveColor;
                break;
            
            case TraitMatchState.VeryIncorrect:
                color = _matchedNonCorrectNegativeColor;
                break;
        }
        
        _bg.DOColor(color, 0.2f).SetUpdate(true);
    }

    private void OnDestroy()
    {
        // Kills the tweens on the image transform and background so none of them touch this row
        // after it is destroyed.
        DOTween.Kill(_image.transform);
        DOTween.Kill(_bg);
    }
}
