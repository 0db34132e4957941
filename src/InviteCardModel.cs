/*
 * Serializable data for one invite card: match id, settings, opponent and time left.
 */
using System;
using UnityEngine;

[Serializable]
public class InviteCardModel
{
    public string challengeId;
    public string gameType;
    public string gameMode;
    public string boardSize;
    public UserModel opponent;
    public long timeLeft;
}
