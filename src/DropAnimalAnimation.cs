/*
 * Builds a camera move for putting an animal down: the camera lowers by _cameraOffset from the
 * player camera's local position while turning to XOffsetAngle pitch, both over _droppingtime.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Drop Animal Animation", menuName = "Scriptable Object/AnimationWithAnimal/DropAnimalAnimation", order = 1)]
public class DropAnimalAnimation : AnimationWithAnimal
{
    [SerializeField] private float _cameraOffset = 0.6f;
    [SerializeField] private float _droppingtime = 0.7f;
    [SerializeField] private float XOffsetAngle = 90;
    [SerializeField] private bool _lockYAngle;


    public override Sequence StartAnimation(AnimalInfo animal, IAnimatable animation, GameObject objectInHand, PlayerInfo playerInfo, CinemachineVirtualCamera camera)
    {
        var anim = base.StartAnimation(animal,animation, objectInHand, playerInfo, camera);
        var camPosition = playerInfo.CinemachineVirtualCamera.transform.localPosition;
        camPosition.y -= _cameraOffset;

        // With the default angle this gives (90, 0, 0); yaw stays 0 unless _lockYAngle copies the
        // player camera's current yaw.
        var rotation = Quaternion.Euler(XOffsetAngle, 0, 0).eulerAngles;

        if (_lockYAngle)
        {
            rotation.y = playerInfo.CinemachineVirtualCamera.transform.eulerAngles.y;
        }
            
        // The start point comes from the player camera, but the passed camera is the one tweened;
        // Join runs the rotation alongside the move.
        anim.Append(camera.transform.DOLocalMove(camPosition, _droppingtime));
        anim.Join(camera.transform.DORotate(rotation, _droppingtime));
        return anim;
    }
}
