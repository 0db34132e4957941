/*
 * Serializable record of a finished match, with one PlayerType for the winner and one for the
 * loser. Each PlayerType holds the player's id, score, and rating, ranking and rank before and
 * after the match, plus read and ranked-unlock flags.
 */
using System;
using UnityEngine;
using MivoNor.Utils;
using UnityEngine.Networking;
using Facebook.Unity;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

[Serializable]
public class GameRecord
{
    public string challengeId;
    public long date;
    public string gameType;
    public string gameMode;
    public string boardSize;
    public PlayerType winner;
    public PlayerType looser;
    public string winnerId;
    public string outcome;
    public int turnNumber;
    public UserModel opponentData;
}

[Serializable]
public class PlayerType
{
    public string id;
    public int score;
    public int ratingBefore;
    public int ratingAfter;
    public int rankingBefore;
    public int rankingAfter;
    public int rankBefore;
    public int rankAfter;
    public bool read;
    public bool rankedUnlocked;
}
