/*
 * Plays the end-of-turn word animations on the board. A run first picks the parents for the board
 * size and raises the interfere panel to block input. It then creates temporary lose tiles for the
 * turn's letters and pairs each with any win tile on the same cell. Paired tiles blink against
 * each other through a self-restarting coroutine until CR_StopToggle halts it, restores full alpha
 * and hands off to the lose and win animations. Lose tiles fly off the board and are destroyed,
 * while win tiles are grouped under a scale tween and pulse twice before CleanUp clears both lists
 * and unlocks input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayAnimationController : MonoBehaviour
{
    /// <summary>
    /// Frames stepped through by ChangeSprites during each win pulse: orange when the winning tiles
    /// belong to the player index GetPlayerIndex(false) returns, blue for any other owner.
    /// </summary>
    private string[] m_AnimatedOrangeSpriteNames = { "Orange_1", "Orange_2", "Orange_3", "Orange_4" };
    private string[] m_AnimatedBlueSpriteNames = { "Blue_1", "Blue_2", "Blue_3", "Blue_4" };
    /// <summary>
    /// Win tiles come only from AddToWinTiles, while lose tiles are temporary copies created here
    /// and destroyed after their animation.
    /// </summary>
    private List<RackTile> m_WinTiles = new List<RackTile>();
    public List<RackTile> m_LoseTiles = new List<RackTile>();
    /// <summary>
    /// Pairs of tiles on one cell that blink in turn; FindToggleTiles and ToggleTiles_ChallengeMode
    /// each rebuild it from scratch.
    /// </summary>
    private List<ToggleTile> m_ToggleTiles = new List<ToggleTile>();
    private Vector3 winTileScale = Vector3.zero;
    public GameObject interferePanel;
    public TweenScale winTilesParent_15x15;
    public Transform orginalParent_15x15;
    public TweenScale winTilesParent_15x21;
    public Transform orginalParent_15x21;
    public GamePlayManager gameplayManager;
    /// <summary>
    /// m_Toggle keeps the blink loop restarting, and m_DidToggle flips every cycle to choose which
    /// tile of each pair fades.
    /// </summary>
    private bool m_Toggle;
    private bool m_DidToggle;
    private TweenScale m_WinTilesParentCurrent;
    private Transform m_OrginalParentCurrent;
    /// <summary>
    /// Number of finished win pulse passes; only Reset sets it back to zero, so Reset is needed
    /// before the win animation can run again.
    /// </summary>
    private int m_WinTileAnimateCount;
    /// <summary>
    /// Static, so every instance shares it; it always holds the blink cycle started last, which is
    /// the one StopCoroutine must receive to halt the loop.
    /// </summary>
    private static IEnumerator m_ToggleCoroutine;
    /// <summary>
    /// Other code can poll these flags to wait for animations, and IsLoseAnimationRunning also
    /// keeps CR_AnimateLoseTiles runs from overlapping.
    /// </summary>
    public bool IsWinAnimationRunning { get; private set; }
    public bool IsLoseAnimationRunning { get; private set; }
    public bool IsToggleAnimationRunning { get; private set; }
    #region MONOBEHAVIOUR_METHODS
    protected void Start()
    {
        // Prepares the first blink cycle so ShowWordAnimation can start it; each later cycle
        // replaces this enumerator.
        m_ToggleCoroutine = CR_ToggleTiles();
    }
    #endregion
    #region PUBLIC_METHODS
    /// <summary>
    /// With removeTiles true, the lose tiles' objects are destroyed before the list is cleared; win
    /// tiles are only dropped from their list. Zeroing the pass counter lets CR_AnimateWinTiles
    /// animate the next word.
    /// </summary>
    public void Reset(bool removeTiles = false)
    {
        if (removeTiles)
        {
            for (int i = 0; i < m_LoseTiles.Count; i++)
            {
                DestroyImmediate(m_LoseTiles[i].gameObject);
            }
        }

        m_WinTiles.Clear();
        m_LoseTiles.Clear();
        m_WinTileAnimateCount = 0;
    }
    /// <summary>
    /// Win tiles must be added before ShowWordAnimation runs, or they will not be paired with the
    /// lose tiles on their cells.
    /// </summary>
    public void AddToWinTiles(RackTile tile)
    {
        m_WinTiles.Add(tile);
    }
    #endregion
    #region PRIVATE_METHODS
    /// <summary>
    /// Initializes the size of the board before 
    /// running any of the animation methods.
    /// </summary>
    private void InitializeBoardSize()
    {
        // Any board size string other than "15x15" falls through to the 15x21 parents.
        if (gameplayManager.currentGame.boardSize == "15x15")
        {
            m_OrginalParentCurrent = orginalParent_15x15;
            m_WinTilesParentCurrent = winTilesParent_15x15;
        }
        else
        {
            m_OrginalParentCurrent = orginalParent_15x21;
            m_WinTilesParentCurrent = winTilesParent_15x21;
        }

      // Turn buttons stay disabled until MakeGameNonInteractable(false) turns them back on.
      gameplayManager.gamePanel_Current.DisableTurnButtons(true);
    }
    #region CHALLENGE_MODE
    public void ShowWordAnimationChallengeMode(List<GameBoardLetter> lettersToAnimate)
    {
        InitializeBoardSize();

        // The inner loop stops at the first entry of lettersToAnimate that matches, so a matched
        // letter gets no fixed tile.
        bool createFixedTile = false;

        // The same check runs first for the GetPlayerIndex(false) side and then for the
        // GetPlayerIndex(true) side. A letter placed on that side's last turn gets a fixed tile
        // when it is absent from lettersToAnimate, compared by row, column, owner and letter. With
        // an empty lettersToAnimate the inner loop never runs and the flag stays false, so no
        // fixed tiles are made.
        if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnBoardState != null)
        {
            List<GameBoardLetter> players_LastTurnBoardState = gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnBoardState.letters;
            for (int j = 0; j < players_LastTurnBoardState.Count; j++)
            {
                if (players_LastTurnBoardState[j].turnNumber == gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnNumber)
                {
                    //Checking if the current letter has to be animated
                    for (int i = 0; i < lettersToAnimate.Count; i++)
                    {
                        if (lettersToAnimate[i].rowIndex == players_LastTurnBoardState[j].rowIndex && lettersToAnimate[i].columnIndex == players_LastTurnBoardState[j].columnIndex && lettersToAnimate[i].owner == players_LastTurnBoardState[j].owner && lettersToAnimate[i].letter == players_LastTurnBoardState[j].letter)
                        {
                            createFixedTile = false;
                            break;
                        }
                        else
                        {
                            createFixedTile = true;
                        }
                    }

                    if (createFixedTile)
                    {
                        gameplayManager.rackController.CreateFixedTiles(players_LastTurnBoardState[j]);
                    }
                }
            }
        }

        // The flag carries over from the first block, but for a non-empty lettersToAnimate each
        // letter here sets it anew.
        if (gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(true)].turnBoardState != null)
        {
            List<GameBoardLetter> opp_LastTurnBoardState = gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(true)].turnBoardState.letters;
            for (int j = 0; j < opp_LastTurnBoardState.Count; j++)
            {
                if (opp_LastTurnBoardState[j].turnNumber == gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(true)].turnNumber)
                {
                    //Checking if the current letter has to be animated
                    for (int i = 0; i < lettersToAnimate.Count; i++)
                    {
                        if (lettersToAnimate[i].rowIndex == opp_LastTurnBoardState[j].rowIndex && lettersToAnimate[i].columnIndex == opp_LastTurnBoardState[j].columnIndex && lettersToAnimate[i].owner == opp_LastTurnBoardState[j].owner && lettersToAnimate[i].letter == opp_LastTurnBoardState[j].letter)
                        {
                            createFixedTile = false;
                            break;
                        }
                        else
                        {
                            createFixedTile = true;
                        }
                    }

                    if (createFixedTile)
                    {
                        gameplayManager.rackController.CreateFixedTiles(opp_LastTurnBoardState[j]);
                    }
                }
            }
        }

        //create temp tiles
        for (int i = 0; i < lettersToAnimate.Count; i++)
        {
            // Every letter passed in becomes a temporary tile, which CR_AnimateLoseTiles later
            // sends off the board and destroys.
            m_LoseTiles.Add(gameplayManager.rackController.CreateTempTiles(lettersToAnimate[i]));
        }

        if (m_LoseTiles.Count > 0)
        {
            SoundManager.instance.PlaySound(49);
        }

        // This path has no blinking phase: the lose tiles animate straight away, and no win pass
        // or CleanUp is started from here.
        StartCoroutine(CR_AnimateLoseTiles());
    }
    #endregion
    public void ShowWordAnimation()
    {
        InitializeBoardSize();
        // The panel goes up before any tiles are created, so input is blocked while the sequence
        // is built.
        MakeGameNonInteractable(true);
        //Getting tiles, if there are any new ones to show
        List<GameBoardLetter> letters = gameplayManager.currentGame.board.letters;
        for (int i = 0; i < letters.Count; i++)
        {
            // A letter qualifies when it is not won, carries the current turnNumber of the
            // GetPlayerIndex(false) side, and was not removed by a challenge.
            if (!letters[i].won && letters[i].turnNumber == gameplayManager.currentGame.playerData[gameplayManager.currentGame.GetPlayerIndex(false)].turnNumber && !letters[i].removedByChallenge)
            {
                m_LoseTiles.Add(gameplayManager.rackController.CreateTempTiles(letters[i]));
            }
        }

        // Because && binds tighter than ||, this exits when both lists are empty, or when both
        // players scored zero this turn even if tiles exist.
        if (m_LoseTiles.Count == 0 && m_WinTiles.Count == 0 || (gameplayManager.currentGame.playerData[0].turnScore == 0 && gameplayManager.currentGame.playerData[1].turnScore == 0))
        {
            MakeGameNonInteractable(false);
            return;
        }

        FindToggleTiles();

        // Blinking is skipped in "CHALLENGE" mode, but the 4-second stop below still runs and
        // starts the lose and win animations.
        if (m_ToggleTiles.Count > 0 && gameplayManager.currentGame.gameMode != "CHALLENGE")
        {
            m_Toggle = true;
            StartCoroutine(m_ToggleCoroutine);
        }

        IsToggleAnimationRunning = true;

        //Stop toggling after a fixed time
        StartCoroutine(CR_StopToggle(4f));
    }
    
    /// <summary>
    /// Finds the tiles that are the same and needs to be toggled
    /// </summary>
    private void FindToggleTiles()
    {
        // tile1 of each pair is the win tile and tile2 the lose tile; a win tile that matches
        // several lose tiles yields one pair per match.
        m_ToggleTiles.Clear();

        for (int i = 0; i < m_WinTiles.Count; i++)
        {
            for (int j = 0; j < m_LoseTiles.Count; j++)
            {
                if (m_WinTiles[i].rackLetter.columnIndex == m_LoseTiles[j].rackLetter.columnIndex && m_WinTiles[i].rackLetter.rowIndex == m_LoseTiles[j].rackLetter.rowIndex)
                {
                    ToggleTile toggleTile = new ToggleTile(m_WinTiles[i], m_LoseTiles[j]);
                    m_ToggleTiles.Add(toggleTile);
                }
            }
        }
    }

    public void ToggleTiles_ChallengeMode()
    {
        InitializeBoardSize();

        m_ToggleTiles.Clear();

        List<RackTile> rackTilesOnBoard = gameplayManager.rackController.rackTilesOnBoard;

        // Each unordered pair is checked once because j starts at i + 1, so no tile is paired with
        // itself; three tiles on one cell give three pairs.
        for (int i = 0; i < rackTilesOnBoard.Count - 1; i++)
        {
            for (int j = i + 1; j < rackTilesOnBoard.Count; j++)
            {
                if (rackTilesOnBoard[i].rackLetter.columnIndex == rackTilesOnBoard[j].rackLetter.columnIndex && rackTilesOnBoard[i].rackLetter.rowIndex == rackTilesOnBoard[j].rackLetter.rowIndex)
                {
                    ToggleTile toggleTile = new ToggleTile(rackTilesOnBoard[i], rackTilesOnBoard[j]);
                    m_ToggleTiles.Add(toggleTile);
                }
            }
        }

        // Nothing here ends the loop; it keeps blinking until m_Toggle is cleared, which
        // CR_StopToggle does.
        if (m_ToggleTiles.Count > 0)
        {
            m_Toggle = true;
            StartCoroutine(m_ToggleCoroutine);
        }
    }

    /// <summary>
    /// Runs one blink cycle per second. After the wait, each pair with both alpha tweens swaps
    /// which tile plays forward and which plays in reverse. While m_Toggle holds, the cycle then
    /// starts a fresh copy of itself and stores it so that StopCoroutine targets the running cycle.
    /// </summary>
    private IEnumerator CR_ToggleTiles()
    {
        //wait for one second anyhow
        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < m_ToggleTiles.Count; i++)
        {
            if (m_ToggleTiles[i].tile1.tweenAlpha != null && m_ToggleTiles[i].tile2.tweenAlpha != null)
            {
                if (m_DidToggle)
                {
                    m_ToggleTiles[i].tile1.tweenAlpha.PlayForward();
                    m_ToggleTiles[i].tile2.tweenAlpha.PlayReverse();
                }
                else
                {
                    m_ToggleTiles[i].tile1.tweenAlpha.PlayReverse();
                    m_ToggleTiles[i].tile2.tweenAlpha.PlayForward();
                }
            }
        }

        if (!m_DidToggle)
        {
            m_DidToggle = true;
        }
        else
        {
            m_DidToggle = false;
        }

        if (m_Toggle)
        {
            m_ToggleCoroutine = CR_ToggleTiles();
            StartCoroutine(m_ToggleCoroutine);
        }
    }

    /// <summary>
    /// Stops the loop and restores full alpha so no tile is left half-faded. It then gathers the
    /// win tiles under the scale parent and runs the lose animation alongside the win animation.
    /// </summary>
    private IEnumerator CR_StopToggle(float waitTime = 4f)
    {
        IsToggleAnimationRunning = true;
        yield return new WaitForSeconds(waitTime);
        m_Toggle = false;
        StopCoroutine(m_ToggleCoroutine);
        MakeTilesVisible();
        AddWinTilesToParent();
        if (m_LoseTiles.Count > 0 || m_WinTiles.Count > 0)
        {
            SoundManager.instance.PlaySound(49);
        }
        StartCoroutine(CR_AnimateLoseTiles());
        // The win coroutine starts its later passes with StartCoroutine instead of yielding on
        // them. This line therefore resumes after the first pass, or at once when there are no win
        // tiles.
        yield return StartCoroutine(CR_AnimateWinTiles(0.75f));
        IsToggleAnimationRunning = false;
    }

    /// <summary>
    /// Very important: Make tiles visible if the toggle tiles have been stopped in between.
    /// </summary>
    private void MakeTilesVisible()
    {
        for (int i = 0; i < m_ToggleTiles.Count; i++)
        {
            // Pairs the blinking left out (a tile with no alpha tween) are skipped here too.
            if (m_ToggleTiles[i].tile1.tweenAlpha == null || m_ToggleTiles[i].tile2.tweenAlpha == null) continue;
            // The tween is disabled after the value is set so it cannot move the alpha again.
            m_ToggleTiles[i].tile1.tweenAlpha.value = 1;
            m_ToggleTiles[i].tile2.tweenAlpha.value = 1;
            m_ToggleTiles[i].tile1.tweenAlpha.enabled = false;
            m_ToggleTiles[i].tile2.tweenAlpha.enabled = false;
        }
    }

    /// <summary>
    /// Animates the lose tiles.
    /// </summary>
    /// <returns>The animate lose tiles.</returns>
    private IEnumerator CR_AnimateLoseTiles()
    {
        // Waits out a lose animation already in progress, so two runs never move or destroy the
        // list at the same time.
        while (IsLoseAnimationRunning)
        {
            yield return null;
        }

        // Raises the panel only if it is down; the matching check at the end unlocks only while
        // the panel is up.
        if (!interferePanel.activeInHierarchy)
        {
            MakeGameNonInteractable(true);
        }

        IsLoseAnimationRunning = true;

        yield return new WaitForSeconds(.5f);

        int lastIndexUp = -1;
        int lastIndexRight = -1;
        int lastIndexDown = -1;
        int lastIndexLeft = -1;
        int direction = 0;

        // Direction 0 means the word lies along a row because the first two tiles share a
        // rowIndex, and the tiles fly left and right. Direction 1, also used for a single tile,
        // sends them up and down.
        if (m_LoseTiles.Count > 1)
        {
            if (m_LoseTiles[0].rackLetter.rowIndex == m_LoseTiles[1].rackLetter.rowIndex)
            {
                direction = 0;
            }
            else
            {
                direction = 1;
            }
        }
        else
        {
            direction = 1;
        }

        for (int i = 0; i < m_LoseTiles.Count; i++)
        {
            // Begin creates a 5-second move; its target is overwritten just below.
            TweenPosition tweenPositon = TweenPosition.Begin(m_LoseTiles[i].gameObject, 5f, Vector3.zero);
            if (direction == 0)
            {
                // The first Count / 2 tiles go one way and the rest the other way. With 5 tiles,
                // indices 0 and 1 go left (or up) and 2 to 4 go right (or down). Every target uses
                // tile 0's y (or x) and sits 1000 units off centre.
                if (i < m_LoseTiles.Count / 2)
                {
                    tweenPositon.to = new Vector2(-1000, m_LoseTiles[0].transform.localPosition.y);
                    lastIndexLeft++;
                }
                else
                {
                    tweenPositon.to = new Vector2(1000, m_LoseTiles[0].transform.localPosition.y);
                    lastIndexRight++;
                }
            }
            else
            {
                if (i < m_LoseTiles.Count / 2)
                {
                    tweenPositon.to = new Vector2(m_LoseTiles[0].transform.localPosition.x, 1000);
                    lastIndexUp++;
                }
                else
                {
                    tweenPositon.to = new Vector2(m_LoseTiles[0].transform.localPosition.x, -1000);
                    lastIndexDown++;
                }
            }

            //add alpha
            TweenAlpha tweenAlpha = TweenAlpha.Begin(m_LoseTiles[i].gameObject, 1.5f, 0, 0);
            // Fades each tile to fully transparent while it moves.
            tweenAlpha.to = 0;

            // Motion lines get codes 0 to 3 for the up, right, down and left groups. Up and left
            // lines always go on tile 0. lastIndexRight and lastIndexDown equal i - Count / 2, so
            // right and down lines go on the tile just started.
            if (lastIndexUp >= 0)
            {
                m_LoseTiles[0].ShowMotionLines(0);
            }

            if (lastIndexRight >= 0)
            {
                m_LoseTiles[m_LoseTiles.Count / 2 + lastIndexRight].ShowMotionLines(1);
            }

            if (lastIndexDown >= 0)
            {
                m_LoseTiles[m_LoseTiles.Count / 2 + lastIndexDown].ShowMotionLines(2);
            }

            if (lastIndexLeft >= 0)
            {
                m_LoseTiles[0].ShowMotionLines(3);
            }
        }

        // Counting the 0.5 s lead-in, tiles are destroyed about 3 s after the start, wherever
        // their tweens have got to.
        yield return new WaitForSeconds(2.5f);

        IsLoseAnimationRunning = false;

        for (int i = 0; i < m_LoseTiles.Count; i++)
        {
            DestroyImmediate(m_LoseTiles[i].gameObject);
        }

        m_LoseTiles.Clear();

        if (interferePanel.activeInHierarchy)
        {
            MakeGameNonInteractable(false);
        }
    }

    private void AddWinTilesToParent()
    {
        if (m_WinTiles == null || m_WinTiles.Count == 0)
        {
            return;
        }

        // The parent moves to the middle win tile (index Count / 2, so tile 1 of 3 or tile 2 of
        // 4), and the scale tween grows and shrinks the word around that point. SetParent keeps
        // world positions, so tiles do not jump when reparented.
        m_WinTilesParentCurrent.transform.position = m_WinTiles[m_WinTiles.Count / 2].transform.position;
        winTileScale = m_WinTiles[0].transform.localScale;

        for (int i = 0; i < m_WinTiles.Count; i++)
        {
            m_WinTiles[i].transform.SetParent(m_WinTilesParentCurrent.transform);
        }
    }

    private IEnumerator CR_AnimateWinTiles(float waitTime = 0.75f)
    {
        // Runs two pulse passes: count 0 and 1 animate, and the call at count 2 (or with no winning
        // tiles, the first call) ends the sequence and cleans up.
        if (m_WinTileAnimateCount <= 1 && m_WinTiles.Count > 0)
        {
            IsWinAnimationRunning = true;
            yield return new WaitForSeconds(waitTime);
            // On the first pass the scale tween starts before the glow appears, and each pass then
            // plays it forward and back around the sprite frames.
            if (m_WinTileAnimateCount == 0)
            {
                m_WinTilesParentCurrent.PlayForward();
            }

            AddGlow(true);

            if (m_WinTiles.Count > 0)
            {
                // Each pass shows 4 frames forward and 4 back at 0.1 s apiece, which is 0.8 s plus
                // the initial wait.
                if (m_WinTiles[0].rackLetter.owner == gameplayManager.currentGame.GetPlayerIndex(false))
                {
                    m_WinTilesParentCurrent.PlayForward();

                    for (int i = 0; i < m_AnimatedOrangeSpriteNames.Length; i++)
                    {
                        yield return new WaitForSeconds(0.1f);
                        ChangeSprites(m_AnimatedOrangeSpriteNames[i]);
                    }

                    m_WinTilesParentCurrent.PlayReverse();

                    for (int i = m_AnimatedOrangeSpriteNames.Length - 1; i >= 0; i--)
                    {
                        yield return new WaitForSeconds(0.1f);
                        ChangeSprites(m_AnimatedOrangeSpriteNames[i]);
                    }
                }
                else
                {
                    m_WinTilesParentCurrent.PlayForward();

                    for (int i = 0; i < m_AnimatedBlueSpriteNames.Length; i++)
                    {
                        yield return new WaitForSeconds(0.1f);
                        ChangeSprites(m_AnimatedBlueSpriteNames[i]);
                    }

                    m_WinTilesParentCurrent.PlayReverse();

                    for (int i = m_AnimatedBlueSpriteNames.Length - 1; i >= 0; i--)
                    {
                        yield return new WaitForSeconds(0.1f);
                        ChangeSprites(m_AnimatedBlueSpriteNames[i]);
                    }
                }

                AddGlow(false);

                m_WinTileAnimateCount++;

                // The next pass starts after 0.1 s rather than the 0.75 s used for the first.
                StartCoroutine(CR_AnimateWinTiles(0.1f));
            }

        }
        else
        {
            IsWinAnimationRunning = false;
            // CleanUp is reached only from this branch.
            CleanUp();
        }
    }

    private void CleanUp()
    {
        // Shows an ad when the active turn number is a multiple of
        // GameConstants.adsIntervalInGame, turn 0 included.
        if (gameplayManager.currentGame.activeTurnNumber % GameConstants.adsIntervalInGame == 0)
        {
            MivoNor.Utils.MonoSingleton<AdsManager>.Instance.ShowAdAdhoc();
        }

        // Destroys any lose tiles the lose animation has not already removed, then unlocks input.
        for (int i = 0; i < m_LoseTiles.Count; i++)
        {
            DestroyImmediate(m_LoseTiles[i].gameObject);
        }

        m_WinTiles.Clear();
        m_LoseTiles.Clear();
        MakeGameNonInteractable(false);
    }

    private void ChangeSprites(string spriteName)
    {
        for (int i = 0; i < m_WinTiles.Count; i++)
        {
            // All win tiles show the same frame at each step.
            m_WinTiles[i].bgSprite.spriteName = spriteName;
        }
    }

    private void AddGlow(bool addGlow)
    {
        for (int i = 0; i < m_WinTiles.Count; i++)
        {
            m_WinTiles[i].glowSprite.gameObject.SetActive(addGlow);
        }
    }

    private void MakeGameNonInteractable(bool ans)
    {

        interferePanel.SetActive(ans);

        // Unlocking always hides the panel but leaves the turn buttons disabled when the game is
        // about to end.
        if (!ans && !gameplayManager.WillGameBeOver)
        {
            gameplayManager.gamePanel_Current.DisableTurnButtons(false);
        }
    }
    #endregion
}

/// <summary>
/// Two tiles on the same cell that blink against each other.
/// </summary>
class ToggleTile
{
    public RackTile tile1;
    public RackTile tile2;

    public ToggleTile(RackTile rackTile1, RackTile rackTile2)
    {
        tile1 = rackTile1;
        tile2 = rackTile2;
    }

    /// <summary>
    /// Returns tile1 unless its letter is won, in which case it returns tile2.
    /// </summary>
    public RackTile TileToToggle()
    {
        if (!tile1.rackLetter.won)
        {
            return tile1;
        }
        else
        {
            return tile2;
        }
    }
}
