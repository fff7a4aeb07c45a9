/*
 * Turns an animal's head toward a target on top of its animation, or blends it into a fixed sad
 * pose instead. Update runs HeadAimProcess, which moves the aim point onto the target set by
 * SetHeadAim (or onto the main camera when none is set) and eases the blend weight _force toward a
 * goal chosen by the HeadAiming mode. LateUpdate then runs LookAtTarget, which puts the helper
 * _toRotate at the head bone, aims it, and slerps the bone toward _toRotateForBone by that weight.
 * Nothing in the class sets _sadValue back to 0 once BeSad has set it.
 */
using UnityEngine;

public class AnimalCustomRigController : MonoBehaviour
{

    [Header("Head moving")]
    [SerializeField]
    private Transform _playerCam;
    [SerializeField]
    private Transform _headAimTargetPoint;
    /// <summary>
    /// Blend weight of the head look, from 0 to 1; HeadAimProcess overwrites it on every frame, so
    /// an Inspector value only sets where it starts.
    /// </summary>
    [SerializeField, Range(0f, 1f)]
    private float _force;
    [SerializeField]
    private Transform _headBone;
    [SerializeField]
    private Transform _toRotate;
    [SerializeField]
    private Transform _toRotateForBone;
    public LookingAtTarget HeadAiming = LookingAtTarget.Randomly;
    [SerializeField]
    private Vector3 _offSet = Vector3.zero;
    [SerializeField]
    private float _speed = 2;

    [SerializeField]
    private Vector3 _sadRotation = Vector3.zero;
    private float _sadTempValue;
    private float _sadValue = 0;

    private Transform _headAimTarget;
    public Transform HeadBone => _headBone;

    private float _headAimValue = 1;

    /// <summary>
    /// Any Inspector value for _playerCam is replaced here, and a camera tagged MainCamera must
    /// exist when Start runs.
    /// </summary>
    private void Start()
    {
        _playerCam = Camera.main.transform;
    }

    private void Update()
    {
        HeadAimProcess();
    }

    private void LateUpdate()
    {
        LookAtTarget();
    }

    /// <summary>
    /// This runs in LateUpdate, so the rotation lands after the Animator has posed the bone for the
    /// frame. While _sadTempValue is 0 or below, the head follows the aim point with weight _force;
    /// once BeSad starts raising it, the sad pose takes over with _sadTempValue as its weight.
    /// </summary>
    private void LookAtTarget()
    {
        _toRotate.transform.position = _headBone.position;
        if (_sadTempValue <= 0)
        {
            _toRotate.LookAt(_headAimTargetPoint.position);
            _headBone.rotation = Quaternion.Slerp(_headBone.rotation, _toRotateForBone.rotation, _force);
        }
        else
        {
            // _sadRotation sets the local rotation directly each frame, so the pose holds steady.
            _toRotate.localRotation = Quaternion.Euler(_sadRotation);
            _headBone.rotation = Quaternion.Slerp(_headBone.rotation, _toRotateForBone.rotation, _sadTempValue);
        }

        // The SmoothStep fraction is deltaTime * _speed: at 60 fps with _speed 2 that is about
        // 0.033, eased to roughly 0.003, so each frame covers only a small part of the remaining
        // gap.
        _sadTempValue = Mathf.SmoothStep(_sadTempValue, _sadValue, Time.deltaTime * _speed);
    }

    private void HeadAimProcess()
    {
        // The dot product is below 0.05 when the target is behind the animal or nearly level with
        // it. That fades the look out and clears _headAimValue; in Always mode the switch below
        // sets it back to 1 in the same call, while in Randomly mode it stays 0 until the next
        // toggle.
        if (CheckIfIsInFromt() < 0.05f)
        {
            _force = Mathf.SmoothStep(_force, 0, Time.deltaTime * _speed);
            _headAimValue = 0;
        }
        else
        {
            _force = Mathf.SmoothStep(_force, _headAimValue, Time.deltaTime * _speed);
        }

        if (_headAimTarget != null)
        {
            _headAimTargetPoint.position = _headAimTarget.position;
        }
        else
        {
            _headAimTargetPoint.position = _playerCam.position;
        }


        // Randomly mode keeps a single toggle pending: Random.Range(4, 8) with ints gives a delay
        // of 4 to 7 whole seconds, and later calls return early while that toggle is waiting.
        switch (HeadAiming)
        {
            case LookingAtTarget.Off:
                if (IsInvoking("ChangeHeadAimWeight"))
                    CancelInvoke("ChangeHeadAimWeight");
                _headAimValue = 0;
                break;

            case LookingAtTarget.Always:
                if (IsInvoking("ChangeHeadAimWeight"))
                    CancelInvoke("ChangeHeadAimWeight");
                _headAimValue = 1;
                break;

            case LookingAtTarget.Randomly:
                if (IsInvoking("ChangeHeadAimWeight"))
                {
                    return;
                }

                Invoke("ChangeHeadAimWeight", UnityEngine.Random.Range(4,8));
                break;
        }
    }

    private void ChangeHeadAimWeight()
    {
        _headAimValue = _headAimValue == 1 ? 0 : 1;
    }

    /// <summary>
    /// The dot product is not normalised, so it also grows with the distance to the target; the
    /// 0.05 threshold is compared against this raw value.
    /// </summary>
    private float CheckIfIsInFromt()
    {
        return Vector3.Dot((_headAimTargetPoint.position - _toRotate.position), transform.forward);
    }

    public void BeSad()
    {
        _sadValue = 1;
    }

    public void SetHeadAim(Transform target)
    {
        _headAimTarget = target;
    }
}
