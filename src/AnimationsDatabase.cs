/*
 * Maps each AnimationType to an AnimationWithAnimal asset assigned in the inspector. The
 * constructor seeds one entry per listed type with no asset. Initialize, marked for Zenject
 * injection, queues every asset so its own injected members are filled. GetAnimation returns the
 * first entry of a type, or logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[Serializable]
public class AnimationsDatabase
{
    [Inject] private readonly DiContainer _container;
    
    
    [SerializeField] private List<Animation> _animations;

    [Inject]
    public void Initialize()
    {
        _animations.ForEach(
            (anim) =>  _container.QueueForInject(anim.MyAnimation));
    }

    public AnimationWithAnimal GetAnimation(AnimationType animationType)
    {
        // Find yields null for no match because Animation is a class.
        Animation animation = _animations.Find(anim => anim.AnimationType == animationType);

        if (animation == null)
        {
            Debug.LogError($"There is no animation type with name {animationType}");
            return null;
        }

        return animation.MyAnimation;
    }

    
    public AnimationsDatabase()
    {
        _animations = new List<Animation>()
        {
            new Animation(AnimationType.GivePills),
            new Animation(AnimationType.Injection),
            new Animation(AnimationType.TakeSaliva),
            new Animation(AnimationType.GiveSpoon),
            new Animation(AnimationType.CleanEars),
            new Animation(AnimationType.PutOffTheDog),
            new Animation(AnimationType.PutOffTheDogOnTheTable)
        };
    }
    
    
    [Serializable]
    private class Animation
    {
        public AnimationType AnimationType;
        public AnimationWithAnimal MyAnimation;

        public Animation(AnimationType animationType)
        {
            AnimationType = animationType;
        }
    }
}
