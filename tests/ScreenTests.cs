/*
 * Tests of the screens around play: the error popup, banner ads, the fps counter, the colour
 * picker, the background colour and window changes, quitting and the store link. Each test starts
 * a fresh Play and mixes scene commands with direct calls on GameLogic and ColorPicker. Ad
 * behaviour is read from static counters and flags on AndroidBannerClient. Those values carry over
 * between tests, so the request count is compared with its value at the start of the test.
 */
using System;
using System.IO;
using GoogleMobileAds.Android;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void TheErrorPopupClosesAfterItsAnimationOnTheNextPress()
    {
        Play play = Play.Start();
        Animator animator = play.game.errorPopup.GetComponent<Animator>();
        // OpenError sets the text and plays "enable". A press after 1 s plays "disable", and the
        // popup is deactivated between 0.25 and 0.35 s later.
        play.game.OpenError("Oops");
        Assert.Equal("Oops enable", play.game.errorPopupText.text + " " + animator.state);
        play.Run("wait 1", "down 10 10", "wait 0.25");
        Assert.Equal("disable", animator.state);
        Assert.True(play.game.errorPopup.activeSelf);
        play.Run("wait 0.1");
        Assert.False(play.game.errorPopup.activeSelf);
        // If the animator is already "closed", CloseError leaves it there instead of playing
        // "disable".
        animator.Play("closed");
        play.game.CloseError();
        Assert.Equal("closed", animator.state);
    }

    [Fact]
    public void TheBannerShowsOnGameOverAndLeaderboardAndReloadsAfter32Seconds()
    {
        // The proxy points at a port where nothing listens, so leaderboard requests fail during
        // this test.
        Play.Server(false);
        int requests = AndroidBannerClient.requests;
        Play play = Play.Start();
        Assert.Equal(requests + 1, AndroidBannerClient.requests);
        Assert.False(AndroidBannerClient.shown);
        play.Round(0);
        Assert.True(AndroidBannerClient.shown);
        // The reload is timed from the banner being shown at game over. At 31 s there is no new
        // request, and at 32.5 s there is one.
        play.Run("wait 31");
        Assert.Equal(requests + 1, AndroidBannerClient.requests);
        play.Run("wait 1.5");
        Assert.Equal(requests + 2, AndroidBannerClient.requests);
        // Forty seconds on the start screen bring exactly one more request, and the banner stays
        // hidden there.
        play.Run("button GameLogic.OpenStart", "wait 40");
        Assert.Equal(requests + 3, AndroidBannerClient.requests);
        Assert.False(AndroidBannerClient.shown);
        play.Run("button GameLogic.OpenLeaderboard");
        Assert.True(AndroidBannerClient.shown);
    }

    [Fact]
    public void TheFpsCounterShowsFramesPerSecondAndMillisecondsPerFrame()
    {
        Play play = Play.Start();
        string[] lines = ((Fps)play.scene.scripts["Fps"]).fpsText.text.Split('\n');
        Assert.Equal("60", lines[0]);
        // The second line is milliseconds per frame with one decimal digit.
        Assert.Matches(@"^\d+\.\d$", lines[1]);
    }

    [Fact]
    public void TheColourPickerFollowsThePointerAndClosesAfterFinish()
    {
        Play play = Play.Start();
        ColorPicker picker = play.scene.colorPicker;
        play.game.OpenColors();
        picker.Open("Ball", new Color(1, 0, 0, 0.5f));
        Assert.Equal("Ball color", picker.titleText.text);
        // Without a third argument set to true, the alpha control stays hidden.
        Assert.False(picker.alpha.gameObject.activeSelf);
        Assert.Equal(new Color(1, 0, 0, 0.5f), picker.final.color);
        Assert.Equal(new Vector2(600, 600), picker.boxHandle.anchoredPosition);
        play.Run("down 400 900");
        // A press at 400,900 puts hsva.g and hsva.b at 0.5. Dragging far out of the box clamps
        // them to 1 and 0.
        picker.BoxDown();
        Assert.Equal((0.5f, 0.5f), (picker.hsva.g, picker.hsva.b));
        play.Run("drag 2000 0");
        Assert.Equal((1f, 0f), (picker.hsva.g, picker.hsva.b));
        picker.BoxUp();
        // After BoxUp, further drags no longer move the box values.
        play.Run("drag 790 750");
        Assert.Equal((1f, 0f), (picker.hsva.g, picker.hsva.b));
        picker.HueDown();
        picker.HueUp();
        // HueDown and HueUp with the pointer at 790,750 set the hue to 0.25.
        Assert.Equal(0.25f, picker.hsva.r);
        picker.Open("Pad", Color.white, true);
        play.Run("drag 920 900");
        picker.AlphaDown();
        // With alpha shown, a press at 920,900 sets alpha to 0.5.
        Assert.Equal(0.5f, picker.final.color.a);
        picker.Finish();
        play.Run("up 920 900", "wait 0.15");
        // After Finish, the picker is done and not canceled. It stays active at 0.15 s and is
        // inactive by 0.25 s.
        Assert.True(picker.done && !picker.canceled && picker.gameObject.activeSelf);
        play.Run("wait 0.1");
        Assert.False(picker.gameObject.activeSelf);
        picker.Open("Gem", Color.white);
        picker.Cancel();
        play.Run("wait 0.1");
        // Reopening 0.1 s after a cancel keeps the picker open 0.3 s later, so the earlier cancel
        // does not close the new one.
        picker.Open("Gem", Color.white);
        play.Run("wait 0.3");
        Assert.True(picker.gameObject.activeSelf);
        picker.Cancel();
        Assert.True(picker.done && picker.canceled);
    }

    [Fact]
    public void TheBackgroundEasesToTheColourInARoundAndTo60PercentOfItOutside()
    {
        Play play = Play.Start();
        Color color = new Color(1, 0.5f, 0);
        play.game.SetBGColor(color);
        play.Run("wait 1");
        // Outside a round the background eases to 60% of the colour within one second, and inside
        // a round to the full colour.
        Assert.Equal((color * 0.6f).ToString(), play.game.cam.backgroundColor.ToString());
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame", "wait 1");
        Assert.Equal(color.ToString(), play.game.cam.backgroundColor.ToString());
    }

    [Fact]
    public void ExtrasAndColoursOpenWindowFiveAndClosingColoursSavesTheName()
    {
        Play play = Play.Start();
        play.Run("button GameLogic.OpenExtras", "wait 0.5");
        // OpenExtras opens the Extras and Colors windows together. OpenColors from the start
        // screen gives the same pair.
        Assert.Equal("Extras Colors", play.OpenWindows());
        play.Run("button GameLogic.OpenStart", "button GameLogic.OpenColors", "wait 0.5");
        Assert.Equal("Extras Colors", play.OpenWindows());
        play.game.playerName = "zed";
        play.Run("button GameLogic.CloseColors", "wait 0.5");
        Assert.Equal("Start", play.OpenWindows());
        // CloseColors writes playerName to the cfg file as a BinaryWriter string, so ReadString
        // gets it back.
        using (BinaryReader reader = new BinaryReader(File.OpenRead(ConfigFile.filePath)))
        {
            Assert.Equal("zed", reader.ReadString());
        }
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        play.Run("button GameLogic.QuitGame");
        // The handler is removed right after the call so later tests do not set this local.
        Application.quitting -= onQuit;
        Assert.True(quit);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // OpenStorePage writes "[open] " and the store address to the console. The console is
        // restored before the assertion so a failure still reports normally.
        play.Run("button GameLogic.OpenStorePage");
        Console.SetOut(console);
        Assert.StartsWith("[open] https://play.google.com/store/apps/details?id=", output.ToString());
    }
}
