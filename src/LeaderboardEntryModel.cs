/*
 * One leaderboard row with rank, bracket and player. Also a response pairing a list of rows with a
 * separate player entry.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class LeaderboardEntryModel
{
    public string userId;
    public int rank;
    public string userName;
    public int bracketNumber;
    public UserModel player;
}

public class LeaderboardEntriesResponse
{
    public List<LeaderboardEntryModel> leaderboardEntries;
    public LeaderboardEntryModel playerLeaderboardEntry;
}
