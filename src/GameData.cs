/*
 * Plain data for a match: players, pool, rack, and a board kept both as text and as a grid. The
 * constructor fills boardAlphabets with a 15 by 15 grid of Board cells, each holding two empty
 * strings, whatever boardSize says.
 */
using System.Collections.Generic;

public class GameData
{
    public enum BoardSize
    {
        size_15x15,
        size_15x21
    }
    public string gameData;
    public string gameMode;
    public string boardSize;
    public string[] players;
    public List<PlayerData> playerData;
    public int roundStartTime;
    public List<int> pool;
    public int poolCount;
    public List<int> rack;
    public string board;
    public Board[,] boardAlphabets = new Board[15, 15];
    public int activeTurnNumber;
    public GameData()
    {
        for (int i = 0; i < 15; i++)
        {
            for (int j = 0; j < 15; j++)
            {
                boardAlphabets[i, j] = new Board();
            }
        }
    }
}

public class PlayerData
{
    public int falseAttemp;
    public int score;
    public int skips;
    public string turnAction;
    public string turnBoardState;
    public int turnScore;
    public int turnNumber;
    public int turnPlayedTime;

}

public class Board
{
    public string[] alphabets = new string[] { "", "" };
}
