/*
 * Shows only the list object whose index equals the ID of a sibling chooser component, syncing
 * once on enable and again on each change the chooser raises.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(IIDChooser))]
public class ActivateOneByChosedID : MonoBehaviour 
{
    [SerializeField]
    private List<GameObject> _objects = new List<GameObject>();

    private IIDChooser iDChooser;

    private void Awake() 
    {
        iDChooser = GetComponent<IIDChooser>();
    }

    private void OnEnable() 
    {
        if (iDChooser == null)
             return;

        Refresh(iDChooser.ID);

        iDChooser.OnValueChanged += Refresh;
    }

    private void OnDisable() 
    {
        if (iDChooser == null)
             return;

        iDChooser.OnValueChanged -= Refresh;
    }

    /// <summary>
    /// Any ID outside the list range, such as -1, deactivates every object.
    /// </summary>
    public void Refresh(int ID)
    {
        for (int i = 0; i < _objects.Count; i++)
        {
            _objects[i].SetActive(i == ID);
        }
    }
}
