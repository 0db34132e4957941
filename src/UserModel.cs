/*
 * Serializable user data shapes: the core user record with its script data and location. Parent
 * and scriptData wrappers nest a user object, a preferences object or a stats object one level
 * down. UserModel counts two records as equal when their display names compare equal, and ignores
 * every other field.
 */
using UnityEngine;

[System.Serializable]
public class UserModel : System.IEquatable<UserModel>
{
    /// <summary>
    /// Only displayName gets an empty-string default; authToken, userId and leaderBoardBracket
    /// start as null.
    /// </summary>
    public string authToken, displayName = string.Empty;
    public UserScriptData scriptData;
    public string userId, leaderBoardBracket;

    /// <summary>
    /// Uses string.CompareTo, a culture-sensitive comparison, and dereferences both the argument
    /// and its displayName, so neither may be null. Two users with different ids but the same
    /// display name are treated as equal.
    /// </summary>
    public bool Equals(UserModel modelObject)
    {
        bool checkResult = false;

        if (modelObject.displayName.CompareTo(this.displayName) == 0)
        {
            checkResult = true;
        }
        else
        {
            checkResult = false;
        }
        return checkResult;
    }
}

[System.Serializable]
public class UserScriptData
{
    /// <summary>
    /// emailId has no initializer and starts null, unlike the other two strings.
    /// </summary>
    public string emailId, facebookId = string.Empty, profilePicURL = string.Empty;
    public UserLocation location;
    public bool IsResetPassword;
    public bool IsNotificationOn = true;
    public bool IsRemovedAdsPurchased;
    public bool IsFacebookImageUploaded;
    /// <summary>
    /// Only userGameType defaults to 1; userGameMode and userBoardPref start at 0.
    /// </summary>
    public int userGameMode, userGameType = 1, userBoardPref;
    public long invitationsReadTime;
    public int removedAds, purchasedRank, purchasedChallenge, purchasedBoard;
    public int rating = 500; // Start with default rating
}

[System.Serializable]
public class UserLocation
{
    public string city = string.Empty, country = string.Empty;
}

/// <summary>
/// These wrappers match a response nested as scriptData.userObject, scriptData.userPrefsObject or
/// scriptData.userStatsObject.
/// </summary>
public class UserModelParent
{
    public UserModelScriptData scriptData;
}


public class UserModelScriptData
{
    public UserModel userObject;
}


public class UserPrefsParent
{
    public UserScriptDataPrefs scriptData;
}


public class UserScriptDataPrefs
{
    public UserPrefsModel userPrefsObject;
}


public class UserPrefsModel
{
    public int userGameType, userGameMode, userBoardPref;
    public string userId = string.Empty;
}

public class UserStatsParent
{
    public UserScriptDataStats scriptData;
}


public class UserScriptDataStats
{
    public UserStatsModel userStatsObject;
}

public class UserStatsModel
{
    public int gamesLost;
    public int gamesWon;
    public int bestWordScore;
    public string bestScoringWord = string.Empty;
    public string longestWord = string.Empty;
    public string userId = string.Empty;
    public int longestWordScore;
    public int bestGameScore;
    public int totalGamesPlayed;
    public int accumulativeGameScore;
    public int totalWords;
    public int accumulativeScoreEachWord;
    public int totalBingos;
    public int rankedGames;
    public int unrankedGames;
    public int voidGames;
    public int challengedGames;
    public int board15x15;
    public int board15x21;
    public string leaderBoardBracket;
    public int hiddenGames; // Number of games left unfinished by player.
}
