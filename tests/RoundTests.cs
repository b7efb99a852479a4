/*
 * Tests of round play that each begin with Play.Start, so every test gets a fresh scene, no
 * leftover cfg file and reset leaderboard flags. They drive the scene through text commands such
 * as "button", "down", "drag", "up", "wait", "hit", "gem" and "fall", then read GameLogic state
 * directly. In every round test, the first NewGame press only opens help and the second starts the
 * round.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests
{
    /// <summary>
    /// A null case means no cfg file is written. A one-letter saved name still counts as
    /// unregistered, while "alice" counts as registered.
    /// </summary>
    [Theory]
    [InlineData(null, false)]
    [InlineData("a", false)]
    [InlineData("alice", true)]
    public void StartReadsTheSavedNameAndOpensTheStartWindowAlone(string saved, bool registered)
    {
        Play play = Play.Start(saved);
        GameOverScreen over = play.game.gameOverScreen;
        Assert.Equal(saved ?? "", play.game.playerName);
        Assert.Equal(registered, play.game.playerRegistered);
        // The two game-over buttons are exclusive: registered players see the leaderboard button,
        // others see the enter-name button.
        Assert.Equal(registered, over.leaderboardButton.activeSelf);
        Assert.Equal(!registered, over.enterNameButton.activeSelf);
        Assert.Equal("Start", play.OpenWindows());
    }

    [Fact]
    public void NewGameShowsHelpFirstThenStartsARound()
    {
        Play play = Play.Start();
        play.Run("button GameLogic.NewGame");
        Assert.True(play.game.windowHelp.activeSelf);
        // After the first press no ball exists yet, so the round has not started.
        Assert.False(play.game.ball);
        play.Run("button GameLogic.NewGame", "wait 0.5");
        Assert.Equal(new Vector2(0, 5), (Vector2)play.game.ball.transform.position);
        Assert.Equal("0 0", play.game.pointNum.text.text + " " + play.game.padNum.text.text);
        Assert.Equal("InGame", play.OpenWindows());
        Assert.Equal(1, play.game.gameSpeed);
        Assert.Equal(new Vector2(0, -6), Physics2D.gravity);
        // The ball is still at its spawn point after 0.5 s, but 0.2 s later it has dropped under
        // the (0, -6) gravity.
        play.Run("wait 0.2");
        Assert.True(play.game.ball.transform.position.y < 5);
    }

    [Fact]
    public void DraggingMakesPadsAtMostTenUnitsLongFacingThePointer()
    {
        Play play = Play.Start();
        // Pressing at 540,960 maps to the world origin. Dragging 1460 pixels to the right would
        // give more than ten units, so the length is capped at 10.
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame", "down 540 960", "drag 2000 960");
        Pad first = play.game.draggedPad;
        Assert.Equal(new Vector2(0, 0), (Vector2)first.transform.position);
        Assert.Equal(10, first.smesh.length, 4);
        Assert.Equal(10, first.end.localPosition.x, 4);
        // A drag 192 pixels straight up gives length 2 and turns the pad to face (0, 1).
        play.Run("drag 540 1152");
        Assert.Equal(2, first.smesh.length, 4);
        Assert.Equal(new Vector2(0, 1).ToString(), ((Vector2)(first.transform.localRotation * new Vector3(1, 0))).ToString());
        // A second press while the first pad is still being dragged breaks it.
        play.Run("down 540 960");
        Assert.True(first.broken);
        play.Run("up 540 1152");
        Pad second = play.game.activePad;
        play.Run("down 100 100", "up 200 100");
        Assert.True(second.broken);
        // Three pads were made in all. After 0.3 s only the last one is left.
        Assert.Equal("3", play.game.padNum.text.text);
        play.Run("wait 0.3");
        Assert.Single(Object.FindObjectsOfType<Pad>());
    }

    [Fact]
    public void HittingAPadBreaksItAndSetsTheBallSpeedFromTheGameSpeed()
    {
        Play play = Play.Start();
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame", "wait 1", "down 300 300", "up 800 300");
        // Setting 49 points and then calling AddPoint gives 50 points. At that score, the expected
        // speed after a pad hit is 24 × 1.25 = 30.
        play.game.points = 49;
        play.game.AddPoint();
        Pad pad = play.game.activePad;
        play.Run("hit");
        Assert.True(pad.broken);
        Assert.Equal(24 * 1.25f, Vector2.Distance(play.game.ball.rigidbody.velocity, new Vector2(0, 0)), 3);
        // A pad hit colours the particles red, and a wall hit colours them like the ball. The two
        // hits together leave two particles.
        Assert.Equal(Color.red, play.game.hitParticles.startColor);
        play.Run("wall");
        Assert.Equal(play.game.ball.visual.color, play.game.hitParticles.startColor);
        Assert.Equal(2, play.game.hitParticles.particleCount);
    }

    [Fact]
    public void GemsSpawnEightUnitsFromTheBallAtMostSevenAndAddAPointWhenPassed()
    {
        Play play = Play.Start();
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame");
        GameLogic.PointSpot spot = new GameLogic.PointSpot(new Vector2(0, 0));
        // Occupy refuses a ball 7.9 units away and accepts one 8 units away. The point it creates
        // is destroyed so it does not count toward the totals checked later.
        Assert.False(spot.Occupy(new Vector2(0, 7.9f)));
        Assert.True(spot.Occupy(new Vector2(0, 8)));
        Object.Destroy(spot.point.gameObject);
        play.Run("wait 0.9");
        Assert.Empty(Object.FindObjectsOfType<Point>());
        // No gems exist 0.9 s into the round, and after 20 s the count stops at seven.
        play.Run("wait 20");
        Assert.Equal(7, Object.FindObjectsOfType<Point>().Length);
        play.Run("gem");
        Assert.Equal("1", play.game.pointNum.text.text);
        Assert.Equal(1.01f, play.game.gameSpeed, 4);
        // The passed gem has its collider turned off. It is still there 0.15 s later, gone by 0.2
        // s, and replaced so the count is back to seven.
        Point passed = Object.FindObjectsOfType<Point>().Single(p => !p.collider.enabled);
        play.Run("wait 0.15");
        Assert.True(passed);
        play.Run("wait 0.05");
        Assert.False(passed);
        Assert.Equal(7, Object.FindObjectsOfType<Point>().Length);
    }

    [Fact]
    public void TheBallIsPutBackInsideTheSidesAndTopButNotTheBottom()
    {
        Play play = Play.Start();
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame");
        Transform ball = play.game.ball.transform;
        Vector2 min = play.game.boundsMin;
        Vector2 max = play.game.boundsMax;
        ball.position = new Vector3(max.x + 1, max.y + 1);
        play.Run("wait 0.01");
        // A ball past the top-right corner is put back 0.63 units inside on both axes.
        Assert.Equal(new Vector2(max.x - 0.63f, max.y - 0.63f), (Vector2)ball.position);
        ball.position = new Vector3(min.x - 1, min.y - 1);
        play.Run("wait 0.01");
        // Below the bottom, only x is corrected; y stays at min.y - 1, so the ball can leave
        // through the bottom.
        Assert.Equal(new Vector2(min.x + 0.63f, min.y - 1), (Vector2)ball.position);
    }

    [Fact]
    public void FallingEndsTheRoundAndComparesItWithTheBest()
    {
        Play play = Play.Start();
        GameOverScreen over = play.game.gameOverScreen;
        play.Run("button GameLogic.NewGame", "button GameLogic.NewGame", "wait 3", "down 300 300", "up 500 300", "gem", "fall");
        Assert.False(play.game.ball);
        Assert.Empty(Object.FindObjectsOfType<Point>());
        Assert.Empty(Object.FindObjectsOfType<Pad>());
        Assert.True(play.game.windowGameOver.activeSelf);
        Assert.Equal("1 1", over.pointsText.text + " " + over.padsText.text);
        // The first round has no best to compare with, so one point shows "+1" in green and the
        // pads difference is hidden.
        Assert.Equal("+1", over.pointsDiffText.text);
        Assert.Equal(Color.green, over.pointsDiffText.color);
        Assert.False(over.padsDiffText.gameObject.activeSelf);
        play.Round(0);
        // Zero points against a best of one shows "-1" in red.
        Assert.Equal("-1", over.pointsDiffText.text);
        Assert.Equal(Color.red, over.pointsDiffText.color);
        play.Round(1);
        // Equal points hide the points difference. Zero pads against one shows "-1" in green, so
        // fewer pads counts as better.
        Assert.False(over.pointsDiffText.gameObject.activeSelf);
        Assert.Equal("-1", over.padsDiffText.text);
        Assert.Equal(Color.green, over.padsDiffText.color);
    }
}
