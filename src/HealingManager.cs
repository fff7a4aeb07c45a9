/*
 * Drives a separate temporary camera and an area decal. SwitchToTempCamera and SwitchToMainCamera
 * toggle the camera object and fire a BlockPlayerEvent on the SignalBus, blocking when switching
 * to it and unblocking when switching back. SetDefaultPosRot can aim the camera at a target.
 * Separately, every LateUpdate keeps the decal on the transform last given to
 * SetFollowPointForArea, and hides the decal while that point is null.
 */
using UnityEngine;
using Zenject;

public class HealingManager : MonoBehaviour
{
    [SerializeField] private GameObject _temporaryCamera;
    [SerializeField] private GameObject _areaDecal;

    [Inject] private readonly SignalBus _signalBus;

    private Transform _areaFollowPoint;

    private void LateUpdate() {
        AreaFollowPoint();
    }

    public void SwitchToTempCamera() {
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));

        _temporaryCamera.SetActive(true);
    }
    public void SwitchToMainCamera() {
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));

        _temporaryCamera.SetActive(false);
    }

    public void SetTempCamPos(Vector3 pos) {
        _temporaryCamera.transform.position = pos;
    }
    public void SetTempCamRot(Quaternion quat) {
        _temporaryCamera.transform.rotation = quat;
    }

    /// <summary>
    /// Flattens the target's backward direction, pitches it down by 10 degrees and yaws it by
    /// addYAngle. It then places the camera dist units away along the reverse of that direction, so
    /// the camera faces back toward the target. For example, with dist 5, the camera sits 5 units
    /// from target.position, on the target's front side, slightly raised.
    /// </summary>
    public void SetDefaultPosRot(Transform target, float dist, float addYAngle = 13f) {
        Vector3 norm = new Vector3(-target.forward.x, 0, -target.forward.z);
        Quaternion quat = Quaternion.LookRotation(norm);
        quat *= Quaternion.Euler(10, addYAngle, 0);

        norm = quat * Vector3.forward;

        SetTempCamRot(quat);
        SetTempCamPos(-norm * dist + target.position);
    }

    public void SetFollowPointForArea(Transform point) {
        _areaFollowPoint = point;
    }

    private void AreaFollowPoint() {
        bool active = _areaFollowPoint != null;

        // Calls SetActive only when the state actually changes, not on every frame.
        if(_areaDecal.activeInHierarchy != active) {
            _areaDecal.SetActive(active);
        }

        if(!active) { return; }

        _areaDecal.transform.position = _areaFollowPoint.transform.position;
        _areaDecal.transform.rotation = _areaFollowPoint.transform.rotation;
    }
}
