/*
 * Drives whole games through Play against a score server that can be switched on or off and seeded
 * with registrations and scores through Play.Post. Each test then checks the visible state of the
 * game over, leaderboard and error popup screens. Posts made under the local device identifier
 * count as this machine's. Posts made under "another device" count as a second machine's, which is
 * how the tests set up names and scores owned elsewhere.
 */
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
    /// <summary>
    /// The game should accept a registration or upload made under this identifier as this machine's
    /// own, and refuse it when the owner posted under "another device".
    /// </summary>
    private static string device = SystemInfo.deviceUniqueIdentifier;

    [Fact]
    public void ARegisteredNameIsSavedUploadsTheBestAndIsReadAtTheNextStart()
    {
        Play.Server(true);
        Play play = Play.Start();
        GameOverScreen over = play.game.gameOverScreen;
        play.Round(2);
        // A one-letter name leaves the done button hidden; a long mixed-case name is kept
        // lowercased and cut to its first twelve letters, so "AliceInWonderland" becomes
        // "aliceinwonde".
        play.Run("button GameOverScreen.EnterName", "type A", "wait 0.1");
        Assert.False(over.enterNameDoneButton.activeSelf);
        play.Run("button GameOverScreen.EnterName", "type AliceInWonderland", "wait 0.1");
        Assert.Equal("aliceinwonde", play.game.playerName);
        Assert.True(over.enterNameDoneButton.activeSelf);
        play.Run("button GameOverScreen.Register", "wait 0.1");
        Assert.True(play.game.playerRegistered);
        Assert.True(over.leaderboardButton.activeSelf);
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1");
        Assert.Equal("1. aliceinwonde 2", Row(play, 0));
        // A fresh Play that has not been given a name must read back both the saved name and the
        // registered flag.
        Play next = new Play();
        Assert.Equal("aliceinwonde", next.game.playerName);
        Assert.True(next.game.playerRegistered);
    }

    [Theory]
    [InlineData("bob", true, GameLogic.errorMsgNameTaken)]
    [InlineData("al1ce", true, GameLogic.errorMsgNameError)]
    [InlineData("a", true, GameLogic.errorMsgNameInput)]
    [InlineData("alice", false, GameLogic.errorMsgNoConnection)]
    public void ARefusedRegistrationShowsWhyAndBringsTheRegisterButtonBack(string name, bool server, string message)
    {
        Play.Server(server);
        // "bob" is taken beforehand by another device, so the first row fails on ownership. The
        // other rows expect a digit, a one-letter name and a missing server each to give their own
        // message.
        Play.Post("Register.php", "bob", "another device");
        Play play = Play.Start();
        play.Round(0);
        play.Run("button GameOverScreen.EnterName", "type " + name, "wait 0.1", "button GameOverScreen.Register", "wait 0.1");
        Assert.Equal(message, play.game.errorPopupText.text);
        Assert.True(play.game.errorPopup.activeSelf);
        Assert.True(play.game.gameOverScreen.enterNameButton.activeSelf);
        Assert.False(play.game.playerRegistered);
    }

    [Fact]
    public void ANewBestIsUploadedAndAnotherDevicesNameAsksToRegisterAgain()
    {
        Play.Server(true);
        Play.Post("Register.php", "alice", device);
        Play.Post("Register.php", "bob", "another device");
        Play play = Play.Start("alice");
        play.Round(3);
        Assert.True(play.game.gameOverScreen.leaderboardButton.activeSelf);
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1");
        Assert.Equal("1. alice 3", Row(play, 0));
        // On this machine, "bob" belongs to another device, so its upload after a round must be
        // refused with the mismatch message. The registration is then dropped and the enter-name
        // button comes back.
        play = Play.Start("bob");
        play.Round(1);
        Assert.Equal(GameLogic.errorMsgScoreMismatch, play.game.errorPopupText.text);
        Assert.False(play.game.playerRegistered);
        Assert.True(play.game.gameOverScreen.enterNameButton.activeSelf);
    }

    [Fact]
    public void WithoutTheServerAnUploadWarnsOnceAndOffersARetry()
    {
        Play.Server(false);
        Play play = Play.Start("alice");
        play.Round(1);
        Assert.Equal(GameLogic.errorMsgScoreSend, play.game.errorPopupText.text);
        Assert.True(play.game.gameOverScreen.uploadScoreButton.activeSelf);
        // The tap at (10, 10) closes the popup. The later round must not show the upload warning
        // again, although the retry button stays, and a manual send must show the warning once
        // more.
        play.Run("down 10 10", "up 10 10", "wait 0.5");
        play.Round(2);
        Assert.False(play.game.errorPopup.activeSelf);
        Assert.True(play.game.gameOverScreen.uploadScoreButton.activeSelf);
        play.Run("button GameOverScreen.SendScore", "wait 0.1");
        Assert.True(play.game.errorPopup.activeSelf);
    }

    [Fact]
    public void TheLeaderboardPagesOnAndFindsTheHighlightedPlayer()
    {
        Play.Server(true);
        // Twenty players score 100 down to 81, and alice ties playerp at 85 but ranks after it, as
        // 17th. The assertions expect rank 15 to open page 2, so a page shows fourteen rows, and
        // page 2 ends at rank 21, in its seventh row.
        for (int i = 0; i < 20; i++)
        {
            Play.Post("UploadScore.php", "player" + (char)('a' + i), "another device", 100 - i);
        }
        Play.Post("UploadScore.php", "alice", device, 85);
        Play play = Play.Start("alice");
        LeaderboardScreen board = play.game.leaderboardScreen;
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1", "button LeaderboardScreen.PrevPage", "wait 0.1");
        Assert.Equal("1 1. playera 100", board.pageText.text + " " + Row(play, 0));
        play.Run("button LeaderboardScreen.NextPage", "wait 0.1");
        Assert.Equal("2 15. playero 86", board.pageText.text + " " + Row(play, 0));
        Assert.Equal("21. playert 81", Row(play, 6));
        Assert.Null(board.entries[7].nameText.text);
        // PrevPage on page 1 stays there. The find button then jumps to alice's page, where rank
        // 17 is its third row and the only one tinted green. A second press returns to page 1.
        play.Run("button LeaderboardScreen.PrevPage", "button LeaderboardScreen.PushLeftButton", "wait 0.1");
        Assert.Equal("2 Page 1 17. alice 85", board.pageText.text + " " + board.findButtonText.text + " " + Row(play, 2));
        Assert.Equal(new Color(0, 1, 0, 0.3f), board.entries[2].bg.color);
        Assert.Equal(Color.clear, board.entries[1].bg.color);
        play.Run("button LeaderboardScreen.PushLeftButton", "wait 0.1");
        Assert.Equal("1 Find me", board.pageText.text + " " + board.findButtonText.text);
    }

    [Fact]
    public void TheLeaderboardSaysWhenThereIsNoScoreOrNoServerAndRefetchesAfterAnUpload()
    {
        Play.Server(true);
        Play.Post("Register.php", "alice", device);
        Play play = Play.Start("alice");
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1", "button LeaderboardScreen.PushLeftButton", "wait 0.1");
        Assert.Equal("No score yet.", play.game.errorPopupText.text);
        Play.Post("UploadScore.php", "bob", "another device", 5);
        // Reopening the board after bob's upload still shows no rows, so the list is not fetched
        // again. Only the upload of alice's own score makes it refresh.
        play.Run("button GameLogic.OpenStart", "button GameLogic.OpenLeaderboard", "wait 0.1");
        Assert.Null(play.game.leaderboardScreen.entries[0].nameText.text);
        play.Round(7);
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1");
        Assert.Equal("1. alice 7", Row(play, 0));
        Play.Server(false);
        play = Play.Start();
        play.Run("button GameLogic.OpenLeaderboard", "wait 0.1");
        Assert.Equal(GameLogic.errorMsgNoConnection, play.game.errorPopupText.text);
    }

    /// <summary>
    /// Formats one leaderboard row as rank, name and points joined by spaces, for example "1. alice
    /// 7".
    /// </summary>
    private static string Row(Play play, int index)
    {
        LeaderboardEntry row = play.game.leaderboardScreen.entries[index];
        return row.spotText.text + " " + row.nameText.text + " " + row.pointsText.text;
    }
}
