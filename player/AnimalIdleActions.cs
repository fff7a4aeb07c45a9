using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// An animal's own actions that no item brings, on children where their users look: what it does when idle (the
    /// children of its AI's idle parent), what a cat or dog that has run from its place does (the fled parent's), its
    /// peeing, a cat's suspenders for a leash; the half of a pair the other animal runs, under the action that hands it
    /// on; and the clips its controller plays for them (a second each): sitting and lying down and getting up (whose
    /// events tell the behaviour they are over), the one-shot states the actions wait to leave, a cat's meow.
    /// </summary>
    public static class AnimalIdleActions
    {
        /// <summary>
        /// The idle actions of each kind: the horse has its own walk, grazing, lying and pairs; the generic ones are the
        /// other kinds', stretching and playing with the tail not the puppy's (it has its own), the named ones their kind's.
        /// </summary>
        public static void Compose(GameObject animal, AnimalType type, Transform idle, AnimatorStateEnds ends)
        {
            AnimalAI ai = animal.GetComponent<AnimalAI>();
            bool cat = type == AnimalType.Cat, dog = type == AnimalType.Dog, puppy = type == AnimalType.Puppy;
            List<Type> actions = type == AnimalType.Horse
                ? new List<Type> { typeof(HorseWalkRandomly), typeof(HorseEatGrass), typeof(NeighAction), typeof(LieDown), typeof(RollInMud),
                    typeof(LookAtPlayerFromBoxAction), typeof(BiteOtherHorseAction), typeof(HorseLaunchAction), typeof(LieDownWithOtherHorseAction),
                    typeof(RunUpToPlayerAction), typeof(ChaseOtherHorseAction), typeof(RubHeadAgainstOtherHorse) }
                : new List<Type> { typeof(AnimalWalkRandomly), typeof(AnimalRunRandomly), typeof(AnimalSleepRandomly), typeof(LookTowardPlayer), typeof(AnimalAngryOnPlayer) };
            actions.AddRange(puppy ? new[] { typeof(PuppyScratch), typeof(PuppySneeze), typeof(PuppyStretching), typeof(PuppyPlayingWithTailAction) }
                : type != AnimalType.Horse ? new[] { typeof(Stretching), typeof(TailPlayAction) } : new Type[0]);
            actions.AddRange(cat ? new[] { typeof(CatMeow), typeof(CatInteractWithDog), typeof(CatPuke), typeof(CatTreeAction), typeof(RunFromLocation) }
                : dog ? new[] { typeof(DogInteractWithCat), typeof(PlayWithOtherDogAction), typeof(FightWithOtherAnimal), typeof(RunFromLocation) } : new Type[0]);
            foreach (Type action in actions)
            {
                Child(idle, action);
            }
            Prefabs.SetField(ai, "_peeActionObj", Child(animal.transform, typeof(DoingPee)).gameObject);
            if (cat || dog)
            {
                // Once it has run from its place (RunFromLocation), it runs about until it is picked up.
                Transform fled = Prefabs.Child<Transform>(animal, "Fled Actions");
                Child(fled, typeof(AnimalRunRandomly));
                Prefabs.SetField(ai, "_fledActionsParent", fled);
            }
            if (dog)
            {
                Prefabs.SetField(idle.GetComponentInChildren<PlayWithOtherDogAction>(), "_dogPlayingWithAnimalactionObject",
                    Child(idle.GetComponentInChildren<PlayWithOtherDogAction>().transform, typeof(DogPlayingWithMeAction)).gameObject);
                Prefabs.SetField(idle.GetComponentInChildren<FightWithOtherAnimal>(), "_dogFightingWithAnimalActionObject",
                    Child(idle.GetComponentInChildren<FightWithOtherAnimal>().transform, typeof(OtherAnimalFightingWithMe)).gameObject);
            }
            if (cat)
            {
                // Shown by a leash bound to the cat, dressed in a collar material.
                GameObject suspenders = Prefabs.Hidden(animal, "Suspenders");
                suspenders.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
                Prefabs.SetField(ai, "_suspendersObject", suspenders);
            }
            if (type == AnimalType.Horse)
            {
                // What the code leaves unset: lying and the wait at the box's door as long as the small animals' sleep
                // and sit, grazing as the walk's stop, neighing 3 to 6 s (at least the longest wait of its mouth sound).
                Prefabs.SetField(idle.GetComponentInChildren<LieDown>(), "_minMaxBoredTime", new Vector2(20f, 55f));
                Prefabs.SetField(idle.GetComponentInChildren<LookAtPlayerFromBoxAction>(), "_waitBounds", new Vector2(7f, 14f));
                Prefabs.SetField(idle.GetComponentInChildren<HorseEatGrass>(), "_minEatingTime", 7f);
                Prefabs.SetField(idle.GetComponentInChildren<HorseEatGrass>(), "_maxEatingTime", 14f);
                Prefabs.SetField(idle.GetComponentInChildren<NeighAction>(), "_neighThresholds", new Vector2(3f, 6f));
                // It launches at the other horse from in front of it, as far as a head is rubbed from (RubHeadAgainstOtherHorse).
                Prefabs.SetField(idle.GetComponentInChildren<HorseLaunchAction>(), "_forwardMod", 3f);
                Child(idle.GetComponentInChildren<HorseLaunchAction>().transform, typeof(OtherHorseLaunchingAtMe));
                // In the horse run: the chased horse runs about as long as a head is rubbed (RubHeadAgainstOtherHorse).
                Prefabs.SetField(Child(idle.GetComponentInChildren<ChaseOtherHorseAction>().transform, typeof(IsBeingChasedByHorseAction)),
                    "_minMaxActionTime", new Vector2(4f, 6f));
                Prefabs.SetField(idle.GetComponentInChildren<LieDownWithOtherHorseAction>(), "_lieDownAction", idle.GetComponentInChildren<LieDown>());
                Prefabs.SetField(ai, "_lookAtPlayerFromBoxObject", idle.GetComponentInChildren<LookAtPlayerFromBoxAction>().gameObject);
            }
            // Sitting and lying down (sleeping): their events go to the behaviour, on the model.
            GameObject model = animal.GetComponentInChildren<AnimalBehaviourController>().gameObject;
            AnimatorClips clips = model.GetComponent<AnimatorClips>() ?? model.AddComponent<AnimatorClips>();
            foreach ((string parameter, string down, string up) in new[] { ("Sit", "Sitting", "SitToIdle"), ("Sleep", "Lying", "LieToIdle") })
            {
                clips.AddBool(parameter, true, down, 0.5f, (1f, nameof(AnimalBehaviourController.SetAnimationFinished), "First"))
                    .AddBool(parameter, false, up, 0.5f, (1f, nameof(AnimalBehaviourController.SetAnimationFinished), "Second"));
                ends.Add(up, 1f);
            }
            // Meowing makes its mouth sound.
            clips.AddState("Meow", (0.2f, nameof(AnimalBehaviourController.MounthSound)));
            foreach (string state in new[] { "Stretching", "TailPlay", "Angry", "Meow", "Puke", "Scratch End", "PlayWithDog", "Growling", "JumpOnAnimal",
                "Scratch", "Sneeze", "PlayWithTail", "Idle Launch 1", "Idle Launch 2", "RubHeadThisHorse", "RubHeadOtherHorse" })
            {
                ends.Add(state, 1f);
            }
        }

        private static Component Child(Transform parent, Type type)
        {
            GameObject go = new GameObject(type.Name);
            go.transform.SetParent(parent, false);
            return go.AddComponent(type);
        }
    }
}
