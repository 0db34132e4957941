// Scene 2, "Scrabble" (GamePlayManager.SetGameAndStart loads it): the word list, "UI Root" with its
// camera and letterbox, the "GamePlayManager" object (GamePlayManager, Word, RackController,
// GridCreator, GamePlayAnimationController), one game panel and coach marks per board size (15x15 and
// 15x21: board "BoardContainer" under "BoardExpander", rack grids, "WildTile_Panel", timer), the
// "GameOver_Panel", the frame-rate readout, and the tile prefabs the code instantiates. No
// ScreenTransitionManager: its Start reads StartingScreenName[loadedLevel], which has entries for scenes
// 0 and 1 only.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
    /// <summary>Size of a board square (the Tile prefab's sprite); the gaps are GridCreator's offsets.</summary>
    const int TileSize = 44;

    public static void Build()
    {
        CsvReader csvReader = Scenes.CsvReader();

        GameObject uiRoot = Kit.Obj("UI Root");
        // The UI camera: BoardContainer zooms around UICamera.currentCamera's point, PinchZoom reads Camera.main.
        Camera camera = Kit.Obj<Camera>("Camera", uiRoot);
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<UICamera>();

        GamePlayManager gpm = Kit.Obj<GamePlayManager>("GamePlayManager");
        // Unity fills a [Serializable] field with an empty object: LoadingManager/PopupManager read
        // currentGame.boardSize (CheckForRotation) while Start is still waiting for the game.
        gpm.currentGame = new Game();
        gpm.letterboxController = Letterbox(uiRoot, camera);

        gpm.word = gpm.gameObject.AddComponent<Word>();
        gpm.word.gameplayManager = gpm;
        gpm.word.dictionaryReader = csvReader;

        gpm.rackController = gpm.gameObject.AddComponent<RackController>();
        gpm.rackController.gameplayManager = gpm;
        gpm.rackController.white = new Color32(255, 255, 255, 255);
        gpm.rackController.black = new Color32(0, 0, 0, 255);

        gpm.gridCreator = gpm.gameObject.AddComponent<GridCreator>();

        gpm.gameplayAnimationController = gpm.gameObject.AddComponent<GamePlayAnimationController>();
        gpm.gameplayAnimationController.gameplayManager = gpm;

        gpm.gameOverScreen = GameOver(uiRoot, gpm);

        gpm.gamePanel_15x15 = Board(uiRoot, gpm, "15x15", out gpm.alphabetSelectController15x15);
        gpm.gamePanel_15x21 = Board(uiRoot, gpm, "15x21", out gpm.alphabetSelectController15x21);
        gpm.gamePanel_Current = gpm.gamePanel_15x15;

        // The frame-rate readout drawn over the game (FPSDisplay.OnGUI).
        Kit.Obj<FPSDisplay>("FPSDisplay");
    }

    /// <summary>LoadGameDetails sets the top bar's height; Start reads the camera and two default colours.</summary>
    static LetterboxController Letterbox(GameObject uiRoot, Camera camera)
    {
        LetterboxController letterbox = Kit.Obj<LetterboxController>("Letterbox", uiRoot);
        Kit.Set(letterbox, "camera", camera);
        Kit.Set(letterbox, "defaultColours", new List<Color> { Color.black, Color.black });
        return letterbox;
    }

    /// <summary>
    /// One board size's panel (inactive until LoadGameDetails picks it): the board, the rack grid(s),
    /// the letter picker, coach marks, timer, HUD frames and the play button. Each panel holds
    /// its own "BoardExpander" and "WildTile_Panel", so RackTile's GameObject.Find meets the active one.
    /// </summary>
    static GamePanel Board(GameObject uiRoot, GamePlayManager gpm, string size, out AlphabetSelectionController picker)
    {
        bool small = size == "15x15";
        // Coach marks sit outside the panel so their Awake (which hides the background) has run
        // before the panel's OnEnable shows the first mark.
        CoachMarksController coachMarks = CoachMarks(uiRoot, size);
        GamePanel panel = Kit.Obj<GamePanel>("GamePanel_" + size, uiRoot, false);
        GameObject go = panel.gameObject;
        panel.gameplayManager = gpm;

        // Board: BoardExpander zooms the scroll view; rack tiles dropped under "BoardContainer" snap
        // (RackTile.SnapOnBoard); GridCreator lays the squares under the background widget.
        BoardExpander expander = Kit.Obj<BoardExpander>("BoardExpander", go);
        expander.gameplayManager = gpm;
        UIScrollView scroll = Kit.Obj<UIPanel>("BoardScroll", expander.gameObject).gameObject.AddComponent<UIScrollView>();
        expander.boardScroll = scroll;
        BoardContainer container = Kit.Obj<BoardContainer>("BoardContainer", scroll.gameObject);
        container.boardExpander = expander;
        container.gridCollider = container.gameObject.AddComponent<BoxCollider>();
        container.gameObject.AddComponent<PinchZoom>().gridCollider = container.gridCollider;
        // Tap zoom scales the board to boardTween.to, a pinch to twice that (BoardExpander.StoreInitialValues).
        expander.boardTween = container.gameObject.AddComponent<TweenScale>();
        expander.boardTween.from = Vector3.one;
        expander.boardTween.to = new Vector3(2f, 2f, 1f);
        // Tweens the code plays itself sit disabled (an enabled NGUI tween plays on its own).
        expander.boardTween.enabled = false;

        int rows = 15, columns = small ? 15 : 21;
        Vector2 gap = small ? gpm.gridCreator.offSet_15x15 : gpm.gridCreator.offSet_15x21;
        UIWidget background = Kit.Obj<UIWidget>("BoardBackground", container.gameObject);
        background.width = Mathf.RoundToInt(columns * TileSize + (columns - 1) * gap.x);
        background.height = Mathf.RoundToInt(rows * TileSize + (rows - 1) * gap.y);

        // Win tiles are lifted under this parent for their pulse (GamePlayAnimationController).
        TweenScale winTilesParent = Kit.Obj<TweenScale>("WinTilesParent", container.gameObject);
        winTilesParent.from = Vector3.one;
        winTilesParent.to = new Vector3(1.2f, 1.2f, 1f);
        winTilesParent.enabled = false;

        RackController rack = gpm.rackController;
        GridCreator grid = gpm.gridCreator;
        GamePlayAnimationController animation = gpm.gameplayAnimationController;
        if (small)
        {
            grid.bgParentSprite_15x15 = background;
            grid.tile_15x15 = TilePrefab("Tile_15x15");
            rack.boardContainer_15x15 = container.transform;
            rack.rackTilePrefab_15x15 = RackTilePrefab("RackTile_15x15");
            rack.rackParent_15x15 = RackGrid("Rack", go);
            animation.winTilesParent_15x15 = winTilesParent;
            animation.orginalParent_15x15 = container.transform;
        }
        else
        {
            grid.bgParentSprite_15x21 = background;
            grid.tile_15x21 = TilePrefab("Tile_15x21");
            rack.boardContainer_15x21 = container.transform;
            rack.rackTilePrefab_15x21 = RackTilePrefab("RackTile_15x21");
            // The 15x21 rack is split: four tiles in the first grid, the rest in the second.
            rack.rackParent_15x21 = RackGrid("Rack", go);
            rack.rackParent_15x21_2 = RackGrid("Rack_2", go);
            animation.winTilesParent_15x21 = winTilesParent;
            animation.orginalParent_15x21 = container.transform;
        }

        // The letter picker: the panel object stays active (found by name), its screen hides.
        picker = Kit.Obj<AlphabetSelectionController>("WildTile_Panel", go);

        panel.boardExpander = expander;
        panel.coachMarks = coachMarks;
        panel.timer = Kit.Obj<Timer>("Timer", go);
        panel.playerProfileFrame = Frame("PlayerFrame", go);
        panel.opponentProfileFrame = Frame("OpponentFrame", go);

        // The play button: Play disables playbutton, DisableTurnButtons reaches the same UIButton
        // through playButtonSprite.
        panel.playButtonSprite = Kit.Obj<UISprite>("PlayButton", go);
        panel.playbutton = panel.playButtonSprite.gameObject.AddComponent<UIButton>();
        return panel;
    }

    /// <summary>
    /// A rack grid, sorted left to right: Shuffle swaps the tiles' positions and Reposition keeps that order;
    /// CompleteSettlement moves a tile to the front of the second grid by giving it the first tile's place.
    /// </summary>
    static UIGrid RackGrid(string name, GameObject panel)
    {
        UIGrid grid = Kit.Obj<UIGrid>(name, panel);
        grid.sorting = UIGrid.Sorting.Horizontal;
        return grid;
    }

    /// <summary>
    /// Coach marks 0-3 are the intro (3 stores "IntroCoachmarks"), 4 the challenge mark (stores
    /// "ChallengeCoachmark"); "Got it" steps up to Length - 2, so the last entry, 4, is shown only
    /// by ActivateChallengePanel: five marks.
    /// </summary>
    static CoachMarksController CoachMarks(GameObject uiRoot, string size)
    {
        CoachMarksController coachMarks = Kit.Obj<CoachMarksController>("CoachMarks_" + size, uiRoot);
        coachMarks.coachMarks = new GameObject[5];
        for (int i = 0; i < coachMarks.coachMarks.Length; i++)
            coachMarks.coachMarks[i] = Kit.Obj("CoachMark_" + i, coachMarks.gameObject, false);
        return coachMarks;
    }

    /// <summary>A bracket frame: SetFrame colours the sprite and drives the animator.</summary>
    static ProfileFrame Frame(string name, GameObject parent)
    {
        ProfileFrame frame = Kit.Obj<ProfileFrame>(name, parent);
        Kit.Set(frame, "frame", Kit.Obj<UISprite>("Frame", frame.gameObject));
        Kit.Set(frame, "animator", frame.gameObject.AddComponent<Animator>());
        return frame;
    }

    /// <summary>
    /// The results panel (inactive until ShowGameOverPanel), one data container per player, and the
    /// panel it opens profile and versus screens in.
    /// </summary>
    static GameOverPanel GameOver(GameObject uiRoot, GamePlayManager gpm)
    {
        GameOverPanel panel = Kit.Obj<GameOverPanel>("GameOver_Panel", uiRoot, false);
        panel.gameplayManager = gpm;
        // Container 1 is the winner's, 2 the loser's (ShowRecordData); the local player's side orange as the
        // player's tiles, the opponent's blue.
        panel.playerColor = new Color32(255, 140, 0, 255);
        panel.opponentcolor = new Color32(0, 120, 255, 255);
        // The player pictures (ShowPlayerData, ShowOpponentData, ImageClickedShowProfile) and the
        // accepted rematch open the menu scene's profile and versus screens here, from the same prefabs.
        panel.gameProfilePanel = Kit.Obj<UIPanel>("GameProfilePanel", uiRoot);
        panel.nonFriendProfileScrenPrefab = MenuScene.NonFriendProfilePrefab();
        panel.versusScreenPrefab = MenuScene.VersusScreenPrefab();
        panel.dataContainer = Kit.Obj("DataContainer", panel.gameObject);
        panel.gameOverDataContainer1 = DataContainer("Player1", panel.dataContainer);
        panel.gameOverDataContainer2 = DataContainer("Player2", panel.dataContainer);
        return panel;
    }

    static GameOverDataContainer DataContainer(string name, GameObject parent)
    {
        GameOverDataContainer container = Kit.Obj<GameOverDataContainer>(name, parent);
        container.profileFrame = Frame("Frame", container.gameObject);
        return container;
    }

    /// <summary>A board square: GridCreator reads the root sprite's size; OnEnable hides the multiplier sprite.</summary>
    static GameObject TilePrefab(string name)
    {
        Tile tile = Kit.Prefab<Tile>(name);
        UISprite sprite = tile.gameObject.AddComponent<UISprite>();
        sprite.width = TileSize;
        sprite.height = TileSize;
        tile.multiPlierSprite = Kit.Obj<UISprite>("Multiplier", tile.gameObject);
        return tile.gameObject;
    }

    /// <summary>
    /// A letter tile: RackTile.Awake reads UIDragDropItem and TweenScale on the root; the collider
    /// is switched off for fixed tiles; the label, score and sprite children are shown and hidden.
    /// On the board a tile stands at half scale (RackTile.AttatchOnBoard), the scale its tween grows
    /// to when dropped there. Four motion lines: up, right, down, left (CR_AnimateLoseTiles).
    /// </summary>
    static GameObject RackTilePrefab(string name)
    {
        RackTile tile = Kit.Prefab<RackTile>(name);
        GameObject go = tile.gameObject;
        go.AddComponent<UIDragDropItem>();
        go.AddComponent<BoxCollider>();
        TweenScale scale = go.AddComponent<TweenScale>();
        scale.from = Vector3.one;
        scale.to = new Vector3(0.5f, 0.5f, 1f);
        scale.enabled = false;
        tile.tweenAlpha = go.AddComponent<TweenAlpha>();
        tile.tweenAlpha.enabled = false;

        tile.bgSprite = Kit.Obj<UISprite>("Background", go);
        tile.letterLabel = Kit.Obj<UILabel>("Letter", go);
        tile.topScoreLabel = Kit.Obj<UILabel>("TopScore", go);
        tile.scoreSprite = Kit.Obj<UISprite>("ScoreBackground", go, false);
        tile.scoreLabel = Kit.Obj<UILabel>("Score", tile.scoreSprite.gameObject);
        tile.powSprite = Kit.Obj<UISprite>("Pow", go, false);
        tile.glowSprite = Kit.Obj<UISprite>("Glow", go, false);
        tile.motionLines = new GameObject[4];
        for (int i = 0; i < tile.motionLines.Length; i++)
            tile.motionLines[i] = Kit.Obj("MotionLines_" + i, go, false);
        return go;
    }
}
