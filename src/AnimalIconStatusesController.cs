/*
 * Routes a timed positive or negative status display to the first icon in the list whose need type
 * matches; an unmatched type does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalIconStatusesController : MonoBehaviour
{
    [SerializeField] private List<AnimalStatusIcon> _statuses = new List<AnimalStatusIcon>();

    public void Show(float time, bool positive, AnimalNeedType type)
    {
        var found = _statuses.Find((AnimalStatusIcon statusIcon) => statusIcon.Compare(type));
        
        if( !found) return;
        
        found.Show(time,positive);
    }
}
