using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using Xunit;

public class AnimalsNeedsTests
{
    // TranslationKeys (internal): the notification keys of a hungry and a very hungry animal.
    private static readonly string Hungry = TestGame.TranslationKey<string>("Hungry");
    private static readonly string VeryHungry = TestGame.TranslationKey<string>("VeryHugry");

    /// <summary>
    /// An animal's needs decline with game time (hunger one point a second at the default difficulty); the console's
    /// "difficulty NeedChange 2" doubles the decline; while the game is paused (Escape's pause menu, until its Resume)
    /// they stand still.
    /// </summary>
    [Fact]
    public void AnimalsNeedsDeclineWithGameTimeScaledByTheDifficulty()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInternalState state = cat.InternalState;

        float hunger = state.Hunger, fun = state.Fun;
        TestGame.RunSeconds(10f);
        float normal = hunger - state.Hunger;
        Assert.InRange(normal, 9f, 11f);
        Assert.True(state.Fun < fun && state.Thirst < 90f && state.Bladder < 90f && state.Hygiene < 90f);

        Boot.Console("difficulty NeedChange 2");
        hunger = state.Hunger;
        TestGame.RunSeconds(10f);
        Assert.InRange(hunger - state.Hunger, 1.9f * normal, 2.1f * normal);

        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        hunger = state.Hunger;
        Boot.RunFrames(100);
        Assert.Equal(hunger, state.Hunger);
        MenuWorld.Click("Pause Menu/Buttons/Resume Button");
        Boot.RunFrames(40);
        Assert.True(state.Hunger < hunger);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A need falling through the bad (20) and critical (10) thresholds fires each condition change and its
    /// notification once; it stops at the minimum (0) while a starving animal's health drains; fed again it goes
    /// back to normal without a notification, and never past the maximum (100).
    /// </summary>
    [Fact]
    public void AnimalsNeedThresholdsFireOnceAndNeedsStayWithinTheirBounds()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInternalState state = cat.InternalState;
        List<AnimalConditionChangedEvent> changes = game.Record<AnimalConditionChangedEvent>();
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();

        state.SetState(25f, AnimalNeedType.Hunger);
        TestGame.RunSeconds(40f);
        Assert.Equal(Constants.MinStateValue, state.Hunger);
        Assert.True(state.Health < 100f);
        Assert.Equal(new[] { AnimalNeedState.Bad, AnimalNeedState.Critical },
            changes.Where(c => c.Animal == cat && c.Need == AnimalNeedType.Hunger).Select(c => c.NeedState));
        Assert.Equal(new[] { Hungry, VeryHungry },
            notes.Select(n => n.NotificationInfo.TranslationKey).Where(k => k == Hungry || k == VeryHungry));

        notes.Clear();
        state.ModifyStatus(500f, 0, AnimalNeedType.Hunger);
        Assert.Equal(Constants.MaxStateValue, state.Hunger);
        Boot.RunFrames(1);
        Assert.Equal(AnimalNeedState.Normal, changes.Last(c => c.Animal == cat && c.Need == AnimalNeedType.Hunger).NeedState);
        Assert.DoesNotContain(notes, n => n.NotificationInfo.TranslationKey == Hungry);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A dog chases a cat of its place within its reach (its idle chase, the only idle action it draws: a stand-in for
    /// chance) and picks the cat each time it starts the chase: set on Tom beside it, it stops as Tom goes far off, and
    /// when Kit comes up beside it, it goes for Kit the next time, not for Tom far away.
    /// </summary>
    [Fact]
    public void AnimalsADogChasesTheCatWithinItsReachEachTimeItStartsTheChase()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f));
        AnimalInfo kit = TestGame.Draws(game.Spawn(AnimalType.Cat, "Kit", new Vector3(10f, 0f, 3f), needs: 90f));
        AnimalInfo rex = TestGame.Draws(game.Spawn(AnimalType.Dog, "Rex", new Vector3(0.5f, 0f, 3f), needs: 90f), typeof(DogInteractWithCat));
        NavMeshAgent agent = rex.AnimalBehaviourController.GetAgent();
        bool Chases(AnimalInfo cat) => rex.AnimalAI.CurrentAction is DogInteractWithCat
            && Vector3.Distance(agent.destination, cat.transform.position) < 0.01f;
        Assert.True(TestGame.RunSecondsUntil(() => Chases(tom), 10f));

        // Tom runs off, out of Rex's reach: the chase ends. Then Kit comes up beside Rex (places: a stand-in for physics).
        tom.transform.position = new Vector3(20f, 0f, 3f);
        Assert.True(TestGame.RunSecondsUntil(() => rex.AnimalAI.CurrentAction == null, 1f));
        kit.transform.position = new Vector3(0f, 0f, 3f);
        Assert.True(TestGame.RunSecondsUntil(() => Chases(kit), 6f), "Rex does not go for Kit");
        game.AssertNoExceptions();
    }
}
