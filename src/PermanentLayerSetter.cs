/*
 * Reassigns the object's layer every frame, undoing any layer change made elsewhere.
 */
using UnityEngine;

public class PermanentLayerSetter : MonoBehaviour
{
    [SerializeField] private int _layerNumber;

    private void Update()
    {
        gameObject.layer = _layerNumber; 
    }
}
