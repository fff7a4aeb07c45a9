using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class AnimalsAdoptionTests
{
    /// <summary>
    /// The computer's match system offers a match only between an animal and a human who wants its kind; an animal
    /// not yet at general status level 4 is refused with the computer's error; a ready one, once the player confirms,
    /// is linked to the human, who is sent for; then it is matched to that human and compatible with no one else.
    /// </summary>
    [Fact]
    public void AnimalsMatchSystemLinksAReadyAnimalToAHumanWhoWantsItsKind()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AdoptionMatchSystem match = Object.FindObjectOfType<AdoptionMatchSystem>(true);
        DiContainer computer = match.GetComponentInParent<GameObjectContext>().Container;
        List<SendComputerMessageEvent> messages = game.Record<SendComputerMessageEvent>(computer);
        List<CreateNotificationEvent> asks = game.Record<CreateNotificationEvent>();
        List<PassHumanWaitingToArriveEvent> sentFor = game.Record<PassHumanWaitingToArriveEvent>();
        Human catLover = new Human { Key = "cat lover", AnimalType = AnimalType.Cat };
        Human dogLover = new Human { Key = "dog lover", AnimalType = AnimalType.Dog };
        GameObject button = ((UnityEngine.UI.Button)Prefabs.GetField(match, "_matchButton")).gameObject;
        GameObject notMatchable = (GameObject)Prefabs.GetField(match, "_notMatchablefeedback");
        GameObject matched = (GameObject)Prefabs.GetField(match, "_matchedFeedback");

        // The player picks a human (the animal list narrows to the kind the human wants), then the animal's panel.
        match.SetHuman(catLover);
        match.SetAnimal(tom);
        Assert.Same(tom, match.Animal);
        Assert.True(button.activeSelf && !notMatchable.activeSelf && !matched.activeSelf);
        Assert.False(match.AreCompatible(tom, dogLover));

        tom.InternalState.SetState(Constants.StatusLevel3, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        match.PerformAdoptionButton();
        Assert.Empty(asks);
        Assert.Single(messages);
        Assert.True(messages[0].ItsError);

        tom.InternalState.SetState(Constants.StatusLevel5, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        match.PerformAdoptionButton();
        Assert.Single(asks);
        TestGame.Answer(true);
        Assert.Same(tom, catLover.Animal);
        Assert.Equal(catLover.Key, tom.MatchedToHumanKey);
        Assert.Contains(sentFor, e => e.Human == catLover);
        Assert.True(match.AreMatched(tom, catLover));
        Assert.False(match.AreCompatible(tom, new Human { Key = "another cat lover", AnimalType = AnimalType.Cat }));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The player adopts one animal of the shelter (the computer's adopt button): its needs then decline at the
    /// adopted-animal rate (0.7 of the others'); a second adoption is refused until the first is revoked.
    /// </summary>
    [Fact]
    public void AnimalsPlayerAdoptsOneAnimalWhoseNeedsDeclineSlower()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", needs: 90f);
        PlayerAdoptionsManager adoptions = Boot.Resolve<PlayerAdoptionsManager>();

        adoptions.AdoptAnimal(tom);
        adoptions.AdoptAnimal(kit);
        Assert.True(adoptions.IsAnimalPlayerAdopted(tom));
        Assert.False(adoptions.IsAnimalPlayerAdopted(kit));
        Assert.False(kit.PlayerOwnAdoptionInfo.IsAdopted);

        float tomHunger = tom.InternalState.Hunger, kitHunger = kit.InternalState.Hunger;
        TestGame.RunSeconds(10f);
        float tomDrop = tomHunger - tom.InternalState.Hunger, kitDrop = kitHunger - kit.InternalState.Hunger;
        Assert.True(kitDrop > 5f);
        Assert.InRange(tomDrop / kitDrop, 0.68f, 0.72f);

        adoptions.UnadoptAnimal(tom);
        adoptions.AdoptAnimal(kit);
        Assert.False(tom.PlayerOwnAdoptionInfo.IsAdopted);
        Assert.True(adoptions.IsAnimalPlayerAdopted(kit));
        game.AssertNoExceptions();
    }
}
