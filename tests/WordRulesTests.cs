// The rules the game rests on, through the game scene's own board, rack and Word: placements
// refused, the words found and their scores on the boards' bonus squares, the dictionary, and the wrong
// attempts and skips. Ann (u1) plays Bob (u2); squares are "C7,6" (a letter, its row and column).
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class WordRulesTests
{
    [Theory]
    [InlineData("", "", "You have not placed a letter on the board!")]
    [InlineData("", "C3,3", "Invalid Letter Placement!\nOne new letter must be placed next to an existing letter!")]
    [InlineData("", "C3,3 A3,4", "One letter of your first word must cover the middle (POW) tile.")]
    [InlineData("", "C7,7 A7,8 T8,8", "Invalid Letter Placement!\nLetters must be in one straight line!")]
    // A gap between won letters, longer than the new letters' count, in a row and in a column.
    [InlineData("A7,4 T7,5 D7,7 O7,8", "C7,3 G7,9", "Invalid Letter Placement!\nNo spaces allowed between letters!")]
    [InlineData("A4,7 T5,7 D7,7 O8,7", "C3,7 G9,7", "Invalid Letter Placement!\nNo spaces allowed between letters!")]
    [InlineData("C7,6 A7,7 T7,8", "D2,2 O2,3", "Invalid Letter Placement!\nOne new letter must be placed next to an existing letter!")]
    public void PlacementBreakingARuleIsRefused(string board, string drops, string refusal)
    {
        GamePlayManager gpm = Match.Open(Games.Game("c1", "u1", "u2", turn: 2, board: Match.Board(board)), out Server server);
        Match.Drop(drops);
        Assert.Equal(refusal, Match.Tap(gpm.gamePanel_Current.Play));
        Assert.Empty(server.Sent("PlayerTurn"));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    // 15x15: C on a double letter, on a triple letter; a bonus under a won letter is spent.
    [InlineData("15x15", "", "C7,4 A7,5 T7,6 S7,7", "Play \"CATS\" scoring 11?")]
    [InlineData("15x15", "", "C4,7 A5,7 T6,7 S7,7", "Play \"CATS\" scoring 15?")]
    [InlineData("15x15", "C7,4 A7,5 T7,6 S7,7", "A8,4 T9,4", "Play \"CAT\" scoring 6?")]
    // The main word, then each new letter's cross word.
    [InlineData("15x15", "C7,6 A7,7 T7,8", "A8,6 T8,7", "Play the words AT, CA, AT scoring 9?")]
    // 15x21 (21 squares a row): A on a double word, S on a triple letter; seven letters are a power play.
    [InlineData("15x21", "", "C7,4 A7,5 T7,6 S7,7 D7,8 O7,9 G7,10", "Play \"CATSDOG\" scoring 28 + 40PP?")]
    public void WordsFoundScoreTheirLettersAndBonusSquares(string size, string board, string drops, string confirmation)
    {
        JObject game = Games.Game("c1", "u1", "u2", turn: 2, board: Match.Board(board));
        game["boardSize"] = size;
        GamePlayManager gpm = Match.Open(game, out Server server);
        Match.Drop(drops);
        Assert.Equal(confirmation, Match.Tap(gpm.gamePanel_Current.Play));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    // The dictionary mode checks the words: a wrong one is an attempt, the fourth skips the turn, and at the
    // skip limit it forfeits. The challenge mode plays any word.
    [InlineData("VOID", 0, 0, "Play \"CTA\" scoring 6?", "PlayerTurn WRONG_ATTEMPT")]
    [InlineData("VOID", 3, 0, "If \"CTA\" is invalid, you will forfeit your turn and your score will be zero!", "PlayerTurn SKIP")]
    [InlineData("VOID", 3, 3, "If you are unable to play a valid word, you will forfeit the game.", "UpdateGameTurn SKIP_FORFEIT")]
    [InlineData("CHALLENGE", 0, 0, "Play \"CTA\" scoring 6?", "PlayerTurn PLAYED")]
    public void WrongWordCostsAnAttemptThenTheTurnThenTheGame(string mode, int falseAttempts, int skips, string confirmation, string sent)
    {
        JObject game = Games.Game("c1", "u1", "u2");
        game["gameMode"] = mode;
        game["playerData"][0]["falseAttempt"] = falseAttempts;
        game["playerData"][0]["skips"] = skips;
        GamePlayManager gpm = Match.Open(game, out Server server);
        Match.Drop("C7,7 T7,8 A7,9");
        Assert.Equal(confirmation, Match.Tap(gpm.gamePanel_Current.Play));
        Match.Answer();
        Assert.Equal(new[] { sent }, Match.Turns(server));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WrongAttemptAnswerTellsTheAttemptsLeft()
    {
        JObject game = Games.Game("c1", "u1", "u2");
        GamePlayManager gpm = Match.Open(game, out Server server);
        Match.Drop("C7,7 T7,8 A7,9");
        Match.Tap(gpm.gamePanel_Current.Play);
        Match.Answer();
        game["playerData"][0]["falseAttempt"] = 1;
        GameSparks.Core.GSServer.Push(GameSparks.Core.GSServer.Parse(new JObject
        {
            ["@class"] = ".ScriptMessage", ["extCode"] = "GameUpdate",
            ["data"] = JObject.FromObject(new { messageType = "OpponentPlayed", action = "WRONG_ATTEMPT", owner = "u1", gameId = "c1", game })
        }.ToString()));
        Assert.True(World.Until(() => Show.Popup() != null, 2f));
        Assert.Equal("\"CTA\" is invalid - play another word.\n3 out of 4 attempts left!", World.Find<PopupController>().messageLabel.text);
    }

    [Theory]
    // Passing at the turn-skip limit forfeits; at the round-skip limit it warns that the game may end.
    [InlineData(3, 0, "If you pass this turn, you will forfeit this game. Do you want to continue?", "UpdateGameTurn SKIP_FORFEIT")]
    [InlineData(0, 1, "If both you and your opponent pass this turn, the game will end.\nDo you want to continue?", "PlayerTurn SKIP")]
    public void PassAtASkipLimitWarnsFirst(int skips, int roundSkips, string warning, string sent)
    {
        JObject game = Games.Game("c1", "u1", "u2");
        game["playerData"][0]["skips"] = skips;
        game["roundSkips"] = roundSkips;
        GamePlayManager gpm = Match.Open(game, out Server server);
        Assert.Equal(warning, Match.Tap(gpm.gamePanel_Current.Pass));
        Match.Answer();
        Assert.Equal(new[] { sent }, Match.Turns(server));
        Assert.Empty(Engine.Exceptions);
    }
}
