using Cinemachine;
using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class OfficePlayerTests
{
    /// <summary>
    /// The job: holding W walks the player forward and Shift makes it a run, farther in the same time; let go, the
    /// player stops. The mouse looks around: moved right it turns the player right, moved up it raises the view, by
    /// a tenth of a degree a pixel. An item picked up and dropped with the right mouse button is projected (its
    /// hologram) and put down where it was projected.
    /// </summary>
    [Fact]
    public void OfficeThePlayerWalksRunsAndDropsWhatItHolds()
    {
        using TestGame game = ShelterWorld.NewGame();
        Transform player = TestGame.Find<PlayerInfo>().transform;
        float Walk(params string[] keys)
        {
            Vector3 start = player.position;
            foreach (string key in keys)
            {
                InputSystemDriver.Press(key);
            }
            TestGame.RunSeconds(1f);
            foreach (string key in keys)
            {
                InputSystemDriver.Release(key);
            }
            TestGame.RunSeconds(1f);
            return Vector3.Dot(player.position - start, player.forward);
        }

        Transform eye = player.GetComponentInChildren<CinemachineVirtualCamera>().transform;
        float Look(Vector2 pixels)
        {
            float yaw = player.eulerAngles.y;
            float pitch = eye.localEulerAngles.x;
            for (int frame = 0; frame < 10; frame++)
            {
                InputSystemDriver.Move("<Mouse>/delta", pixels);
                Boot.RunFrames(1);
            }
            Boot.RunFrames(5);
            float turned = pixels.x != 0f ? player.eulerAngles.y - yaw : eye.localEulerAngles.x - pitch;
            return (turned + 540f) % 360f - 180f;
        }

        // Frames of 1/60 s, so the smoothed frame time the look is divided by is that of the frames that move the mouse.
        Boot.RunFrames(30);
        Assert.InRange(Look(new Vector2(20f, 0f)), 10f, 100f);
        Assert.InRange(Look(new Vector2(0f, 5f)), -20f, -1f);
        float walked = Walk("<Keyboard>/w");
        Assert.InRange(walked, 2f, 5f);
        Vector3 stopped = player.position;
        TestGame.RunSeconds(1f);
        Assert.True(Vector3.Distance(stopped, player.position) < 0.01f);
        Assert.True(Walk("<Keyboard>/w", "<Keyboard>/leftShift") > walked * 1.2f);

        Interactable basket = game.Place<Interactable>(ItemID.Decoration_Basket, player.position + player.forward);
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        CareWorld.Take(basket);
        CareWorld.LookAway();
        InputSystemDriver.Press("<Mouse>/rightButton");
        TestGame.RunSeconds(0.5f);
        Assert.True(hand.Projecting);
        InputSystemDriver.Release("<Mouse>/rightButton");
        TestGame.RunSeconds(0.5f);
        Assert.Null(hand.HeldInteractable());
        Assert.False(hand.Projecting);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: a held item that can be thrown out (a food pack, a delivered package) is thrown into the shelter's
    /// bin: it jumps in and is gone. A package that still holds items asks first: No keeps it, Yes throws it out.
    /// </summary>
    [Fact]
    public void OfficeHeldItemsAreThrownIntoTheBin()
    {
        using TestGame game = ShelterWorld.NewGame();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        Bin bin = TestGame.Find<Bin>();

        FoodInfo pack = game.Place<FoodInfo>(ItemID.Food_Cat_Food_lvl1, new Vector3(1f, 0f, 1f));
        CareWorld.Take(pack);
        CareWorld.Click(bin);
        TestGame.RunSeconds(1f);
        Assert.True(pack == null);
        Assert.Null(hand.HeldInteractable());
        Assert.Equal(ItemID.Food_Cat_Food_lvl1, actions.Single(a => a.Action == PlayerAction.ThrowOutItem).Id);

        Package package = OfficeWorld.Buy(game, ItemID.Other_TrashBin);
        CareWorld.Take(package);
        CareWorld.Click(bin);
        TestGame.Answer(false);
        TestGame.RunSeconds(1f);
        Assert.True(package != null);
        Assert.Equal(1, Time.timeScale);
        Assert.Single(actions, a => a.Action == PlayerAction.ThrowOutItem);

        CareWorld.Click(bin);
        TestGame.Answer(true);
        TestGame.RunSeconds(1f);
        Assert.True(package == null);
        Assert.Equal(2, actions.Count(a => a.Action == PlayerAction.ThrowOutItem));
        game.AssertNoExceptions();
    }
}
