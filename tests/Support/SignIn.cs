// The answers the menu asks for on opening (the app version and the user's stats), from the test's own
// data; set before a signed-in start.
using GameSparks.Core;

public static class SignIn
{
    /// <summary>The server's app version is the game's own; the user's stats are blank.</summary>
    public static Server AnswersMenu(this Server server)
    {
        server.On("GetAppVersion", r => Server.ScriptData(new { AppVersion = GameConstants.serverCodeVersion }));
        server.On("GetUserStats", r => Server.ScriptData(new { userStatsObject = new { userId = r.GetString("userId"), leaderBoardBracket = "3" } }));
        return server;
    }
}
