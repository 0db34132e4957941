// Scene 1, "MenuScene": the word list, "UI Root" with its ScreenTransitionManager, the letterbox, the tab
// bar (MenuUIController), the tab screens and the screens they open (in the scene; prefabs in
// listOfPanelPrefabs for those the code destroys on leaving or instantiates elsewhere), the card and row
// prefabs their lists instantiate, and the completed games' results panel. PopupPrefabs gives the boot
// scene's PopupManager the purchase and rank popups it instantiates in this scene.
// Prefab parts are children of their own (a copy gets no blank widgets); scene widgets that the code only
// writes to are left to the engine's blanks.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class MenuScene
{
    /// <summary>The default picture's name: ProfileUIController passes "DefaultUserImage", the others their
    /// defaultImageName, and the cards destroy any shown texture not named so.</summary>
    const string DefaultImageName = "DefaultUserImage";

    /// <summary>Pooled rows per list; row heights: a grid's offset is its row step, a table's
    /// itemPrefabHeight gives each row type's height (its offset is the gap, none here).</summary>
    const int PoolSize = 8, CardHeight = 250, RowHeight = 150, HeaderHeight = 80;

    /// <summary>The pooled lists' visible area (fewer rows than the pool).</summary>
    const int ListWidth = 1080, ListHeight = 900;

    static Texture s_defaultImage;

    static Texture DefaultImage
    {
        get
        {
            if (s_defaultImage == null)
                s_defaultImage = new Texture2D(2, 2) { name = DefaultImageName };
            return s_defaultImage;
        }
    }

    public static void Build()
    {
        Scenes.CsvReader();

        GameObject uiRoot = Kit.Obj("UI Root");
        ScreenTransitionManager transitions = uiRoot.AddComponent<ScreenTransitionManager>();
        transitions.myUIRoot = uiRoot.transform;
        // Ads show only in this scene (AdsManager.ShowAds).
        uiRoot.AddComponent<ShowAdDemo>();

        // UserProfileController anchors to its bottom bar; AspectRatioScaler and LetterboxColorOnEnable wait for it.
        LetterboxController letterbox = Kit.Obj<LetterboxController>("Letterbox", uiRoot);
        Kit.Set(letterbox, "defaultColours", new List<Color> { Color.black, Color.black });

        GameObject nonFriendProfile = NonFriendProfilePrefab();
        GameObject versus = VersusScreenPrefab();
        // Destroyed when left (ResetPasswordController.BackButtonPressed, MatchMakingPanelController.Back),
        // or instantiated by GameOverPanel too: these come from prefabs.
        transitions.listOfPanelPrefabs = new List<GameObject> { ChangePasswordPrefab(), MatchMakingPrefab(), nonFriendProfile, versus };

        GameOverPanel gameOver = GameOver(uiRoot, nonFriendProfile, versus);
        GamesScreen(uiRoot, gameOver);
        LeaderboardScreen(uiRoot);
        FriendsScreen(uiRoot);
        SearchScreen(uiRoot);
        ProfileScreen(uiRoot);
        SettingScreen(uiRoot);
        StoreScreen(uiRoot);

        // The tab bar is not a panel: Show(false) hides it over the matchmaking and versus screens.
        MenuUIController menu = Kit.Obj<MenuUIController>("Tabbar", uiRoot);
        menu.gameObject.AddComponent<UIWidget>();
        // Spans the bottom letterbox bar's width.
        AspectRatioScaler scaler = menu.gameObject.AddComponent<AspectRatioScaler>();
        Kit.Set(scaler, "useBottomLetterbox", true);
        Kit.Set(scaler, "horizontalScaling", true);
        Kit.Set(scaler, "rightRelative", 1f);

        // On Start: the tab bar shown, the results panel hidden.
        MenuSceneUIInit init = uiRoot.AddComponent<MenuSceneUIInit>();
        Kit.Set(init, "activeObjects", new List<GameObject> { menu.gameObject });
        Kit.Set(init, "inactiveObjects", new List<GameObject> { gameOver.gameObject });
    }

    /// <summary>The popups PopupManager adds under "UI Root" (ShowAdsPopup, ShowChallengePopup,
    /// ShowRankedPopup, ShowMyRankPopup).</summary>
    public static void PopupPrefabs(PopupManager popups)
    {
        Kit.Set(popups, "NoAdsIAPModal", Kit.Prefab<NoAdsPopup>("NoAdsPopup").gameObject);
        Kit.Set(popups, "ChallengeModeIAPModal", Kit.Prefab<ChallengeModePopup>("ChallengeModePopup").gameObject);
        Kit.Set(popups, "RankedModeIAPModal", Kit.Prefab<RankedModePopup>("RankedModePopup").gameObject);
        MyRankModal rank = Kit.Prefab<MyRankModal>("MyRankModal");
        Widgets(rank);
        Kit.Set(popups, "MyRankModal", rank.gameObject);
    }

    // ---- the games tab: ongoing games, invitations, completed games ----

    static void GamesScreen(GameObject uiRoot, GameOverPanel gameOver)
    {
        GamesTabUIController games = Kit.Panel<GamesTabUIController>("GamesScreen", uiRoot, true);
        // The bars take the games screen's background while it shows.
        LetterboxColorOnEnable colours = games.gameObject.AddComponent<LetterboxColorOnEnable>();
        colours.topColour = Color.white;
        colours.bottomColour = Color.white;
        games.onGoingGames = Tab(games.gameObject, "CurrentGames", true);
        games.invitations = Tab(games.gameObject, "Invitations", false);
        games.completedGames = Tab(games.gameObject, "CompletedGames", false);

        OnGoingGamesController ongoing = games.onGoingGames.tab.AddComponent<OnGoingGamesController>();
        ongoing.parentUI = games;
        ongoing.gameCardPrefab = GameCardPrefab();
        ongoing.gridHandler = Scroll<GenericTableHandler>(ongoing.gameObject, ongoing.gameCardPrefab, 0);
        ongoing.gridHandler.itemPrefabHeight = new[] { CardHeight };
        ongoing.gamesScroll = ongoing.gridHandler.scrollView;
        ongoing.gamesGrid = ongoing.gridHandler.GetComponent<UITable>();

        InvitesViewController invites = games.invitations.tab.AddComponent<InvitesViewController>();
        invites.parentUI = games;
        invites.inviteCardPrefab = InviteCardPrefab();
        invites.gridHandler = Scroll<GenericGridHandler>(invites.gameObject, invites.inviteCardPrefab, CardHeight);
        invites.invitesScroll = invites.gridHandler.scrollView;
        invites.invitesGrid = invites.gridHandler.GetComponent<UIGrid>();

        CompletedGamesController completed = games.completedGames.tab.AddComponent<CompletedGamesController>();
        completed.gameOverPanel = gameOver;
        completed.completedGameCardPrefab = CompletedGameCardPrefab();
        completed.completedScroll = ScrollView(completed.gameObject);
        completed.completedGamesGrid = Kit.Obj<UIGrid>("Grid", completed.completedScroll.gameObject);
    }

    /// <summary>A tab's content object, with its title and the title's underline.</summary>
    static GamesTabUIController.Tab Tab(GameObject screen, string name, bool shown)
    {
        UILabel title = Kit.Obj<UILabel>(name + "Title", screen);
        return new GamesTabUIController.Tab
        {
            tab = Kit.Obj(name, screen, shown),
            title = title,
            titleUnderline = Kit.Obj("Underline", title.gameObject, shown)
        };
    }

    /// <summary>The results panel CompletedGamesController opens; it opens a profile or the versus screen
    /// in its own panel.</summary>
    static GameOverPanel GameOver(GameObject uiRoot, GameObject nonFriendProfile, GameObject versus)
    {
        GameOverPanel panel = Kit.Obj<GameOverPanel>("GameOver_Panel", uiRoot, false);
        panel.nonFriendProfileScrenPrefab = nonFriendProfile;
        panel.versusScreenPrefab = versus;
        // As in the game scene's panel: container 1 (the local player) orange, the opponent blue.
        panel.playerColor = new Color32(255, 140, 0, 255);
        panel.opponentcolor = new Color32(0, 120, 255, 255);
        panel.gameProfilePanel = Kit.Obj<UIPanel>("GameProfilePanel", uiRoot, false);
        panel.dataContainer = Kit.Obj("DataContainer", panel.gameObject);
        panel.gameOverDataContainer1 = Kit.Obj<GameOverDataContainer>("Player1", panel.dataContainer);
        panel.gameOverDataContainer2 = Kit.Obj<GameOverDataContainer>("Player2", panel.dataContainer);
        panel.gameOverDataContainer1.defaultImageName = DefaultImageName;
        panel.gameOverDataContainer2.defaultImageName = DefaultImageName;
        return panel;
    }

    static GameObject GameCardPrefab()
    {
        ScrollItemPositionTracker tracker = Kit.Prefab<ScrollItemPositionTracker>("GameCard");
        // The table lays the cards out by this widget's height.
        tracker.gameObject.AddComponent<UIWidget>().height = CardHeight;
        GameCard card = tracker.gameObject.AddComponent<GameCard>();
        card.scrollItemPositionTracker = tracker;
        card.defaultImageName = DefaultImageName;
        Widgets(tracker);
        Widgets(card);
        return card.gameObject;
    }

    static GameObject InviteCardPrefab()
    {
        ScrollItemPositionTracker tracker = Kit.Prefab<ScrollItemPositionTracker>("InviteCard");
        InviteCard card = tracker.gameObject.AddComponent<InviteCard>();
        card.defaultImageName = DefaultImageName;
        Widgets(tracker);
        Widgets(card);
        return card.gameObject;
    }

    static GameObject CompletedGameCardPrefab()
    {
        CompletedGameCard card = Kit.Prefab<CompletedGameCard>("CompletedGameCard");
        card.defaultImageName = DefaultImageName;
        Widgets(card);
        return card.gameObject;
    }

    // ---- leaderboard ----

    static void LeaderboardScreen(GameObject uiRoot)
    {
        LeaderboardViewController board = Kit.Panel<LeaderboardViewController>("LeaderBoardScreen", uiRoot);
        board.leaderboardScroll = ScrollView(board.gameObject);
        board.leaderboardScrollPanel = board.leaderboardScroll.panel;
        board.leaderboardGrid = Kit.Obj<UIGrid>("Grid", board.leaderboardScroll.gameObject);

        LeaderboardItem item = Kit.Prefab<LeaderboardItem>("LeaderboardItem");
        // Each row is anchored to the scroll view through its sprite.
        item.gameObject.AddComponent<UISprite>();
        item.defaultImageName = DefaultImageName;
        Widgets(item);
        board.leaderboardItemPrefab = item;

        // The player's own row under the list, shown while theirs is out of view.
        board.playerLeaderboardCard = Kit.Obj<LeaderboardItem>("PlayerCard", board.gameObject, false);
        board.playerLeaderboardCard.defaultImageName = DefaultImageName;

        // One tick a bracket (GameConstants: 0 Platinum to 5 Zinc) in the drop-down.
        board.dropDownParent = Kit.Obj("BracketsDropDown", board.gameObject, false);
        board.bracketTicks = new GameObject[6];
        for (int i = 0; i < board.bracketTicks.Length; i++)
            board.bracketTicks[i] = Kit.Obj("Tick", Kit.Obj(GameConstants.GetBracketNameFromNumber(i), board.dropDownParent), false);
    }

    // ---- friends and player search ----

    static void FriendsScreen(GameObject uiRoot)
    {
        FriendsTabUIController friends = Kit.Panel<FriendsTabUIController>("UserFriendsScreen", uiRoot);
        friends.tableHandler = Scroll<GenericTableHandler>(friends.gameObject, FriendRowPrefab(), 0);
        // By FriendsContainerUIController's row type: 0 a player, 1 the requests header, 2 the separator.
        friends.tableHandler.itemPrefabHeight = new[] { RowHeight, HeaderHeight, HeaderHeight };
    }

    /// <summary>A friends list row: a player, or the friend requests header, or the separator before the
    /// friends.</summary>
    static GameObject FriendRowPrefab()
    {
        ScrollItemPositionTracker tracker = Kit.Prefab<ScrollItemPositionTracker>("FriendRow");
        FriendsContainerUIController row = tracker.gameObject.AddComponent<FriendsContainerUIController>();
        row.scrollItemPositionTrackerObject = tracker;

        UserConainerPopulateUiController user = Kit.Obj<UserConainerPopulateUiController>("UserContainer", row.gameObject);
        UserContainer(user, tracker);
        row.userContainer = user.gameObject;
        row.userContainerTexture = user.gameObject.AddComponent<UITexture>();

        row.friendRequestText = Kit.Obj("FriendRequestText", row.gameObject);
        row.friendRequestContainerTexture = row.friendRequestText.AddComponent<UITexture>();
        row.friendSeparatorSection = Kit.Obj("FriendSeparator", row.gameObject);
        row.friendSeparatorSectionTexture = row.friendSeparatorSection.AddComponent<UISprite>();
        return row.gameObject;
    }

    static void SearchScreen(GameObject uiRoot)
    {
        SearchUserUIController search = Kit.Panel<SearchUserUIController>("SearchUserScreen", uiRoot);
        ScrollItemPositionTracker tracker = Kit.Prefab<ScrollItemPositionTracker>("UserRow");
        UserContainer(tracker.gameObject.AddComponent<UserConainerPopulateUiController>(), tracker);
        Widgets(tracker);
        search.gridHandler = Scroll<GenericGridHandler>(search.gameObject, tracker.gameObject, RowHeight);
    }

    /// <summary>A player's card (search rows, friends rows): picture, frame, name, country, bracket and the
    /// action for the relation.</summary>
    static void UserContainer(UserConainerPopulateUiController user, ScrollItemPositionTracker tracker)
    {
        user.scrollItemPositionTrackerObject = tracker;
        user.defaultImageName = DefaultImageName;
        Widgets(user);
    }

    // ---- my profile, another player's profile ----

    static void ProfileScreen(GameObject uiRoot)
    {
        MyProfileController profile = Kit.Panel<MyProfileController>("ProfileScreen", uiRoot);
        ProfileParts(profile);
        // The "+" over the picture, shown until the player has one (GetProfilePicture, ShowProfilePicture hide it).
        profile.plusProfilePicOption = Kit.Obj<UISprite>("PlusProfilePicOption", profile.gameObject);
        // HighlightOption shows an option's first child.
        profile.dictionaryBg = Option("DictionaryOption", profile.gameObject);
        profile.challengeBg = Option("ChallengeOption", profile.gameObject);
        profile.rankedBg = Option("RankedOption", profile.gameObject);
        profile.unrankedBg = Option("UnrankedOption", profile.gameObject);
        profile.Bg15 = Option("Board15x15Option", profile.gameObject);
        profile.Bg21 = Option("Board15x21Option", profile.gameObject);
    }

    static UISprite Option(string name, GameObject parent)
    {
        UISprite option = Kit.Obj<UISprite>(name, parent);
        Kit.Obj("Highlight", option.gameObject);
        return option;
    }

    /// <summary>Another player's profile, reached from cards, rows, the leaderboard and the results panel.</summary>
    public static GameObject NonFriendProfilePrefab()
    {
        GameObject screen = Kit.Prefab("UserProfile _NonFriend");
        screen.AddComponent<IamPanel>();
        UserProfileController profile = screen.AddComponent<UserProfileController>();
        ProfileParts(profile);
        profile.scroll = Kit.Obj<UIPanel>("Scroll View", screen);
        profile.scrollView = profile.scroll.gameObject.AddComponent<UIScrollView>();
        Widgets(profile);
        // An NGUI button takes its presses through its collider.
        profile.profileButton.gameObject.AddComponent<BoxCollider>();
        return screen;
    }

    /// <summary>What the profile screens' stats need besides widgets: the word grids inside their containers
    /// (PopulateGrid reads the grid's parent widget), the letter prefabs (letter label then score label),
    /// the pie chart's curve (its last key's time is the fill's length).</summary>
    static void ProfileParts(ProfileUIController profile)
    {
        profile.bestScoringWordContainer = Kit.Obj<UIWidget>("BestScoringWord", profile.gameObject);
        profile.bestScoringWordGrid = Kit.Obj<UIGrid>("Grid", profile.bestScoringWordContainer.gameObject);
        profile.longestWordContainer = Kit.Obj<UIWidget>("LongestWord", profile.gameObject);
        profile.longestWordGrid = Kit.Obj<UIGrid>("Grid", profile.longestWordContainer.gameObject);
        profile.pfLetterBig = LetterPrefab("LetterBig");
        profile.pfLetterSmall = LetterPrefab("LetterSmall");
        Kit.Set(profile, "lerpCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
    }

    static UIWidget LetterPrefab(string name)
    {
        UIWidget letter = Kit.Prefab<UIWidget>(name);
        Kit.Obj<UILabel>("Letter", letter.gameObject);
        Kit.Obj<UILabel>("Score", letter.gameObject);
        return letter;
    }

    // ---- settings, change password ----

    static void SettingScreen(GameObject uiRoot)
    {
        SettingUIController setting = Kit.Panel<SettingUIController>("SettingScreen", uiRoot);
        // The remove-ads screen: its RemoveAdsPurchase hears the purchase answers while it shows.
        setting.shopScreen = Kit.Obj("ShopScreen", setting.gameObject, false);
        setting.removeAds = setting.shopScreen.AddComponent<RemoveAdsPurchase>();
        setting.removeAds.settings = setting;
    }

    static GameObject ChangePasswordPrefab()
    {
        GameObject screen = Kit.Prefab("ChangePasswordScreen");
        screen.AddComponent<IamPanel>();
        // OnEnable anchors the screen's widget to its parent.
        screen.AddComponent<UIWidget>();
        ResetPasswordController reset = screen.AddComponent<ResetPasswordController>();
        // PasswordChanged goes back to the settings on "ChangePassword".
        reset.ScreenName = "ChangePassword";
        Widgets(reset);
        return screen;
    }

    // ---- matchmaking, versus ----

    static GameObject MatchMakingPrefab()
    {
        GameObject screen = Kit.Prefab("MatchMakingScreen");
        screen.AddComponent<IamPanel>();
        MatchMakingPanelController match = screen.AddComponent<MatchMakingPanelController>();
        // Start searches for the preferred game; MatchNotFound then offers any game (NonPrefferedOnline),
        // which falls back to Offline (FindPreferedGameType): CR_WaitForForcedMatch.
        match.matchType = MatchMakingPanelController.MatchType.PrefferedOnline;
        // Unity's serializer fills the [Serializable] class in the struct; FindMatch reads its rank (0).
        match.playerEntry = new LeaderBoardEntry { RankLeaderboard = new LeaderBoardEntryData() };
        Widgets(match);
        return screen;
    }

    public static GameObject VersusScreenPrefab()
    {
        GameObject screen = Kit.Prefab("VersusScreen");
        screen.AddComponent<IamPanel>();
        VersusScreenController versus = screen.AddComponent<VersusScreenController>();
        versus.defaultTextureName = DefaultImageName;
        Widgets(versus);
        return screen;
    }

    // ---- store ----

    static void StoreScreen(GameObject uiRoot)
    {
        StoreScreenController store = Kit.Panel<StoreScreenController>("StoreScreen", uiRoot);
        UIScrollView scroll = ScrollView(store.gameObject);
        store.centerOnChild = Kit.Obj<UICenterOnChild>("Grid", scroll.gameObject);
        // AnimateStoreItems reads the grid beside the centring.
        store.centerOnChild.gameObject.AddComponent<UIGrid>();

        // One page a product, in NonConsumablesIAP order (the index of the buttons, images and pages;
        // IAPsManager's prices come in the same order).
        string[] products = Enum.GetNames(typeof(StoreScreenController.NonConsumablesIAP));
        var pages = new Transform[products.Length];
        var buttons = new GameObject[products.Length];
        var purchased = new GameObject[products.Length];
        var prices = new UILabel[products.Length];
        for (int i = 0; i < products.Length; i++)
        {
            GameObject page = Kit.Obj(products[i], store.centerOnChild.gameObject);
            page.AddComponent<ScaleScroll>().parentScroll = scroll;
            pages[i] = page.transform;
            buttons[i] = Kit.Obj("PurchaseButton", page);
            prices[i] = Kit.Obj<UILabel>("Price", buttons[i]);
            purchased[i] = Kit.Obj("Purchased", page, false);
        }
        Kit.Set(store, "iapPanels", pages);
        Kit.Set(store, "purchaseButtons", buttons);
        Kit.Set(store, "purchasedImages", purchased);
        Kit.Set(store, "priceLabels", prices);
    }

    // ---- parts ----

    /// <summary>A scroll view: its panel (clipping) on the same object.</summary>
    static UIScrollView ScrollView(GameObject parent)
    {
        UIPanel panel = Kit.Obj<UIPanel>("Scroll View", parent);
        return panel.gameObject.AddComponent<UIScrollView>();
    }

    /// <summary>A pooled list: scroll view, then the grid (GenericGridHandler) or table (GenericTableHandler)
    /// object that lays out the item copies, with its handler.</summary>
    static T Scroll<T>(GameObject parent, GameObject itemPrefab, int offset) where T : AbstractUpdateScroll
    {
        UIScrollView view = ScrollView(parent);
        // The list's clip area, its top at the first row: a row dragged out of it is recycled
        // (ScrollItemPositionTracker).
        view.panel.clipping = UIDrawCall.Clipping.SoftClip;
        view.panel.baseClipRegion = new Vector4(0f, -ListHeight / 2f, ListWidth, ListHeight);
        GameObject grid = Kit.Obj("Grid", view.gameObject);
        // One column: a table's rows as tall as their widgets, a grid's cells one offset apart.
        if (typeof(T) == typeof(GenericTableHandler))
            grid.AddComponent<UITable>().columns = 1;
        else
        {
            UIGrid cells = grid.AddComponent<UIGrid>();
            cells.arrangement = UIGrid.Arrangement.Vertical;
            cells.cellHeight = offset;
        }
        T handler = grid.AddComponent<T>();
        handler.scrollView = view;
        handler.uiPanel = view.panel;
        Kit.Set(handler, "itemPrefab", itemPrefab);
        Kit.Set(handler, "poolSize", PoolSize);
        Kit.Set(handler, "offset", offset);
        return handler;
    }

    /// <summary>For a prefab's component: each empty inspector field of a widget type (GameObject, an
    /// engine or NGUI component, ProfileFrame) gets a child of its own named after the field; texture
    /// fields get the default picture. Fields pointing at the game's other components are set by hand.</summary>
    public static void Widgets(Component owner)
    {
        Assembly engine = typeof(GameObject).Assembly;
        for (Type t = owner.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized
                    && !f.IsDefined(typeof(HideInInspector), false);
                if (!serialized || f.GetValue(owner) != null)
                    continue;
                Type type = f.FieldType;
                object part = null;
                if (type == typeof(GameObject))
                    part = Kit.Obj(f.Name, owner.gameObject);
                else if (type == typeof(ProfileFrame))
                    part = Frame(f.Name, owner.gameObject);
                else if (typeof(Texture).IsAssignableFrom(type))
                    part = DefaultImage;
                else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == engine && !type.IsAbstract)
                {
                    Component widget = Kit.Obj(f.Name, owner.gameObject).AddComponent(type);
                    // A picture shows the default one until it is loaded.
                    if (widget is UITexture picture)
                        picture.mainTexture = DefaultImage;
                    part = widget;
                }
                if (part != null)
                    f.SetValue(owner, part);
            }
        }
    }

    /// <summary>A bracket frame: its sprite and the animator that shows it.</summary>
    static ProfileFrame Frame(string name, GameObject parent)
    {
        ProfileFrame frame = Kit.Obj<ProfileFrame>(name, parent);
        Kit.Set(frame, "frame", Kit.Obj<UISprite>("Frame", frame.gameObject));
        Kit.Set(frame, "animator", frame.gameObject.AddComponent<Animator>());
        return frame;
    }
}
