/*
 * Builds the sequence for handing an item to an animal. The camera flies to a point offset from a
 * target bone along the animal's facing and turns toward it, while the held object steps through
 * configured keys. Each key reparents the object to its bone when it starts, moves and rotates it
 * to an offset relative to the animal, and then sets its active state from SetActiveOnFinish. A
 * missing target bone yields an empty sequence.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using Zenject;

[CreateAssetMenuAttribute(fileName = "Give Medicine Animation2", menuName = "Scriptable Object/AnimationWithAnimal/GiveMedicineAnimation2", order = 1)]
public class GiveMedicineAnimation : AnimationWithAnimal
{
    [System.Serializable]
    private class AnimationKey
    {
        public CharacteristicBoneName TargetPoint;
        public float AnimationTime;
        public Vector3 ObjectRotationOffset;
        public Vector3 ObjectOffset;

        /// <summary>
        /// The default true leaves the object shown after its key, and false hides it.
        /// </summary>
        public bool SetActiveOnFinish = true;
    }

    [SerializeField] private CharacteristicBoneName _targetPoint;
    [SerializeField] private float _approachTime = 1f;
    [SerializeField] private Vector3 _playerRotationOffset = new Vector3(30, 180, 0);
    [SerializeField] private Vector3 _playerOffset = new Vector3(0, 0, 2);
    [SerializeField] private AnimationKey[] _animationKeys = new AnimationKey[0];

    public override Sequence StartAnimation(AnimalInfo animal, IAnimatable animation, GameObject objectInHand, PlayerInfo playerInfo, CinemachineVirtualCamera camera)
    {
        var anim = base.StartAnimation(animal, animation, objectInHand, playerInfo, camera);
        Transform targetBonePoint = animal.Bones.GetCharacteristicBoneTransform(_targetPoint);
        if (targetBonePoint == null)
        {
            return anim;
        }
        // _playerOffset is turned by the animal's rotation, so (0,0,2) lies 2 units from the bone
        // along the animal's forward axis.
        Vector3 targetPoint = targetBonePoint.position + animal.transform.rotation * _playerOffset;
        // Joining makes the item keys and the camera approach start together.
        anim.Append(GivingItemSeq(animal, objectInHand));
        anim.Join(camera.transform.DOMove(targetPoint, _approachTime));
        anim.Join(camera.transform.DORotateQuaternion(animal.transform.rotation * Quaternion.Euler(_playerRotationOffset), _approachTime));

        return anim;
    }

    private Sequence GivingItemSeq(AnimalInfo animal, GameObject objectInHand)
    {
        Sequence sequence = DOTween.Sequence();
        if (_animationKeys.Length == 0)
        {
            return sequence;
        }
        // The first key's duration is overwritten with _approachTime so it finishes with the
        // camera approach.
        _animationKeys[0].AnimationTime = _approachTime;
        sequence.Append(GivingItemPart(_animationKeys[0], animal, objectInHand));
        for (int i = 1 ; i < _animationKeys.Length; i++)
        {
            AnimationKey animationKey = _animationKeys[i];
            // Each later key appends a wait of its own AnimationTime, and its tweens are joined to
            // that interval rather than to the previous key.
            sequence.AppendInterval(animationKey.AnimationTime);
            sequence.Join(GivingItemPart(animationKey, animal, objectInHand));
        }

        return sequence;
    }
    
    private Sequence GivingItemPart(AnimationKey key, AnimalInfo animal, GameObject objectInHand)
    {
        Sequence sequence = DOTween.Sequence();
        Transform target = animal.Bones.GetCharacteristicBoneTransform(key.TargetPoint);
        if (target == null)
        {
            return sequence;
        }
        // The offset is turned into world space by the animal's rotation, and
        // InverseTransformVector expresses it in the bone's space, because the object becomes the
        // bone's child when the tween starts.
        Vector3 placePoint = animal.transform.rotation * key.ObjectOffset;
        sequence.OnStart(() => SetObjParent(objectInHand, target));
        sequence.Append(objectInHand.transform.DOLocalMove(target.transform.InverseTransformVector(placePoint), key.AnimationTime));
        sequence.Join(objectInHand.transform.DORotateQuaternion(animal.transform.rotation * Quaternion.Euler(key.ObjectRotationOffset), key.AnimationTime));
        sequence.OnComplete(() => DeactivateOnFinish(objectInHand));

        return sequence;

        void DeactivateOnFinish(GameObject objectInHand)
        {
            if (objectInHand)
            {
                objectInHand.SetActive(key.SetActiveOnFinish);
            }
        }
    }

    /// <summary>
    /// Unity's object truth test skips a null or destroyed object.
    /// </summary>
    private static void SetObjParent(GameObject objectInHand, Transform target)
    {
        if (objectInHand)
        {
            objectInHand.transform.SetParent(target);
        }
    }
}
