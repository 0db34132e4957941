/*
 * One tile on the board: its letter, score, grid position, turn, owner, and challenge and win
 * flags. The neighbour fields are NonSerialized grid coordinates filled by AssignNeighbours. Row
 * 3, column 7 gives right 8, left 6, up 2 and down 4, with no clamping at the board edges.
 */
using System;
using UnityEngine;

[Serializable]
public class GameBoardLetter
{
    public int score;
    [NonSerialized]
    public bool isScoringTile;
    public bool isBlank;
    public string letter = string.Empty;
    public int rowIndex = -1;
    public int columnIndex = -1;
    public int turnNumber;
    public int owner;
    public bool won;
    public bool removedByChallenge;
    [NonSerialized]
    public int rightNeighbourIndex = -1;
    [NonSerialized]
    public int leftNeighbourIndex = -1;
    [NonSerialized]
    public int upNeighbourIndex = -1;
    [NonSerialized]
    public int downNeighbourIndex = -1;

    public void AssignNeighbours()
    {
        rightNeighbourIndex = columnIndex + 1;
        leftNeighbourIndex = columnIndex - 1;
        upNeighbourIndex = rowIndex - 1;
        downNeighbourIndex = rowIndex + 1;
    }
}
