/*
 * Serializable summary of one finished match against an opponent.
 */
using System;
using UnityEngine;

[Serializable]
public class CompletedGameCardModel
{
    public bool won;
    public string opponentId;
    public string opponentName;
    public bool ranked;
    public bool dictionary;
    public bool boardSize;
}
