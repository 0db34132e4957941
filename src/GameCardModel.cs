/*
 * Serializable data for one game card: match id, state, settings, players and scores, opponent,
 * whose turn it is and timing.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCardModel
{
    public string challengeId;
    public string challengeState;
    public string gameType;
    public string gameMode;
    public string boardSize;
    public string[] players;
    public int[] playerScores;
    public bool yourTurn;
    public UserModel opponent;
    public long timeSinceLastTurn;
    public long timeRemainingInRound;
}
