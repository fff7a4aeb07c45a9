using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class HelpSoundTests
{
    /// <summary>
    /// Job: sound indicators and music. The player turns sound indicators on in the settings while the game is paused
    /// and resumes it. A cat in its cage purring as it is patted and a hungry dog barking as it begs for the cookie the player holds
    /// each get an indicator on the UI canvas, with the marker and the animal's icon, placed on the screen; given the
    /// cookie, the dog is quiet, and each indicator is gone when its life span ends. The music plays its blank track to the end and starts it again.
    /// </summary>
    [Fact]
    public void HelpAnimalSoundsShowIndicatorsAndTheMusicPlaysOn()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        MenuWorld.OpenSettings();
        ShelterWorld.Click((Toggle)Prefabs.GetField(TestGame.Find<Settings>(), "_soundIndicators"));
        MenuWorld.Click("Settings/Content/Apply Button");
        MenuWorld.CloseSettings();
        SoundIndicatorsController indicators = TestGame.Find<SoundIndicatorsController>();
        Rect screen = indicators.GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect;
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        AnimalInfo cat = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(-1f, 0f, 4f)));
        AnimalInfo dog = TestGame.Draws(game.Spawn(AnimalType.Dog, "Rex", new Vector3(1f, 0f, 4f)));

        CareWorld.Take(cat.Interaction);
        CareWorld.InHand();
        CareWorld.PutInto(cat.Interaction, CareWorld.Cages(ModuleFunctionType.CatCage)[0]);
        CareWorld.Hold(cat.Interaction, () => false, 1f);
        CareWorld.Take(game.Place<SnackInfo>(ItemID.Food_Cookie, player.transform.position + Vector3.right));
        foreach (AnimalInfo animal in new[] { cat, dog })
        {
            SoundIndicator indicator = null;
            Assert.True(TestGame.RunSecondsUntil(() => (indicator = indicators.GetComponentsInChildren<SoundIndicator>()
                .FirstOrDefault(i => i.name == "Sound indicator for " + animal.name)) != null, 15f));
            Boot.RunFrames(2);
            Assert.True(indicator.transform.Find("Images").gameObject.activeSelf);
            Assert.NotNull(indicator.transform.Find("Images/Icon").GetComponent<Image>().sprite);
            Vector3 at = indicator.GetComponent<RectTransform>().position;
            Assert.True(at != Vector3.zero && at.x >= 0f && at.x <= screen.width && at.y >= 0f && at.y <= screen.height, "at " + at);
        }
        // Given the cookie, the dog begs no more.
        CareWorld.Click(dog.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => indicators.GetComponentsInChildren<SoundIndicator>().Length == 0, 15f));

        AudioSource music = TestGame.Find<MusicPlayer>().transform.Find("Music").GetComponent<AudioSource>();
        Assert.True(TestGame.RunSecondsUntil(() => music.isPlaying && music.time < 1f, music.clip.length));
        float played = music.time;
        TestGame.RunSeconds(music.clip.length - played - 0.2f);
        Assert.True(music.time > played);
        TestGame.RunSeconds(0.5f);
        Assert.True(music.isPlaying);
        Assert.InRange(music.time, 0f, 0.5f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Job: idle animals' sounds. A cat in its cage and a dog in the dog run, left alone by the player, walk about
    /// (their idle walk: to a point, a sit, another point) and make their mouth sounds by themselves, each of which asks
    /// for its sound indicator.
    /// </summary>
    [Fact]
    public void HelpIdleCatAndDogWalkAboutAndMakeTheirMouthSounds()
    {
        using TestGame game = ShelterWorld.NewGame();
        Cage cage = CareWorld.Cages(ModuleFunctionType.CatCage)[0];
        Building run = game.Place<Building>(ItemID.Building_DogRunLevel1, cage.transform.position + new Vector3(0f, 0f, -6f));
        List<(AnimalInfo animal, Vector3 from)> idle = new List<(AnimalInfo, Vector3)>();
        List<Transform> mouthSounds = new List<Transform>();
        foreach ((AnimalType type, Component place) in new (AnimalType, Component)[] { (AnimalType.Cat, cage), (AnimalType.Dog, run) })
        {
            // Of its idle actions it draws the walk (a stand-in for chance).
            AnimalInfo animal = TestGame.Draws(game.Spawn(type, type.ToString(), place.transform.position + Vector3.back, needs: 90f), typeof(AnimalWalkRandomly));
            CareWorld.Take(animal.Interaction);
            CareWorld.PutInto(animal.Interaction, place);
            AnimalSound sound = animal.GetComponent<AnimalSound>();
            game.Signals.Subscribe<ShowSoundIndicatorEvent>(shown =>
            {
                if (shown.Transform == animal.transform && Equals(Prefabs.GetField(sound, "_currentSoundID"), Prefabs.GetField(sound, "_mouthSound")))
                {
                    mouthSounds.Add(shown.Transform);
                }
            });
            idle.Add((animal, animal.transform.position));
        }
        HashSet<AnimalInfo> walked = new HashSet<AnimalInfo>();
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            walked.UnionWith(idle.Where(i => Vector3.Distance(i.from, i.animal.transform.position) > 0.1f).Select(i => i.animal));
            return walked.Count == idle.Count && idle.All(i => mouthSounds.Contains(i.animal.transform));
        }, 90f));
        game.AssertNoExceptions();
    }
}
