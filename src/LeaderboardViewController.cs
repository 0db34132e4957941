/*
 * Shows the leaderboard for one bracket. A dropdown picks the bracket, SetBracket clears the grid
 * and requests that bracket's entries from GameSparks, and the reply fills the grid with
 * LeaderboardItem rows. A separate card for the player appears at the bottom when the reply gives
 * the player a positive rank. Update hides that card while the player's own row is visible in the
 * scroll, moving the panel's bottom anchor offset between 94 and 220 to match.
 * LeaderBoardEntryData is a plain JSON model with empty and zero defaults.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Newtonsoft.Json;

public class LeaderboardViewController : MonoBehaviour {

    public LeaderboardItem leaderboardItemPrefab;

    [Header("Display Objects")]
    public UISprite arrowIndicator;
    public UILabel subtitleDropdownLabel;
    public GameObject dropDownParent;
    public UIScrollView leaderboardScroll;
    public UIPanel leaderboardScrollPanel;
    public UIGrid leaderboardGrid;
    public LeaderboardItem playerLeaderboardCard;
    public GameObject[] bracketTicks;

    /// <summary>
    /// Static bracket number that OnEnable converts to a name, so whatever value it holds when the
    /// view opens picks the bracket shown.
    /// </summary>
    public static int bracket = 0;

    /// <summary>
    /// The player's own row in the grid, or null when the current bracket has none; Update toggles
    /// the bottom card only while it is set.
    /// </summary>
    public UIWidget playerCardInScrollWidget;

    /// <summary>
    /// Number of the bracket shown, used to tick the matching dropdown entry.
    /// </summary>
    private int m_BracketNumber;

    void OnEnable () {
        SetBracket(GameConstants.GetBracketNameFromNumber(LeaderboardViewController.bracket));
    }
    // Show or hide player's card at the bottom of the leaderboard grid
    void Update()
    {
       
        if( playerCardInScrollWidget != null) {
            // Each branch also checks the card's current state, so SetActive and the anchor change
            // run only on a switch, not every frame.
            if(playerCardInScrollWidget.isVisible && playerLeaderboardCard.gameObject.activeSelf) {
                NGUITools.SetActive(playerLeaderboardCard.gameObject, false);
                leaderboardScrollPanel.bottomAnchor.Set(1f, 94);
            } else if(!playerCardInScrollWidget.isVisible && !playerLeaderboardCard.gameObject.activeSelf) {
                NGUITools.SetActive(playerLeaderboardCard.gameObject, true);
                leaderboardScrollPanel.bottomAnchor.Set(1f, 220);
            }
        }
    }
    public void SelectBracket (string bracket) {
        // Negating z flips the arrow between its two orientations, matching the flip made when the
        // dropdown was opened.
        arrowIndicator.transform.localEulerAngles = new Vector3 (0f, 0f, arrowIndicator.transform.localEulerAngles.z * -1f);
        NGUITools.SetActive(dropDownParent.gameObject, false);
        SetBracket(bracket);
    }

    public void SetBracket (string bracket = "PLATINUM") {
        subtitleDropdownLabel.text = bracket;

        // Old rows are destroyed and their reference cleared before the request, so Update never
        // tracks a destroyed row.
        NGUITools.DestroyChildren (leaderboardGrid.transform);
        playerCardInScrollWidget = null;
        // The player's card shows again only if this bracket ranks the player.
        NGUITools.SetActive(playerLeaderboardCard.gameObject, false);
        leaderboardScrollPanel.bottomAnchor.Set(1f, 94);
        m_BracketNumber = GameConstants.GetBracketNumberFromName(bracket);
        GetEntriesByBracket(m_BracketNumber);
    }

    public void ToggleBracketsDropDown () {
        arrowIndicator.transform.localEulerAngles = new Vector3 (0f, 0f, arrowIndicator.transform.localEulerAngles.z * -1f);
        // Ticks are refreshed only when opening, with the tick on the index equal to
        // m_BracketNumber.
        if (!dropDownParent.gameObject.active) {
            for (int i = 0; i < bracketTicks.Length; i++) {
                NGUITools.SetActive (bracketTicks[i], i == m_BracketNumber);
            }
        }
        NGUITools.SetActive (dropDownParent.gameObject, !dropDownParent.gameObject.active);
    }

    public void GetEntriesByBracket (int tierNumber) {

        // The loader stays until the reply. An error shows a popup and stops; a reply without
        // ScriptData or without "leaderboardEntries" leaves the grid empty.
        LoadingManager.Instance.ShowLoading(true);

        new GameSparks.Api.Requests.LogEventRequest_GetLeaderBoardEntriesByBracket ()
            .Set_BracketNumber (tierNumber)
            .Send ((response) => {
                LoadingManager.Instance.ShowLoading(false);
                if (response.HasErrors) {
                    string error = response.Errors.GetString("error");
                    if(error == "timeout") {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
                    } else {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError);
                    }
                    return;
                }

                if (response.ScriptData == null) {
                    return;
                }

                // Deserialize Leaderboard entries
                if (response.ScriptData.ContainsKey ("leaderboardEntries")) {

                    LeaderboardEntriesResponse returnedResponse = JsonConvert.DeserializeObject<LeaderboardEntriesResponse>(response.ScriptData.JSON);
                    if (returnedResponse.playerLeaderboardEntry != null) {
                        // A rank of 0 or less means the player is unranked here, so the card stays
                        // hidden as SetBracket left it, at offset 94.
                        if (returnedResponse.playerLeaderboardEntry.rank > 0) {
                            playerLeaderboardCard.PopulateCard (returnedResponse.playerLeaderboardEntry);
                            NGUITools.SetActive(playerLeaderboardCard.gameObject, true);
                            leaderboardScrollPanel.bottomAnchor.Set(1f, 220);
                        } else 
                            leaderboardScrollPanel.bottomAnchor.Set(1f, 94);
                    }
                    
                    if (returnedResponse.leaderboardEntries != null && returnedResponse.leaderboardEntries.Count > 0) {
                        foreach (LeaderboardEntryModel entry in returnedResponse.leaderboardEntries) {
                            GameObject newLeaderboardItem = NGUITools.AddChild (leaderboardGrid.gameObject, leaderboardItemPrefab.gameObject);
                            UISprite sprite = newLeaderboardItem.GetComponent<UISprite>();
                            // Anchoring left at 0 and right at 1 stretches each row across the
                            // scroll's width.
                            sprite.leftAnchor.Set(leaderboardScroll.transform, 0f, 0f);
                            sprite.rightAnchor.Set(leaderboardScroll.transform, 1f, 0f);
                            newLeaderboardItem.GetComponent<LeaderboardItem>().PopulateCard (entry);

                            if ( returnedResponse.playerLeaderboardEntry != null) {
                                // The player's row is found by user id and kept for Update's
                                // visibility check.
                                if (returnedResponse.playerLeaderboardEntry.rank > 0)
                                    // Getting leaderboard item of player for checking in Update() if it's visible in scroll
                                    if (entry.userId == returnedResponse.playerLeaderboardEntry.userId) 
                                        playerCardInScrollWidget = newLeaderboardItem.GetComponent<UIWidget>();
                            }
                        }
                        // Rows are laid out once all are added, then the scroll returns to its
                        // start position.
                        leaderboardGrid.Reposition ();
                        leaderboardScroll.ResetPosition ();
                    }
                }
            });
    }

    
}

[System.Serializable]
public class LeaderBoardEntryData {
    //leaderboardEntries
    public string userId;
    public int RankingValue;
    public int rank;

    /// <summary>
    /// Json.NET uses this constructor, so fields absent from the JSON keep an empty id and zero
    /// values.
    /// </summary>
    [JsonConstructor]
    public LeaderBoardEntryData() {
        this.userId = string.Empty;
        this.rank = 0;
        this.RankingValue = 0;
    }
}
