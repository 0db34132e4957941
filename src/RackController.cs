/*
 * Manages the player's letter rack and the tiles placed on the board. InitializeBoardSize selects
 * the prefab, rack grid and board container for the board size. FillRack spawns the tiles through
 * end-of-frame coroutines; on 15x21 boards the rack is split into two grids, with four tiles on
 * the first. Two lists are kept: rackTiles for tiles owned by the rack, including dragged ones,
 * and rackTilesOnBoard for placed tiles. RackTile instances call back into AddRackTile,
 * RemoveRackTile, ShowScore and SettleRackTiles as they are dragged. Board letters from earlier
 * turns are rebuilt as fixed tiles or as temporary tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MivoNor.Utils;
using System;

public class RackController : MonoBehaviour
{
    public int rackCount = 7;

    public GameObject rackTilePrefab_15x15;
    public GameObject rackTilePrefab_15x21;
    public UIGrid rackParent_15x15;
    public UIGrid rackParent_15x21;
    public UIGrid rackParent_15x21_2;
    /// <summary>
    /// This is the grid that new or returning tiles join. For 15x21 boards, AddToTiles and
    /// RackTile.GoBackToRack switch it between the two grids.
    /// </summary>
    public UIGrid rackParent_Current;
    /// <summary>
    /// A tile placed on the board stays in this list, and so also appears in rackTilesOnBoard,
    /// until RemoveTilesFromRack takes it out.
    /// </summary>
    public List<RackTile> rackTiles;
    public List<RackTile> rackTilesOnBoard = new List<RackTile>();
    public RackTile currentWildTile;

    public Transform boardContainer_15x15;
    public Transform boardContainer_15x21;
    public Transform boardContainer_Current;

    private GameObject m_RackPrefab;

    private List<RackTile> dualTiles = new List<RackTile>();
    /// <summary>
    /// Index into rackTilesOnBoard of the tile showing the word score, or -1 when no scoring tile
    /// was found.
    /// </summary>
    private int activatedScoringIndex = -1;

    /// <summary>
    /// Starts at 0 and records the active turn whose shared rack was last spawned, so FillRack does
    /// not add the same tiles twice in one turn.
    /// </summary>
    private int lastFilledTurnNumber;

    private Vector3 upperGridEmelentStartPosition = Vector3.zero;
    private Vector3 lowerGridEmelentStartPosition = Vector3.zero;

    public Color32 white;
    public Color32 black;

    /// <summary>
    /// Running depth counter that RackTile.SetDepth raises by 7 for each tile, so later tiles draw
    /// above earlier ones.
    /// </summary>
    public int maxTileDepth;

    public GamePlayManager gameplayManager;

    public void InitializeBoardSize(GameData.BoardSize boardSize)
    {
        if(boardSize == GameData.BoardSize.size_15x15)
        {
            m_RackPrefab = rackTilePrefab_15x15;
            rackParent_Current = rackParent_15x15;
            boardContainer_Current = boardContainer_15x15;
        }
        else
        {
            m_RackPrefab = rackTilePrefab_15x21;
            rackParent_Current = rackParent_15x21;
            boardContainer_Current = boardContainer_15x21;
        }
    }

    public void FillRack()
    {
        Game game = gameplayManager.currentGame;
        int playerIndex = game.GetPlayerIndex();

        Player playerData = game.playerData[playerIndex];
        // If the player's own turn is the active one and was not a skip, the rack is rebuilt from
        // that player's turnRack. This branch does not update lastFilledTurnNumber.
        if(playerData.turnNumber == game.activeTurnNumber && playerData.turnAction != "SKIP")
        {
            if(gameplayManager.currentGame.playerData[playerIndex].turnRack != null)
            {
                foreach(int index in gameplayManager.currentGame.playerData[playerIndex].turnRack)
                {
                    AddTileToRackByIndex(index, gameplayManager.currentGame.playerData[playerIndex].turnRack.Count);
                }
            }
            
        }
        else
        {
            // Example: activeTurnNumber 5 with lastFilledTurnNumber already 5 returns early, so
            // the grid is not repositioned either.
            if(gameplayManager.currentGame.activeTurnNumber == lastFilledTurnNumber)
            {

                return;
            }
            else
            {
                lastFilledTurnNumber = gameplayManager.currentGame.activeTurnNumber;
                foreach(int index in gameplayManager.currentGame.rack)
                {
                    AddTileToRackByIndex(index, gameplayManager.currentGame.rack.Count);
                }
            }
        }
        StartCoroutine(AdjustGrid());
    }

    IEnumerator AdjustGrid()
    {
        yield return new WaitForEndOfFrame();
        rackParent_Current.Reposition();
    }

    void AddTileToRackByIndex(int index, int maximum)
    {
        // The tile is created one frame later, not during this call.
        StartCoroutine(AddToTiles(index));
    }

    IEnumerator AddToTiles(int index)
    {
        yield return new WaitForEndOfFrame();

        if (gameplayManager.currentGame.boardSize == "15x21")
        {
            rackParent_Current = rackParent_15x21;

            // NGUITools.AddChild parents each tile at once, so tiles created one after another see
            // the growing count. With 7 tiles, the first four go to the upper grid and the last
            // three to the lower one.
            if (rackParent_15x21.GetChildList().Count >= 4)
            {
                rackParent_Current = rackParent_15x21_2;
            }
        }

        GameObject go = NGUITools.AddChild(rackParent_Current.gameObject, m_RackPrefab);
        go.name = "rackTile_" + index;
        RackTile rackTile = go.GetComponent<RackTile>();
        // The index selects both the displayed letter and its score from Alphabets.alphabets.
        rackTile.SetLetter(Alphabets.alphabets[index].alphabet, Alphabets.alphabets[index].score);
        // Owner and turn number are stamped here so FixRackTilesToBoard and RemoveTilesFromRack
        // can pick out the current player's tiles.
        rackTile.rackLetter.owner = gameplayManager.currentGame.GetPlayerIndex();
        rackTile.rackLetter.turnNumber = gameplayManager.currentGame.activeTurnNumber;
        rackTile.SetDepth();
        rackTiles.Add(rackTile);

        if (gameplayManager.currentGame.boardSize == "15x21")
        {
            rackParent_15x21.Reposition();
            rackParent_15x21_2.Reposition();
        }
    }

    //Clears Rack
    public void ClearRack()
    {
        // Entries that are already destroyed are skipped; the list is emptied in any case.
        if (rackTiles == null) return;
        for (int i = 0; i < rackTiles.Count; i++)
        {
            if (rackTiles[i] != null)
                Destroy(rackTiles[i].gameObject);
        }
        rackTiles.Clear();
    }

    public void FixRackTilesToBoard()
    {
        // Only tiles owned by the current player index are locked; other placed tiles are left
        // unchanged.
        for (int i = 0; i < rackTilesOnBoard.Count; i++)
            if (rackTilesOnBoard[i].rackLetter.owner == gameplayManager.currentGame.GetPlayerIndex())
                rackTilesOnBoard[i].FixToBoard();
    }

    public void RemoveTilesFromRack()
    {
        // Placed tiles leave rackTiles but stay in rackTilesOnBoard, and their objects are not
        // destroyed.
        for (int i = 0; i < rackTilesOnBoard.Count; i++)
        {
            if (rackTilesOnBoard[i].rackLetter.owner == gameplayManager.currentGame.GetPlayerIndex())
                rackTiles.Remove(rackTilesOnBoard[i]);
        }
    }

    public void AddRackTile(RackTile rTile)
    {
        rackTilesOnBoard.Add(rTile);
    }

    public void RemoveRackTile(RackTile rTile)
    {
        rackTilesOnBoard.Remove(rTile);
    }

    public void ShowScore()
    {
        for (int i = 0; i < rackTilesOnBoard.Count; i++)
        {
            rackTilesOnBoard[i].ShowScore(false);
        }

        // With nothing placed, all badges were already hidden above. With tiles placed, a word
        // score of 0 keeps them all hidden.
        if (rackTilesOnBoard.Count > 0)
        {
            if (gameplayManager.word.score != 0)
                ActivateScoringLetter();
            else
                DeactivateScoringLetter();
        }
    }

    private void ActivateScoringLetter()
    {
        activatedScoringIndex = -1;

        for (int i = 0; i < rackTilesOnBoard.Count; i++)
        {
            // If several tiles are marked as scoring, each shows the score and the index ends on
            // the last of them. SetDepth lifts the badge tile above the others.
            if (rackTilesOnBoard[i].rackLetter.isScoringTile)
            {
                rackTilesOnBoard[i].ShowScore(true, gameplayManager.word.score);
                activatedScoringIndex = i;
                rackTilesOnBoard[i].SetDepth();
            }
            else
                rackTilesOnBoard[i].ShowScore(false);
        }
    }

    public void UpdateScore()
    {
        // Depends on ActivateScoringLetter having found a scoring tile; with the index at -1 the
        // list indexer throws.
        rackTilesOnBoard[activatedScoringIndex].ShowScore(true, gameplayManager.word.score);
    }

    private void DeactivateScoringLetter()
    {
        for (int i = 0; i < rackTilesOnBoard.Count; i++)
        {
            rackTilesOnBoard[i].ShowScore(false);
        }
    }

    /// <summary>
    /// Coroutine that waits 0.01 s per tile, so 7 tiles take at least about 0.07 s. Every tile that
    /// is not fixed and not already under a rack grid goes back to the rack. Deactivating the tile
    /// around Remove and GoBackToRack hides it while it is detached and reparented.
    /// </summary>
    public IEnumerator ClearRackTiles()
    {
        if (gameplayManager.currentGame.boardSize == "15x15")
        {
            for (int i = 0; i < rackTiles.Count; i++)
            {
                yield return new WaitForSeconds(0.01f);

                if (!rackTiles[i].isFixedOnBoard && rackTiles[i].transform.parent != rackParent_Current.transform)
                {
                    rackTiles[i].gameObject.SetActive(false);
                    rackTiles[i].Remove();
                    rackTiles[i].GoBackToRack();
                    rackTiles[i].gameObject.SetActive(true);
                }
            }

            // Settling also touches the 15x21 grids, even on a 15x15 board.
            rackParent_Current.Reposition();
            SettleRackTiles();
        }
        else
        {
            for (int i = 0; i < rackTiles.Count; i++)
            {
                yield return new WaitForSeconds(0.01f);

                // On 15x21 boards, a tile counts as already in the rack if it is under either
                // grid.
                if (!rackTiles[i].isFixedOnBoard
                    && rackTiles[i].transform.parent != rackParent_15x21.transform
                    && rackTiles[i].transform.parent != rackParent_15x21_2.transform)
                {
                    rackTiles[i].gameObject.SetActive(false);
                    rackTiles[i].Remove();
                    rackTiles[i].GoBackToRack();
                    rackTiles[i].gameObject.SetActive(true);
                }
            }

            // This branch uses a shorter settle delay and no direct Reposition; CompleteSettlement
            // repositions both grids.
            SettleRackTiles(0.02f);
        }
    }

    public List<int> GetRackLetters()
    {
        List<int> letters = new List<int>();

        // Letters are turned back into alphabet indexes, the same form FillRack consumes, in
        // rackTiles order, so placed tiles not yet removed are included.
        foreach (var rackTile in gameplayManager.rackController.rackTiles)
        {
            letters.Add(Alphabets.GetAlphabetIndexByLetter(rackTile.rackLetter.letter));
        }

        return letters;
    }

    public void WipeBoard()
    {
        // Only placed tiles are destroyed; the word state is reset afterwards so it no longer
        // holds their letters.
        for (int i = 0; i < rackTilesOnBoard.Count; i++)
            Destroy(rackTilesOnBoard[i].gameObject);

        rackTilesOnBoard.Clear();
        gameplayManager.word.Reset();
    }

    /// <summary>
    /// Rebuilds an existing board letter as a tile that cannot be clicked. Letters owned by the
    /// current player get the orange background, others blue. Won letters from the current player's
    /// own turn number go to the win animation. Letters from the active turn or the one before get
    /// a black font: with active turn 8, turns 8 and 7 are black.
    /// </summary>
    public void CreateFixedTiles(GameBoardLetter letter)
    {
        GameObject go = NGUITools.AddChild(boardContainer_Current.gameObject, m_RackPrefab);
        RackTile rackTile = go.GetComponent<RackTile>();
        go.GetComponent<BoxCollider>().enabled = false;
        rackTile.SetDepth();

        // AttatchOnBoard marks the cell fixed and also adds the tile to rackTilesOnBoard.
        rackTile.AttatchOnBoard(letter);

        gameplayManager.word.lettersOnBoard.Add(letter);
        if (letter.owner == gameplayManager.currentGame.GetPlayerIndex())
        {
            rackTile.ChangeBGSprite("Orange_1");
        }
        else
        {
            rackTile.ChangeBGSprite("Blue_1");
        }

        if (rackTile.rackLetter.won && rackTile.rackLetter.turnNumber == gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex()].turnNumber)
        {
            gameplayManager.gameplayAnimationController.AddToWinTiles(rackTile);
        }

        int activeTurnNo = gameplayManager.currentGame.activeTurnNumber;
        if(rackTile.rackLetter.turnNumber == activeTurnNo || rackTile.rackLetter.turnNumber == (activeTurnNo - 1))
        {
            rackTile.ChangeFontColor(gameplayManager.rackController.black);
        }
    }

    /// <summary>
    /// Unlike CreateFixedTiles, this tile is not attached to the cell, not added to the word or to
    /// rackTilesOnBoard, and is returned so the caller keeps it. It is placed at half scale on the
    /// cell's world position.
    /// </summary>
    public RackTile CreateTempTiles(GameBoardLetter letter)
    {
        GameObject go = NGUITools.AddChild(boardContainer_Current.gameObject, m_RackPrefab);
        RackTile rackTile = go.GetComponent<RackTile>();
        go.GetComponent<BoxCollider>().enabled = false;
        rackTile.SetDepth();

        if (letter.owner == gameplayManager.currentGame.GetPlayerIndex())
        {
            rackTile.ChangeBGSprite("Orange_1");
        }
        else
        {
            rackTile.ChangeBGSprite("Blue_1");
        }

        go.transform.position = gameplayManager.gridCreator.tiles[letter.rowIndex, letter.columnIndex].transform.position;
        rackTile.rackLetter.rowIndex = letter.rowIndex;
        rackTile.rackLetter.columnIndex = letter.columnIndex;
        rackTile.letterLabel.text = letter.letter.ToString();
        rackTile.topScoreLabel.text = letter.score.ToString();
        rackTile.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        rackTile.ChangeFontColor(gameplayManager.rackController.black);
        

        return rackTile;
    }

    void FindDualTiles()
    {
        dualTiles.Clear();

        for (int i = 0; i < rackTilesOnBoard.Count; i++)
        {
            for (int j = 0; j < rackTilesOnBoard.Count; j++)
            {
                // Collects tiles that share a row and column with another placed tile. Each tile
                // adds its first match, so two tiles on one cell add both.
                if (rackTilesOnBoard[i].rackLetter.rowIndex == rackTilesOnBoard[j].rackLetter.rowIndex
                    && rackTilesOnBoard[i].rackLetter.columnIndex == rackTilesOnBoard[j].rackLetter.columnIndex
                    && rackTilesOnBoard[i] != rackTilesOnBoard[j])
                {
                    dualTiles.Add(rackTilesOnBoard[j]);
                    break;
                }
            }
        }


    }

    public void SettleRackTiles(float waitTime = 0.1f)
    {
        StartCoroutine(CompleteSettlement(waitTime));
    }

    /// <summary>
    /// After the delay, moves at most one tile between the two 15x21 grids. A tile moving down
    /// takes the lower grid's first child position; a tile moving up is put 5 units right of the
    /// upper grid's last child. Example: upper 5 and lower 2 become 4 and 3; upper 3 and lower 2
    /// become 4 and 1.
    /// </summary>
    IEnumerator CompleteSettlement(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        if (rackParent_15x21.GetChildList().Count > 4)
        {
            rackParent_15x21.GetChild(rackParent_15x21.GetChildList().Count - 1).transform.SetParent(rackParent_15x21_2.transform);
            rackParent_15x21_2.GetChild(rackParent_15x21_2.GetChildList().Count - 1).transform.localPosition = rackParent_15x21_2.GetChild(0).transform.localPosition;
        }
        else if (rackParent_15x21.GetChildList().Count < 4 && rackParent_15x21_2.GetChildList().Count > 0)
        {
            rackParent_15x21_2.GetChild(0).transform.SetParent(rackParent_15x21.transform);
            rackParent_15x21.GetChild(0).transform.localPosition = rackParent_15x21.GetChild(rackParent_15x21.GetChildList().Count - 1).transform.localPosition + new Vector3(5f, 0, 0);
        }

        rackParent_15x21.Reposition();
        rackParent_15x21_2.Reposition();
        yield return null;
    }
}
