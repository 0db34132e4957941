/*
 * Handles one letter tile, both in the rack and on the board. Starting a drag lifts the tile out
 * of its board cell and the word. Ending a drag waits a frame, then snaps the tile to the nearest
 * free cell if its parent is the BoardContainer; otherwise a blank tile is reset. A successful
 * snap registers the letter with the Tile cell, the word and RackController, then refreshes scores
 * and zooms the board. Blank "?" tiles open the alphabet picker on their first placement. Fixed
 * tiles cannot be dragged or clicked.
 */
using UnityEngine;
using System.Collections;

public class RackTile : MonoBehaviour
{
    public GameObject[] motionLines;
    public TweenAlpha tweenAlpha;

    public bool isFixedOnBoard;

    public UISprite bgSprite;    //Entire Background
    public UILabel letterLabel;  //Top Letter
    public UILabel topScoreLabel;   //Top Score
    public UILabel scoreLabel;   //Center Score
    public UISprite scoreSprite;  //Score Background
    public UISprite powSprite;   //Power sprite if letter is ?
    public UISprite glowSprite;

    public GamePlayManager gameplayManager;
    public BoardExpander boardExpander;
    public AlphabetSelectionController alphabetSelectionController;
    private UIDragDropItem m_dragDropItem;
    private UIWidget m_widget;
    public TweenScale m_tweenScale;
    private Tile m_boardTile;
    private GameObject m_tileToSnap;
    private int m_rowIndex;
    private int m_columnIndex;
    private bool m_isDragging;
    /// <summary>
    /// Becomes true when the picker opens after placement, so later snaps do not reopen it.
    /// GoBackToRack and TurnBackToWild clear it.
    /// </summary>
    private bool blankTileIsSet;

    public GameBoardLetter rackLetter = new GameBoardLetter();

    void Awake()
    {
        m_dragDropItem = GetComponent<UIDragDropItem>();
        m_widget = GetComponent<UIWidget>();
        m_tweenScale = GetComponent<TweenScale>();
        // The rack scale captured here is the tween's start, so PlayForward and PlayReverse switch
        // between rack and board scale.
        m_tweenScale.from = transform.localScale;
        // Scene objects are found by exact name, so this fails if any of them is missing or
        // renamed.
        gameplayManager = GameObject.Find("GamePlayManager").GetComponent<GamePlayManager>();
        boardExpander = GameObject.Find("BoardExpander").GetComponent<BoardExpander>();
        alphabetSelectionController = GameObject.Find("WildTile_Panel").GetComponent<AlphabetSelectionController>();
    }

    void OnPress(bool fingerDown)
    {
        if (!fingerDown)
        {
            // On release during a drag, the collider is turned back on and the tile is parented to
            // the current board container before OnDragEnd. The snap check then reads that
            // parent's name.
            if (m_isDragging)
            {
                GetComponent<BoxCollider>().enabled = true;
                transform.SetParent(gameplayManager.rackController.boardContainer_Current);
                m_dragDropItem.StopDragging(null);
                OnDragEnd();
            }
        }
    }

    void OnDragStart()
    {
        if (!isFixedOnBoard)
        {
            gameplayManager.rackController.SettleRackTiles(0.1f);
            m_isDragging = true;
            SetDepth();
            ChangeFontColor(gameplayManager.rackController.white);
            SoundManager.instance.PlaySound(44);
            // Lifting a placed tile frees its cell and word letter first, so it can snap again
            // without blocking itself.
            Remove();
        }
    }

    public void Remove()
    {
        m_tweenScale.PlayReverse();

        // m_boardTile is set only after a successful snap. The cell is cleared before the word
        // recheck so validity and scores are computed without this letter.
        if(m_boardTile != null)
        {
            m_boardTile.SetLetter(null);
            gameplayManager.word.RemoveLetter(rackLetter);
            m_boardTile = null;
            gameplayManager.word.CheckPlacementValidity();
            gameplayManager.rackController.RemoveRackTile(this);
            gameplayManager.rackController.ShowScore();
            ShowScore(false);
        }
    }

    void OnDragEnd()
    {
        if (!isFixedOnBoard)
        {
            if(gameplayManager.currentGame.boardSize == "15x21")
                gameplayManager.rackController.SettleRackTiles(0.1f);

            m_isDragging = false;
            StartCoroutine(SnapOnBoard());
        }
    }

    IEnumerator SnapOnBoard()
    {
        yield return new WaitForEndOfFrame();

        // The drop target is chosen by parent name. Any other parent counts as a rack drop and
        // only resets a blank tile.
        if (transform.parent.name == "BoardContainer")
        {
            SnapToClosestBoardTile();
        }
        else
        {
            TurnBackToWild();
        }
    }

    void SnapToClosestBoardTile()
    {
        bool isValidTileToSnap = false;
        float shortestDistance = float.MaxValue;

        // Scans every cell. Filled cells are skipped, and the <= test makes a tie go to the later
        // row and column. The tile goes back to the rack only when no cell is free.
        for (int i = 0; i < gameplayManager.gridCreator.tiles.GetLength(0); i++)
        {
            for (int j = 0; j < gameplayManager.gridCreator.tiles.GetLength(1); j++)
            {
                float distance = Vector3.Distance(gameObject.transform.position, gameplayManager.gridCreator.tiles[i, j].transform.position);

                if (distance <= shortestDistance && !gameplayManager.gridCreator.tiles[i, j].CheckIfFilled())
                {
                    shortestDistance = distance;
                    m_tileToSnap = gameplayManager.gridCreator.tiles[i, j].gameObject;
                    isValidTileToSnap = true;
                    m_rowIndex = i;
                    m_columnIndex = j;
                }
            }
        }

        if (isValidTileToSnap)
        {
            rackLetter.rowIndex = m_rowIndex;
            rackLetter.columnIndex = m_columnIndex;
            rackLetter.AssignNeighbours();
            transform.position = m_tileToSnap.transform.position;
            m_boardTile = gameplayManager.gridCreator.tiles[m_rowIndex, m_columnIndex];
            m_boardTile.SetLetter(rackLetter);
            gameplayManager.word.AddLetter(rackLetter);

            m_tweenScale.PlayForward();
            gameplayManager.word.CheckPlacementValidity();
            gameplayManager.rackController.AddRackTile(this);
            gameplayManager.rackController.ShowScore();
            boardExpander.Zoom(transform.position, true);

            // Only a blank tile still showing "?" opens the picker, and only once per placement
            // until it is reset.
            if (rackLetter.isBlank && rackLetter.letter == "?" && !blankTileIsSet)
            {
                ShowLetterSelectionScreen(true);
                blankTileIsSet = true;
            }

            ChangeFontColor(gameplayManager.rackController.black);
        }
        else
        {
            Debug.Log("No place left on board to snap Tile.");
            GoBackToRack();
        }
    }

    public void SetLetter(string ltr, int score)
    {
        rackLetter.letter = ltr;
        rackLetter.score = score;
        letterLabel.text = ltr;
        topScoreLabel.text = score.ToString();
        gameObject.name = ltr;

        powSprite.gameObject.SetActive(false);

        // Once a tile is marked blank, later SetLetter calls with a real letter keep isBlank true,
        // which lets GoBackToRack and TurnBackToWild turn it back into "?".
        if (ltr == "?")
        {
            rackLetter.isBlank = true;
            topScoreLabel.text = string.Empty;
            letterLabel.text = string.Empty;
            powSprite.gameObject.SetActive(true);
            
        }
    }

    public void SetDepth(bool forFixedTiles = false)
    {
        // The counter has a floor of 20. Each normal call adds 7 and the six widgets use highest+1
        // to +6, with pow and glow sharing +6. Example: a counter of 20 becomes 27, giving depths
        // 28 to 33. forFixedTiles uses the counter without raising it, then sets it to 10, so the
        // next normal call starts again at 20+7.
        if(gameplayManager.rackController.maxTileDepth < 20)
        {
            gameplayManager.rackController.maxTileDepth = 20;
        }

        if (!forFixedTiles)
        {
            gameplayManager.rackController.maxTileDepth += 7; // Every new tile is 7
        }

        int highest = gameplayManager.rackController.maxTileDepth;

        if (forFixedTiles)
        {
            gameplayManager.rackController.maxTileDepth = 10;
        }

        bgSprite.depth = highest + 1;
        letterLabel.depth = highest + 2;
        topScoreLabel.depth = highest+3;
        scoreSprite.depth = highest + 4;
        scoreLabel.depth = highest + 5;
        powSprite.depth = highest + 6;
        glowSprite.depth = highest + 6;
    }

    public void FixToBoard()
    {
        m_dragDropItem.interactable = false;
        GetComponent<BoxCollider>().enabled = false;
        isFixedOnBoard = true;
    }

    public void ShowScore(bool ans, int score = 0)
    {
        if (ans)
        {
            scoreSprite.gameObject.SetActive(true);
            scoreLabel.text = score.ToString();
        }
        else
        {
            scoreSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records this tile as the current wild tile so the picker knows which tile to change.
    /// </summary>
    private void ShowLetterSelectionScreen(bool ans, bool showCloseButton = false)
    {
        alphabetSelectionController.ShowSelectionScreen(ans, showCloseButton);
        gameplayManager.rackController.currentWildTile = this;
    }

    private void TurnBackToWild()
    {
        if(rackLetter.isBlank)
        {
            SetLetter("?", 0);
            blankTileIsSet = false;
        }
    }

    public void PressedBlankTile()
    {
        // Only a blank tile that already has a chosen letter reopens the picker; the close button
        // is offered when blankTileIsSet is true.
        if(rackLetter.isBlank && rackLetter.letter != "?")
        {
            if (blankTileIsSet)
            {
                ShowLetterSelectionScreen(true, true);
            }
            else
            {
                ShowLetterSelectionScreen(true);
            }
        }
    }

    public void GoBackToRack()
    {
        // Same four-tile split as RackController.AddToTiles: the upper grid first, the lower grid
        // once the upper has four children.
        if (gameplayManager.currentGame.boardSize == "15x21")
        {
            gameplayManager.rackController.rackParent_Current = gameplayManager.rackController.rackParent_15x21;

            if (gameplayManager.rackController.rackParent_Current.GetChildList().Count >= 4)
            {
                gameplayManager.rackController.rackParent_Current = gameplayManager.rackController.rackParent_15x21_2;
            }

            gameplayManager.rackController.rackParent_15x21.Reposition();
            gameplayManager.rackController.rackParent_15x21_2.Reposition();
        }

        // Tweens in world space to the grid's position, then reparents; the grid's layout moves
        // the tile to its final slot.
        TweenPosition.Begin(this.gameObject, 0.15f, gameplayManager.rackController.rackParent_Current.transform.position, true);

        transform.SetParent(gameplayManager.rackController.rackParent_Current.transform);
        if (rackLetter.isBlank)
        {
            blankTileIsSet = false;
            SetLetter("?", 0);
        }

        ChangeFontColor(gameplayManager.rackController.white);
    }

    public void AttatchOnBoard(GameBoardLetter letter)
    {
        
        // The tile keeps the passed letter object itself, so changes made here, such as the
        // neighbours, apply to the caller's letter.
        rackLetter = letter;
        transform.position = gameplayManager.gridCreator.tiles[letter.rowIndex, letter.columnIndex].transform.position;
        gameplayManager.gridCreator.tiles[letter.rowIndex, letter.columnIndex].SetLetter(letter, true);
        letterLabel.text = letter.letter.ToString();
        topScoreLabel.text = letter.score.ToString();
        transform.localScale = new Vector3(0.5f, 0.5f, 1);
        m_dragDropItem.interactable = false;
        isFixedOnBoard = true;
        gameplayManager.rackController.AddRackTile(this);
        rackLetter.AssignNeighbours();
    }

    public void ChangeBGSprite(string spriteName)
    {
        bgSprite.spriteName = spriteName;
    }

    public void ShowMotionLines(int index)
    {
        // index must be within the motionLines array.
        motionLines[index].SetActive(true);
    }

    public void ChangeFontColor(Color32 color)
    {
        letterLabel.color = color;
        topScoreLabel.color = color;
    }
}
