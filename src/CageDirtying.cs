/*
 * Once a second, checks whether the object is in a cat or dog cage and, if so, registers its dirt
 * with that cage's CageDirtiness. Leaving the cage or being disabled removes the dirt again. A
 * non-null cageDirtiness marks a live registration, so each stay adds the dirt once and removes it
 * once.
 */
using UnityEngine;

public class CageDirtying : MonoBehaviour
{
    [SerializeField] private LocationChecker _locationChecker;

    [SerializeField] private float _strength = 0.5f;
    [SerializeField] private float _dirtPoint = 10;

    private CageDirtiness cageDirtiness;

    [field: SerializeField] public bool IsAnExcrement { get; private set; }

    void Start()
    {
        // Overwrites any serialized reference with the child lookup.
        _locationChecker = GetComponentInChildren<LocationChecker>();
    }

    private void OnEnable()
    {
        InvokeRepeating(nameof(CheckForCage),1,1);
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(CheckForCage));

        if(cageDirtiness == null)
            return;

        cageDirtiness.RemoveDirty(_strength, _dirtPoint, this);
        cageDirtiness = null;
    }

    private void CheckForCage()
    {
        if(_locationChecker == null)
        {
            Debug.LogError("Missing location checker", this);
            return;
        }

        if(_locationChecker.CurrentLocation != LocationType.CatCage && _locationChecker.CurrentLocation != LocationType.DogCage)
        {
            if(cageDirtiness == null)
                return;

            cageDirtiness.RemoveDirty(_strength, _dirtPoint, this);
            cageDirtiness = null;
            return;
        }

        // Already registered, so the dirt is not added again on each tick.
        if(cageDirtiness != null)
            return;

        var locationCheckerObject = _locationChecker.ObjectOfLocation;
        // Without children there is no CageDirtiness to find; the check is retried on the next
        // tick.
        if(locationCheckerObject.transform.childCount <= 0)
            return;

        cageDirtiness = locationCheckerObject.GetComponentInChildren<CageDirtiness>();

        if(cageDirtiness == null)
            return;

        cageDirtiness.AddDirty(_strength, _dirtPoint, this);
    }
}
