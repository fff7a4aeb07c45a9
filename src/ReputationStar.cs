/*
 * Switches a star icon between empty and filled child objects and can show a not-available marker.
 * Fill and lose do nothing unless both star objects are assigned, and NotAvailable empties the
 * star before showing the marker, if one is set.
 */
using UnityEngine;

public class ReputationStar : MonoBehaviour
{
    [SerializeField] private GameObject _emptyStar;
    [SerializeField] private GameObject _filledStar;
    [SerializeField] private GameObject _notAvaialable;
    public void FillStar()
    {
        if (_emptyStar == null) return;
        if (_filledStar == null) return;
        _emptyStar.SetActive(false);
        _filledStar.SetActive(true);
    }

    public void LoseStar()
    {
        if (_emptyStar == null) return;
        if (_filledStar == null) return;
        _emptyStar.SetActive(true);
        _filledStar.SetActive(false);
    }
    
    public void NotAvailable()
    {
        LoseStar();
        if (_notAvaialable == null) return;
        _notAvaialable.SetActive(true);
    }
}
