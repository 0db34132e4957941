/*
 * Validates and scores the tiles a player has just placed on the grid owned by
 * gameplayManager.gridCreator, then passes the result on for submission. AddLetter and
 * RemoveLetter keep lettersInWord and the move direction up to date. CheckPlacementValidity runs
 * its checks in a fixed order and, only if all pass, fills wordList and the running score through
 * AddWordsAndCalculateScore and FindTheWords. SubmitWords reads that wordList, so it relies on an
 * earlier successful check. When the dictionary is in use, invalid words turn the submission into
 * a wrong attempt, a skip or a forfeit instead of raising WordSubmitAttempt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Word : MonoBehaviour {

    /// <summary>
    /// Raised with true and a message once the words are accepted; it is not raised on any
    /// dictionary failure path.
    /// </summary>
    public event Action<bool, string> WordSubmitAttempt;

    public enum Direction
    {
        horizontal,
        vertical
    };

    /// <summary>
    /// Orientation of the current move, set by SetDirection and read by the sorting, line, gap and
    /// scoring steps.
    /// </summary>
    public Direction direction;

    /// <summary>
    /// Tiles placed during the current move; lettersOnBoard holds the tiles that the connection
    /// checks treat as already on the board.
    /// </summary>
    public List<GameBoardLetter> lettersInWord = new List<GameBoardLetter>();
    public List<GameBoardLetter> lettersOnBoard = new List<GameBoardLetter>();
    /// <summary>
    /// Collects every tile of each counted word during scoring, and is used to clear the scoring
    /// flags on those tiles.
    /// </summary>
    public List<GameBoardLetter> lettersOnBoardNotSubmitted = new List<GameBoardLetter>();
    /// <summary>
    /// Scratch list reused by every FindTheWords call, so its contents hold only until the next
    /// call.
    /// </summary>
    public List<GameBoardLetter> tempLetterList = new List<GameBoardLetter>();
    public List<string> wordList = new List<string>();
    public string placementValidtyMessage = string.Empty;
    public int score;
    /// <summary>
    /// Score of each word found in the current scoring pass; score holds their sum.
    /// </summary>
    public List<int> scores = new List<int>();
    private int m_totalScore;
    public bool useDictionary;
    public List<string> listOfWrongWords =  new List<string>();
    public CsvReader dictionaryReader;

    public GamePlayManager gameplayManager;

    /// <summary>
    /// Clears the move's lists but leaves score, scores and direction unchanged.
    /// </summary>
    public void Reset()
    {
        lettersInWord.Clear();
        lettersOnBoard.Clear();
        lettersOnBoardNotSubmitted.Clear();
        tempLetterList.Clear();
        wordList.Clear();
        listOfWrongWords.Clear();
    }

    /// <summary>
    /// Zeroes score so a total from before the change is not kept, then recomputes direction from
    /// the new set of tiles.
    /// </summary>
    public void AddLetter(GameBoardLetter myLetter)
    {
        score = 0;
        lettersInWord.Add(myLetter);
        SetDirection();
    }

    public void RemoveLetter(GameBoardLetter myLetter)
    {
        if (myLetter == null)
            return;
        score = 0;
        lettersInWord.Remove(myLetter);
        // Also empties the grid square the tile occupied, so later neighbour and gap checks see
        // that square as free.
        gameplayManager.gridCreator.tiles[myLetter.rowIndex, myLetter.columnIndex].SetLetter(null, false);
        SetDirection();
    }

    /// <summary>
    /// Checks run in order. The first failure sets placementValidtyMessage, zeroes score and
    /// returns false; only a full pass goes on to compute the words and score.
    /// </summary>
    public bool CheckPlacementValidity()
    {
        wordList.Clear();

        if (lettersInWord.Count == 0) // No letter has been placed on the board.
        {
            placementValidtyMessage = "You have not placed a letter on the board!";
            score = 0;
            return false;
        }

        // A lone new tile must touch some filled square of any kind; the later connection check
        // counts only tiles in lettersOnBoard.
        if (lettersInWord.Count == 1 && LetterHasNoNeighbours(lettersInWord[0]))
        {
            placementValidtyMessage = "Invalid Letter Placement!\nOne new letter must be placed next to an existing letter!";
            score = 0;
            return false;
        }

        // The middle square must be filled by this move or an earlier one, so this check guards
        // every move, not only the first. On a 15 by 15 grid it reads tiles[7, 7], because integer
        // division gives 15 / 2 = 7.
        if (gameplayManager.gridCreator.tiles[gameplayManager.gridCreator.numOfRows / 2, gameplayManager.gridCreator.numOfColumns / 2].CheckIfFilled() == false)
        {
            placementValidtyMessage = "One letter of your first word must cover the middle (POW) tile.";
            score = 0;
            return false;
        }

        // Sorting must come before the line and gap checks, which take the first and last entries
        // as the ends of the span.
        if (lettersInWord.Count > 1)
        {
            SortLetters(lettersInWord, direction);
        }

        if (DirectionIsValid() == false)
        {
            placementValidtyMessage = "Invalid Letter Placement!\nLetters must be in one straight line!";
            score = 0;
            return false;
        }

        if (HasGaps())
        {
            placementValidtyMessage = "Invalid Letter Placement!\nNo spaces allowed between letters!";
            score = 0;
            return false;
        }
        // With no tiles in lettersOnBoard there is nothing to connect to, so a first move skips
        // this check.
        if (lettersOnBoard.Count > 0)
        {
            if (!IsConnectedToBoard())
            {
                placementValidtyMessage = "Invalid Letter Placement!\nOne new letter must be placed next to an existing letter!";
                score = 0;
                return false;
            }
        }

        AddWordsAndCalculateScore();

        return true;

    }

    /// <summary>
    /// Expects wordList from a successful CheckPlacementValidity; with useDictionary off, every
    /// listed word is accepted.
    /// </summary>
    public void SubmitWords()
    {
        string listOfWords = string.Empty;
        listOfWrongWords.Clear();
        if (useDictionary)
        {
            for (int i = 0; i < wordList.Count; i++)
            {
                if (dictionaryReader.IsWordValid(wordList[i]) == false)
                {
                    listOfWrongWords.Add(wordList[i]);
                }
            }
            if (listOfWrongWords.Count > 0)
            {
                
                for (int i = 0; i < listOfWrongWords.Count; i++)
                {
                    listOfWords = listOfWords + listOfWrongWords[i] + ", ";
                }

                listOfWords = "Wrong words: " + listOfWords;

                // The penalty depends on the current player's falseAttempt count. Below
                // GameConstants.maxWrongAttempt, the turn is sent as WRONG_ATTEMPT. At or above
                // it, the turn becomes a SKIP carrying the wrong words, or the game is forfeited
                // when skips already equals maxTurnSkips.
                Player thisPlayer = gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)];
                if (thisPlayer.falseAttempt >= GameConstants.maxWrongAttempt)
                {                    
                    Debug.Log("False attempt number: " + thisPlayer.falseAttempt);
                    Debug.Log("Number of skips " + thisPlayer.skips);
                    if (thisPlayer.skips == GameConstants.maxTurnSkips)
                    {
                        gameplayManager.currentGame.ForfeitGameBySkip();
                    }
                    else
                    {
                        MivoNor.Utils.MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, GameConstants.incorrectWordTurnLoss, "Yes", "No", "OK", true, null);
                        gameplayManager.currentGame.SubmitPlayerTurn("SKIP", 0, null, null, listOfWrongWords);
                    }
                }
                else
                {
                    MivoNor.Utils.MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, GameConstants.incorrectWord, "Yes", "No", "OK", false, null);
                    gameplayManager.currentGame.SubmitPlayerTurn("WRONG_ATTEMPT", 0, null, null, null);
                    SoundManager.instance.PlaySound(48);
                }
                // Every dictionary failure path ends here, showing a loading indicator and
                // returning early, so WordSubmitAttempt is not raised.
                MivoNor.Utils.MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Submitting your play");
                return;
            }
        }
        listOfWords = string.Empty;
        for (int i = 0; i < wordList.Count; i++)
        {
            listOfWords = listOfWords + wordList[i] + ", ";
        }
        listOfWords = listOfWords + "Words submitted are: " + listOfWords;
        placementValidtyMessage = "Words submitted";
        WordSubmitAttempt(true, "Words submitted.");
    }

    /// <summary>
    /// Returns true only when all four sides are empty. Because &amp;&amp; binds tighter than ||,
    /// each side reads as (in range and not filled) or out of range, so a board edge counts as
    /// empty.
    /// </summary>
    private bool LetterHasNoNeighbours(GameBoardLetter letter)
    {
        if ((letter.rightNeighbourIndex < gameplayManager.gridCreator.numOfColumns && !gameplayManager.gridCreator.tiles[letter.rowIndex, letter.rightNeighbourIndex].CheckIfFilled() || letter.rightNeighbourIndex >=
            gameplayManager.gridCreator.numOfColumns) &&
            (letter.leftNeighbourIndex >= 0 && !gameplayManager.gridCreator.tiles[letter.rowIndex, letter.leftNeighbourIndex].CheckIfFilled() || letter.leftNeighbourIndex < 0) &&
            (letter.upNeighbourIndex >= 0 && !gameplayManager.gridCreator.tiles[letter.upNeighbourIndex, letter.columnIndex].CheckIfFilled() || letter.upNeighbourIndex < 0) &&
            (letter.downNeighbourIndex < gameplayManager.gridCreator.numOfRows && !gameplayManager.gridCreator.tiles[letter.downNeighbourIndex, letter.columnIndex].CheckIfFilled() ||
            letter.downNeighbourIndex >= gameplayManager.gridCreator.numOfRows))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// One new tile beside a tile in lettersOnBoard is enough. A neighbour that is filled but not
    /// in that list, such as another new tile, does not count. The loop keeps going after a match
    /// and only the final flag is returned.
    /// </summary>
    private bool IsConnectedToBoard()
    {
        bool isConnected = false;
        for (int i = 0; i < lettersInWord.Count; i++)
        {
            if (lettersInWord[i].rightNeighbourIndex < gameplayManager.gridCreator.numOfColumns && gameplayManager.gridCreator.tiles[lettersInWord[i].rowIndex, lettersInWord[i].rightNeighbourIndex].CheckIfFilled() &&
                lettersOnBoard.Contains(gameplayManager.gridCreator.tiles[lettersInWord[i].rowIndex, lettersInWord[i].rightNeighbourIndex].letter))
            {
                isConnected = true;
            }
            if (lettersInWord[i].leftNeighbourIndex >= 0 && gameplayManager.gridCreator.tiles[lettersInWord[i].rowIndex, lettersInWord[i].leftNeighbourIndex].CheckIfFilled() &&
                lettersOnBoard.Contains(gameplayManager.gridCreator.tiles[lettersInWord[i].rowIndex, lettersInWord[i].leftNeighbourIndex].letter))
            {
                isConnected = true;
            }
            if (lettersInWord[i].upNeighbourIndex >= 0 && gameplayManager.gridCreator.tiles[lettersInWord[i].upNeighbourIndex, lettersInWord[i].columnIndex].CheckIfFilled() &&
                lettersOnBoard.Contains(gameplayManager.gridCreator.tiles[lettersInWord[i].upNeighbourIndex, lettersInWord[i].columnIndex].letter))
            {
                isConnected = true;
            }
            if (lettersInWord[i].downNeighbourIndex < gameplayManager.gridCreator.numOfRows && gameplayManager.gridCreator.tiles[lettersInWord[i].downNeighbourIndex, lettersInWord[i].columnIndex].CheckIfFilled() &&
                lettersOnBoard.Contains(gameplayManager.gridCreator.tiles[lettersInWord[i].downNeighbourIndex, lettersInWord[i].columnIndex].letter))
            {
                isConnected = true;
            }
        }
        return isConnected;
    }

    /// <summary>
    /// True when any new tile sits on the square at numOfRows / 2, numOfColumns / 2, the same
    /// square that CheckPlacementValidity requires to be filled.
    /// </summary>
    private bool FirstWordFromCenterOfBoard()
    {
        for (int i = 0; i < lettersInWord.Count; i++)
        {
            if (lettersInWord[i].rowIndex == gameplayManager.gridCreator.numOfRows / 2 && lettersInWord[i].columnIndex == gameplayManager.gridCreator.numOfColumns / 2)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Vertical moves sort by row and horizontal moves by column, so the list runs top to bottom or
    /// left to right.
    /// </summary>
    private void SortLetters(List<GameBoardLetter> myList, Direction myDirection)
    {
        if (myDirection == Direction.vertical)
            myList.Sort((GameBoardLetter p1, GameBoardLetter p2) => p1.rowIndex.CompareTo(p2.rowIndex));
        else if (myDirection == Direction.horizontal)
            myList.Sort((GameBoardLetter p1, GameBoardLetter p2) => p1.columnIndex.CompareTo(p2.columnIndex));
    }

    /// <summary>
    /// For a lone new tile while lettersOnBoard is not empty, a filled square to its left or right
    /// makes the move horizontal, otherwise vertical. For two or more tiles, only the first two are
    /// compared, and the same row means horizontal. A lone tile while lettersOnBoard is empty keeps
    /// the previous direction.
    /// </summary>
    private void SetDirection()
    {
        if (lettersInWord.Count == 1 && lettersOnBoard.Count > 0)
        {
            if ((lettersInWord[0].rightNeighbourIndex < gameplayManager.gridCreator.numOfColumns && gameplayManager.gridCreator.tiles[lettersInWord[0].rowIndex, lettersInWord[0].rightNeighbourIndex].CheckIfFilled()) ||
                (lettersInWord[0].leftNeighbourIndex >= 0 && gameplayManager.gridCreator.tiles[lettersInWord[0].rowIndex, lettersInWord[0].leftNeighbourIndex].CheckIfFilled()))
            {
                direction = Direction.horizontal;
            }
            else
            {
                direction = Direction.vertical;
            }

        }
        else if (lettersInWord.Count > 1)
        {
            if (lettersInWord[0].rowIndex == lettersInWord[1].rowIndex)
            {
                direction = Direction.horizontal;
            }
            else
            {
                direction = Direction.vertical;
            }
        }
    }

    /// <summary>
    /// A lone tile with board tiles present is always accepted after the direction is recomputed.
    /// Otherwise every tile must share the first tile's row for a horizontal move, or its column
    /// for a vertical one. For example, tiles at (4,2), (4,3) and (5,4) are set horizontal by the
    /// first two and fail at the third.
    /// </summary>
    private bool DirectionIsValid()
    {
        if (lettersInWord.Count == 1 && lettersOnBoard.Count > 0)
        {
            SetDirection();
            return true;
        }
        for (int i = 0; i < lettersInWord.Count; i++)
        {
            if (direction == Direction.horizontal)
            {
                if (lettersInWord[i].rowIndex != lettersInWord[0].rowIndex)
                {
                    return false;
                }
            }
            else
            {
                if (lettersInWord[i].columnIndex != lettersInWord[0].columnIndex)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Walks every square from the first tile to the last (and back from the last tile, one square
    /// per placed tile), and reports a gap at any empty square. Committed tiles between new ones fill
    /// squares too.
    /// </summary>
    private bool HasGaps()
    {
        int level = 0;
        if (direction == Direction.horizontal)
        {
            // Example: new tiles in columns 3 and 5 of one row, with a committed tile in column 4,
            // pass because squares 3, 4 and 5 are all filled; if column 4 were empty, a gap would
            // be reported.
            level = lettersInWord[0].columnIndex;
            while (level <= lettersInWord[lettersInWord.Count - 1].columnIndex)
            {
                if (!gameplayManager.gridCreator.tiles[lettersInWord[0].rowIndex, level].CheckIfFilled())
                {
                    return true;
                }
                level++;
            }
            level = lettersInWord[lettersInWord.Count - 1].columnIndex;
            for (int i = lettersInWord.Count - 1; i >= 0; i--)
            {
                if (!gameplayManager.gridCreator.tiles[lettersInWord[i].rowIndex, level].CheckIfFilled())
                {
                    return true;
                }
                level--;
            }
        }
        else
        {
            level = lettersInWord[0].rowIndex;
            while (level <= lettersInWord[lettersInWord.Count - 1].rowIndex)
            {
                if (!gameplayManager.gridCreator.tiles[level, lettersInWord[0].columnIndex].CheckIfFilled())
                {
                    return true;
                }
                level++;
            }
            level = lettersInWord[lettersInWord.Count - 1].rowIndex;
            for (int i = lettersInWord.Count - 1; i >= 0; i--)
            {
                if (!gameplayManager.gridCreator.tiles[level, lettersInWord[i].columnIndex].CheckIfFilled())
                {
                    return true;
                }
                level--;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears scores once, so score ends as the sum over every word of this move. The main word
    /// along the move is built only from the first tile. Each new tile then adds the cross word
    /// perpendicular to the move, and one-letter runs are dropped inside FindTheWords.
    /// </summary>
    private void AddWordsAndCalculateScore()
    {
        scores.Clear();
        for (int i = 0; i < lettersInWord.Count; i++)
        {
            if (i == 0)
            {
                FindTheWords(direction, lettersInWord[i], true);
            }
            if (direction == Direction.horizontal)
            {
                FindTheWords(Direction.vertical, lettersInWord[i], false);
            }
            else
            {
                FindTheWords(Direction.horizontal, lettersInWord[i], false);
            }
        }
    }

    /// <summary>
    /// Starts at baseLetter and walks outwards both ways along myDirection while squares are
    /// filled, then scores the run if it has at least two tiles.
    /// </summary>
    private void FindTheWords(Direction myDirection, GameBoardLetter baseLetter, bool makingMainWord)
    {
        // Reset here and later rebuilt from all of scores, so after each call score is the total
        // of every word found so far in this pass.
        m_totalScore = 0;
        string newWord = string.Empty;
        tempLetterList.Clear();
        GameBoardLetter firstLetter = baseLetter;
        // baseLetter goes in first and its neighbours follow in walk order, which is why the list
        // is sorted before the word is read.
        tempLetterList.Add(baseLetter);
        if (myDirection == Direction.horizontal)
        {
            firstLetter = baseLetter;
            while (true)
            {
                if (firstLetter.leftNeighbourIndex >= 0 && gameplayManager.gridCreator.tiles[firstLetter.rowIndex, firstLetter.leftNeighbourIndex].CheckIfFilled())
                {
                    firstLetter = gameplayManager.gridCreator.tiles[firstLetter.rowIndex, firstLetter.leftNeighbourIndex].letter;
                    tempLetterList.Add(firstLetter);
                }
                else
                {
                    break;
                }
            }
            firstLetter = baseLetter;
            while (true)
            {
                if (firstLetter.rightNeighbourIndex < gameplayManager.gridCreator.numOfColumns && gameplayManager.gridCreator.tiles[firstLetter.rowIndex, firstLetter.rightNeighbourIndex].CheckIfFilled())
                {
                    firstLetter = gameplayManager.gridCreator.tiles[firstLetter.rowIndex, firstLetter.rightNeighbourIndex].letter;
                    tempLetterList.Add(firstLetter);
                }
                else
                {
                    break;
                }
            }
        }
        else if (myDirection == Direction.vertical)
        {
            firstLetter = baseLetter;
            while (true)
            {
                if (firstLetter.upNeighbourIndex >= 0 && gameplayManager.gridCreator.tiles[firstLetter.upNeighbourIndex, firstLetter.columnIndex].CheckIfFilled())
                {
                    firstLetter = gameplayManager.gridCreator.tiles[firstLetter.upNeighbourIndex, firstLetter.columnIndex].letter;
                    tempLetterList.Add(firstLetter);
                }
                else
                {
                    break;
                }
            }

            firstLetter = baseLetter;
            while (true)
            {
                if (firstLetter.downNeighbourIndex < gameplayManager.gridCreator.numOfRows && gameplayManager.gridCreator.tiles[firstLetter.downNeighbourIndex, firstLetter.columnIndex].CheckIfFilled())
                {
                    firstLetter = gameplayManager.gridCreator.tiles[firstLetter.downNeighbourIndex, firstLetter.columnIndex].letter;
                    tempLetterList.Add(firstLetter);
                }
                else
                {
                    break;
                }
            }
        }
        // Word premiums multiply together: two double-word squares in one word give 2 * 2 = 4.
        int wordMultiplierTotal = 1;
        int finalScore = 0;
        if (tempLetterList.Count > 1)
        {
            SortLetters(tempLetterList, myDirection);
            for (int i = 0; i < tempLetterList.Count; i++)
            {
                lettersOnBoardNotSubmitted.Add(tempLetterList[i]);
                // A square under a fixed tile has its grid multipliers set to 1, so it adds no
                // premium to any later word.
                if (gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].m_isFixed == true)
                {
                    gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].wordMultiplier = 1;
                    gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].letterMultiplier = 1;
                }
                // The word text is built from each tile's letter field, in sorted order.
                newWord = newWord + tempLetterList[i].letter;
                // If letterMultiplier == 0 = no multiplier (default setting)
                if (gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].letterMultiplier == 0)
                { 
                    finalScore += tempLetterList[i].score;
                }
                // else multiply base letter score by letter multiplier modifier
                else {
                    finalScore += (tempLetterList[i].score * gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].letterMultiplier);
                }
                // Check for word multiplier
                if (gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].multiplierType == Multiplier.MultiplierType.Word)
                {
                    wordMultiplierTotal *= gameplayManager.gridCreator.tiles[tempLetterList[i].rowIndex, tempLetterList[i].columnIndex].wordMultiplier;
                }
            }
            // Worked example: letter scores 1, 3 and 1, with the middle tile on a triple-letter
            // square, give 1 + 9 + 1 = 11; with a word multiplier total of 2, the word scores 22.
            if(wordMultiplierTotal>0)
            finalScore *= wordMultiplierTotal;
            scores.Add(finalScore);
            for (int i = 0; i < scores.Count; i++)
            {
                m_totalScore += scores[i];
            }
            score = m_totalScore;
            // Only the main word marks a scoring tile. Flags are cleared on every board tile and
            // pending tile, then set on the last tile of the sorted word, which is its rightmost
            // or lowest tile.
            if (makingMainWord == true)
            {
                for (int j = 0; j < lettersOnBoard.Count; j++)
                {
                    lettersOnBoard[j].isScoringTile = false;
                }
                for (int j = 0; j < lettersOnBoardNotSubmitted.Count; j++)
                {
                    lettersOnBoardNotSubmitted[j].isScoringTile = false;
                }
                tempLetterList[tempLetterList.Count - 1].isScoringTile = true;
            }
            // One-tile runs never reach this point, so wordList holds only words of two or more
            // letters.
            wordList.Add(newWord);
        }
    }

    /// <summary>
    /// Stops at the first word the dictionary rejects and returns true for an empty list. Unlike
    /// SubmitWords, it does not look at useDictionary.
    /// </summary>
    public bool IfWordsAreValid(List<string> words)
    {
        for (int i = 0; i < words.Count; i++)
        {
            if (dictionaryReader.IsWordValid(words[i]) == false)
            {
                return false;
            }
        }
        return true;
    }
}
