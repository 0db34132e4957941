/*
 * Shows the versus screen before a match. SaveDataAndShowVersusScreen fills static fields with the
 * challenge id, both players' info and the game settings, and opens the screen unless instantiated
 * is true. Start starts a timer that, after waitFor seconds, starts the game with those values.
 * Meanwhile Start fills labels, pictures, frames and ranks. A missing opponent name or bracket is
 * requested from the server and filled in when the reply arrives. Image download events reload
 * whichever photo matches the downloaded user id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MivoNor.Utils;

public class VersusScreenController : MonoBehaviour
{
    [Header("Game Vars")]
    [Space(5)]
    public UILabel gameModeLabel;
    public UILabel gameTypeLabel;
    public UILabel boardSizeLabel;

    [Space(10)]
    [Header("Player Vars")]
    [Space(5)]
    public UITexture playerPhoto;
    public UILabel playerName;
    public UILabel playerCountry;
    public UILabel playerRank;
    public UILabel playerRating;
    public ProfileFrame playerProfileFrame;

    [Space(10)]
    [Header("Opponent Vars")]
    [Space(5)]
    public UITexture opponentPhoto;
    public UILabel opponentName;
    public UILabel oppponentCountry;
    public UILabel opponentRank;
    public UILabel opponentRating;
    public ProfileFrame opponentProfileFrame;
    [Space(5)]

    public CsvReader csvReader;
    [Space(10)]
    public UILabel subText;
    public Texture defaultTexture;
    public string defaultTextureName;
    /// <summary>
    /// Static so values saved before the screen exists are still there when its instance starts.
    /// </summary>
    public static string challengeId;
    public static GamePlayManager.PlayersInfo playersInfo;
    public static bool fromMatchMakingScreen;
    public static string gameMode;
    public static string gameType;
    public static string boardSize;
    /// <summary>
    /// In seconds; the game starts after this delay whether or not the opponent details, stats or
    /// ranks have arrived.
    /// </summary>
    private float waitFor = 5;
    // Use this for initialization
    void Start()
    {
        csvReader = GameObject.Find("CsvReader").GetComponent<CsvReader>();

        StartCoroutine(WaitAndStartGame());
        PopulateScreen();
    }

    void OnEnable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded += OnImageDownloaded;
    }

    void OnDisable()
    {
        DownloadAndCacheImages.instance.ImageDownloaded -= OnImageDownloaded;
    }

    void OnDestroy()
    {
        // A profile reply that comes after the screen is gone finds no handler.
        UserRegistrationManager.OnUserReceived -= OpponentDetailsrecieved;
    }


    public static void SaveDataAndShowVersusScreen(string id, GamePlayManager.PlayersInfo info, bool matchMaking, string mode, string type, string board, bool instantiated = false
        )
    {
        // When instantiated is true the screen already exists, so only the static values are
        // stored.
        if (!instantiated)
        {
            ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.VersusScreen);
            MonoSingleton<MenuUIController>.Instance.Show(false);
        }
        challengeId = id;
        playersInfo = info;
        fromMatchMakingScreen = matchMaking;
        gameMode = mode;
        gameType = type;
        boardSize = board;
    }

    void PopulateScreen()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundEffectId.tense);
        // "VOID" shows Dictionary and any other mode shows Challenge; "RANKED" shows Ranked and
        // any other type shows Unranked.
        gameModeLabel.text = gameMode == "VOID" ? "Dictionary" : "Challenge";
        gameTypeLabel.text = gameType == "RANKED" ? "Ranked" : "Unranked";
        boardSizeLabel.text = boardSize;
        subText.text = fromMatchMakingScreen ? GameConstants.versusScreenMatchSubtext : GameConstants.versusScreenInviteSubtext;
        LoadPlayerDetails();

        LoadFrames();

        // A null opponent name means only the id is known, so the profile is requested by id and
        // drawn in OpponentDetailsrecieved.
        if (playersInfo.opponentsName != null)
        {
            LoadOpponentDetails();
        }
        else
        {
            UserRegistrationManager.OnUserReceived += OpponentDetailsrecieved;
            MonoSingleton<UserRegistrationManager>.Instance.GetAnotheUserById(playersInfo.opponentId);
        }
        GetPlayerRanks();
    }

    void LoadPlayerDetails()
    {
        playerName.text = playersInfo.playersName;
        playerCountry.text = playersInfo.playerCountry;
        // Shown as "0" until the GetPlayerRanks reply replaces it.
        playerRank.text = "0";
        playerRating.text = playersInfo.playerRating + " Rating";
        DownloadAndCacheImages.instance.LoadImageFromFile(playerPhoto, defaultTexture, playersInfo.playerPicUrl, playersInfo.playerId, defaultTextureName);       
    }

    void OpponentDetailsrecieved(UserModel details)
    {
        // One-shot handler on a static event; OnDestroy also removes it in case no reply came.
        UserRegistrationManager.OnUserReceived -= OpponentDetailsrecieved;
        // Fills playersInfo so the game started by WaitAndStartGame gets the opponent details, if
        // the reply arrived first.
        playersInfo.opponentId = details.userId;
        playersInfo.opponentsName = details.displayName;
        playersInfo.opponentPicUrl = details.scriptData.profilePicURL;
        playersInfo.opponentCountry = details.scriptData.location.country;
        playersInfo.opponentRating = details.scriptData.rating;
        LoadOpponentDetails();
    }

    void LoadOpponentDetails()
    {
        
        opponentName.text = playersInfo.opponentsName;
        oppponentCountry.text = playersInfo.opponentCountry;
        opponentRank.text = "0";
        opponentRating.text = playersInfo.opponentRating + " Rating";
        DownloadAndCacheImages.instance.LoadImageFromFile(opponentPhoto, defaultTexture, playersInfo.opponentPicUrl, playersInfo.opponentId, defaultTextureName);
    }

    void LoadFrames()
    {
        // With no usable bracket, stats are requested for a UserModel holding only the opponent
        // id, and OnGetStats sets both frames. Otherwise the opponent frame uses
        // GamePlayManager.info and the player frame uses the stored bracket.
        if (playersInfo.opponentBracket == "null" || String.IsNullOrEmpty(playersInfo.opponentBracket))
        {
            UserStatsModel userStats = new UserStatsModel();
            UserModel user = new UserModel();
            user.userId = playersInfo.opponentId;

            UserProfileManager.GetUserProfileManager().GetUserStats(user, userStats, OnGetStats);
        }
        else
        {
            opponentProfileFrame.SetFrame(GamePlayManager.info.opponentBracket);
            playerProfileFrame.SetFrame(MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket);
        }
    }

    void OnGetStats(UserStatsModel userStats, string status)
    {
        // Stats for any other user are ignored. On failure only the player's frame is set and the
        // opponent's frame is left as it was.
        if (userStats.userId == playersInfo.opponentId)
        {
            if (status == "success")
            {
                opponentProfileFrame.SetFrame(userStats.leaderBoardBracket);
                playersInfo.opponentBracket = userStats.leaderBoardBracket;
            }

            playerProfileFrame.SetFrame(MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket);
            playersInfo.playerBracket = MonoSingleton<UserRegistrationManager>.Instance.PlayerLeaderboardBracket;
        }
    }

    IEnumerator WaitAndStartGame()
    {
        yield return new WaitForSeconds(waitFor);
        // Reads the static values at this moment, so replies that arrived during the wait are
        // included.
        GamePlayManager.SetGameAndStart(challengeId, playersInfo);
    }

    void OnImageDownloaded(string userId)
    {
        // The two checks are independent; an id matching both reloads both photos.
        if (playersInfo.opponentId.Equals(userId))
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(opponentPhoto, defaultTexture, playersInfo.opponentPicUrl, playersInfo.opponentId, defaultTextureName);
        }
        if (playersInfo.playerId.Equals(userId))
        {
            DownloadAndCacheImages.instance.LoadImageFromFile(playerPhoto, defaultTexture, playersInfo.playerPicUrl, playersInfo.playerId, defaultTextureName);
        }
    }

    void DestroyTexture()
    {
        if (playerPhoto != null && playerPhoto.mainTexture != null && !playerPhoto.mainTexture.name.Equals(defaultTextureName))
        {
            DestroyImmediate(playerPhoto.mainTexture);
        }

        if (opponentPhoto != null && opponentPhoto.mainTexture != null && !opponentPhoto.mainTexture.name.Equals(defaultTextureName))
        {
            DestroyImmediate(opponentPhoto.mainTexture);
        }
    }

    void GetPlayerRanks()
    {
        List<string> playerIds = new List<string>();

        // The order matters: the reply's ranks[0] belongs to the player and ranks[1] to the
        // opponent.
        playerIds.Add(playersInfo.playerId);
        playerIds.Add(playersInfo.opponentId);

        GameSparks.Core.GSRequestData data = new GameSparks.Core.GSRequestData();
        data.AddStringList("ids", playerIds);
        new GameSparks.Api.Requests.LogEventRequest_GetPlayersRank().Set_players(data).Send((response) =>
        {
            if (!response.HasErrors && response.ScriptData.ContainsKey("ranks"))
            {
                if (response.ScriptData.GetIntList("ranks") != null)
                {
                    List<int> ranks = response.ScriptData.GetIntList("ranks");
                    // Rank 0 means no rank; for example ranks [12, 0] show "12" and "Unranked".
                    playerRank.text = ranks[0] == 0 ? "Unranked" : ranks[0].ToString();
                    opponentRank.text = ranks[1] == 0 ? "Unranked" : ranks[1].ToString();
                }

            }
            else if (response.HasErrors)
            {
                // A "timeout" error shows the internet alert and any other error shows the general
                // error. A reply with no errors and no "ranks" key changes nothing.
                if (response.Errors.GetString("error") == "timeout")
                {
                    PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK", true, null);
                }
                else
                {
                    PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK", true, null);
                }
            }
        });
    }
}
