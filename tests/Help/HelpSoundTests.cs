using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpSoundTests
{
    /// <summary>
    /// Job: sound indicators and music. With sound indicators turned on in the settings, a cat purring as it is
    /// patted and a dog barking (its mouth-sound clip, which its AI starts now and then) each get an indicator on the
    /// UI canvas, with the marker and the animal's icon, gone when its life span ends. The music plays its blank
    /// track to the end and starts it again.
    /// </summary>
    [Fact]
    public void HelpAnimalSoundsShowIndicatorsAndTheMusicPlaysOn()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        Settings settings = TestGame.Find<Settings>();
        ((Toggle)Prefabs.GetField(settings, "_soundIndicators")).isOn = true;
        settings.ApplyChanges();
        SoundIndicatorsController indicators = TestGame.Find<SoundIndicatorsController>();
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", new Vector3(-1f, 0f, 4f));
        AnimalInfo dog = game.Spawn(AnimalType.Dog, "Rex", new Vector3(1f, 0f, 4f));

        cat.Interaction.Use();
        dog.GetComponent<AnimalAnimationController>().MouthSound();
        TestGame.RunSeconds(1f);
        SoundIndicator[] shown = indicators.GetComponentsInChildren<SoundIndicator>();
        Assert.Equal(new[] { "Sound indicator for Cat(Clone)", "Sound indicator for Dog(Clone)" }, shown.Select(i => i.name).OrderBy(n => n));
        foreach (SoundIndicator indicator in shown)
        {
            Assert.True(indicator.transform.Find("Images").gameObject.activeSelf);
            Assert.NotNull(indicator.transform.Find("Images/Icon").GetComponent<Image>().sprite);
        }
        Assert.True(TestGame.RunSecondsUntil(() => indicators.GetComponentsInChildren<SoundIndicator>().Length == 0, 10f));

        AudioSource music = TestGame.Find<MusicPlayer>().transform.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        float played = music.time;
        TestGame.RunSeconds(music.clip.length - played - 0.2f);
        Assert.True(music.time > played);
        TestGame.RunSeconds(0.5f);
        Assert.True(music.isPlaying);
        Assert.InRange(music.time, 0f, 0.5f);
        game.AssertNoExceptions();
    }
}
