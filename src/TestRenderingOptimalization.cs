/*
 * Adds debug buttons that switch rendering load on and off at runtime. At Start each toggle is
 * registered with the remote function operator under an "Optimalization/" path. The toggles cover
 * the two post-processing volumes, each listed object and every Placeable building. Building
 * activity and building renderers are tracked by separate flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using VisualDebug;

public class TestRenderingOptimalization : MonoBehaviour
{
    [SerializeField] private List<GameObject> _objects = new List<GameObject>();
    [SerializeField] private Volume _fullPostProcess;
    [SerializeField] private Volume _disabledPostProcess;
    

    private bool _buildingsToggled = true;
    private bool _buildingsRendersToggled = true;

    private void Start()
    {
        RemoteFunctionOperator.Instance.RegisterRemoteFunction(this, (Button b) => TogglePostProcess(), "Optimalization/Toggle post processing");

        foreach(var obj in _objects)
        {
            // Each loop pass captures its own obj, so every button toggles only the object it is
            // named after.
            RemoteFunctionOperator.Instance.RegisterRemoteFunction(this, (Button b) => ToggleGameObject(obj), $"Optimalization/Toggle {obj.name}");
        }
        RemoteFunctionOperator.Instance.RegisterRemoteFunction(this, (Button b) => ToggleBuildings(), $"Optimalization/Toggle buildings");
        RemoteFunctionOperator.Instance.RegisterRemoteFunction(this, (Button b) => ToggleRendersOfBuildings(), $"Optimalization/Toggle building renderers");
    }

    private void TogglePostProcess()
    {
        // Both volumes are flipped together, so if one starts enabled and the other disabled they
        // swap on each press. If both start in the same state, they stay matched.
        _fullPostProcess.enabled = !_fullPostProcess.enabled;
        _disabledPostProcess.enabled = !_disabledPostProcess.enabled;
    }

    private void ToggleGameObject(GameObject obj)
    {
        obj.SetActive(!obj.activeInHierarchy);
    }

    private void ToggleBuildings()
    {
        _buildingsToggled = !_buildingsToggled;
        // Passing true also finds inactive Placeables, so buildings hidden by an earlier press can
        // be switched back on.
        var placeables = GameObject.FindObjectsOfType<Placeable>(true);
        foreach (var p in placeables)
        {
            p.gameObject.SetActive(_buildingsToggled);
        }
    }

    private void ToggleRendersOfBuildings()
    {
        // While buildings are deactivated, the press is ignored and the renderer flag is left
        // unchanged.
        if (!_buildingsToggled)
        {
            return;
        }

        _buildingsRendersToggled = !_buildingsRendersToggled;
        var placeables = GameObject.FindObjectsOfType<Placeable>(true);
        foreach (var p in placeables)
        {
            // Including inactive children makes disabled parts follow the same flag once they are
            // shown again.
            var renders = p.GetComponentsInChildren<Renderer>(true);
            foreach (var r in renders)
            {
                r.enabled = _buildingsRendersToggled;
            }
        }
    }
}
