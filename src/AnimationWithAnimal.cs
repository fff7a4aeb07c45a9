/*
 * Base for scripted interactions with an animal; subclasses override StartAnimation and extend the
 * empty DOTween sequence returned by default.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using Zenject;

public abstract class AnimationWithAnimal : ScriptableObject
{
    public virtual Sequence StartAnimation(AnimalInfo animal, IAnimatable animation, GameObject objectInHand, PlayerInfo player, CinemachineVirtualCamera camera)
    {
        return DOTween.Sequence();
    }
}
