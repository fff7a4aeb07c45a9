using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareDiagnosisTests
{
    /// <summary>
    /// The player takes a syringe out of its box and gives it to a cat with a tick: the cat holds still, the blood is
    /// taken and the player gets the blood probe; sent in the mailbox, the vet's e-mail comes about 10 s later naming
    /// the cat sick. A second syringe given to a healthy cat brings the e-mail that it is healthy.
    /// </summary>
    [Fact]
    public void CareBloodProbesSentToTheVetBringTheHealthEmails()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 90f, tick: true);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(-2f, 0f, 2f), needs: 90f);
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Box box = game.Place<Box>(ItemID.Medical_BoxOfSyringesForSample, player.transform.position + Vector3.right);
        ProbeMailBox mailBox = game.Place<ProbeMailBox>(ItemID.Other_MailBox, player.transform.position + Vector3.left);

        SendProbe(box, tom, mailBox);
        Assert.False(TestGame.RunSecondsUntil(() => emails.Count > 0, 8f));
        Assert.True(TestGame.RunSecondsUntil(() => emails.Count > 0, 3f));
        Assert.Equal(TestGame.TranslationKey<EmailTranslationKeys>("AnimalSick").Content, emails[0].Content);

        SendProbe(box, kit, mailBox);
        Assert.True(TestGame.RunSecondsUntil(() => emails.Count > 1, 11f));
        Assert.Equal(TestGame.TranslationKey<EmailTranslationKeys>("AnimalHealthy").Content, emails[1].Content);
        game.AssertNoExceptions();
    }

    /// <summary>A syringe out of the box, given to the animal; the probe it yields sent in the mailbox.</summary>
    private static void SendProbe(Box box, AnimalInfo animal, ProbeMailBox mailBox)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        CareWorld.Click(box);
        Assert.IsType<SyringeSampler>(player.HeldInteractable());
        CareWorld.Click(animal.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => player.HeldInteractable() is DiagnosticSampler, 10f));
        CareWorld.Click(mailBox);
        TestGame.RunSeconds(1f);
        Assert.Null(player.HeldInteractable());
    }
}
