/*
 * Hides every window in the serialized app array by calling Hide on each one.
 */
using UnityEngine;

public class ComputerHideAllApps : MonoBehaviour
{
    [SerializeField] private AppWindow[] _apps;

    public void HideAllApps()
    {
        for (int i = 0; i < _apps.Length; i++)
        {
            _apps[i].Hide();
        }
    }
}
