using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class PostProcessingController : MonoBehaviour
{
    [SerializeField] private List<Volume> _volumes;
    [SerializeField] private Volume _mainVolume;

    public Volume GetCurrentVolume()
    {
        // Highest priority wins here because the list is sorted descending and First is taken; falls
        // back to _mainVolume when none is active.
        var volumes = _volumes.Where(volume => volume.isActiveAndEnabled).OrderByDescending(volume => volume.priority).ToList();
        if (volumes.Count == 0) return _mainVolume;
        return volumes.First();
    }
}
