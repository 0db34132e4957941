/*
 * Lists the player's running and issued games in a pooled scroll view, one page at a time.
 * Enabling the object or regaining focus goes through LoadScreenData to a coroutine that clears
 * the grid, resets the page to 0 and sends the first request. Each server reply is deserialized
 * and handed to GamesRecieved, which merges later pages into currentGames.
 * PopulateScrollItemWithData then fills each card by index from that list, and LoadNextPage asks
 * for the following page.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using MivoNor.Utils;
using UnityEngine;

public class OnGoingGamesController : MonoBehaviour, IManipulateItemsInScroll
{
    public UIScrollView gamesScroll;
    public UITable gamesGrid;
    public List<GameCardModel> currentGames;
    public GameObject gameCardPrefab;
    public GameObject defaultContent;
    public GenericTableHandler gridHandler;
    private bool m_proccessingRequest;
    /// <summary>
    /// 0 means the next reply replaces the list, and anything higher means it is appended.
    /// </summary>
    private int m_currentPage;
    public int numOfEntries = 40;

    public GamesTabUIController parentUI;

    void OnEnable()
    {
        LoadScreenData();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            LoadScreenData();
        }
    }

    /// <summary>
    /// A later page joins the games already listed. An empty first page keeps the placeholder
    /// shown and returns early, leaving currentGames and m_proccessingRequest unchanged.
    /// </summary>
    private void GamesRecieved(List<GameCardModel> ongoingGames)
    {
        LoadingManager.Instance.ShowLoading(false);
        defaultContent.SetActive(false);
        // Earlier games go in front so the indexes stay the same. For example, 40 cards already
        // listed plus a 10-game page gives 50, and listSize becomes 50.
        if (m_currentPage > 0)
            ongoingGames.InsertRange(0, currentGames);
        if (ongoingGames.Count == 0)
        {
            defaultContent.SetActive(true);
            return;
        }
        currentGames = ongoingGames;
        m_proccessingRequest = false;
        // The scroll is rebuilt while the pool is not yet full. Once it is full, only the list
        // length changes and the pooled items are reused.
        if (gridHandler.itemList.Count == 0 || gridHandler.itemList.Count < gridHandler.poolSize) {
            gridHandler.InstantiateScroll(ongoingGames.Count, this, false, false);
        } else {
            gridHandler.listSize = ongoingGames.Count;
        }
    }

    public void GetOnGoingGames(int pageNumber = 0, int numberOfEntries = 40)
    {
        List<string> states = new List<string>();
        states.Add("RUNNING");
        states.Add("ISSUED");
        GSRequestData _scriptData = new GSRequestData();
        _scriptData.AddStringList("states", states);
        new LogEventRequest_GetGamesByState()
            .Set_States(_scriptData)
            .Set_PageNumber(pageNumber)
            .Set_NumOfEntries(numberOfEntries)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    LoadingManager.Instance.ShowLoading(false);
                    var jsonMessage = response.ScriptData.JSON;
                    GameCardResponse gameCardResponse = JsonConvert.DeserializeObject<GameCardResponse>(jsonMessage);
                    // A successful reply with no gameCards list only hides the loading indicator
                    // and leaves the grid as it is.
                    if (gameCardResponse.gameCards != null)
                    {
                        GamesRecieved(gameCardResponse.gameCards);
                    }
                    return;
                }
                else
                {
                    LoadingManager.Instance.ShowLoading(false);
                    // A "timeout" error shows the internet alert, and every other error shows the
                    // general error popup.
                    if (response.Errors.GetString("error") == "timeout")
                    {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No");
                    }
                    else
                    {
                        PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No");
                    }
                }
            });
    }

    public void LoadScreenData()
    { 
        parentUI.CheckLatestInvitationTime();
        // Unity cannot start a coroutine on an inactive object, so data loads only while this
        // object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CR_LoadScreenData());
        }
    }

    IEnumerator CR_LoadScreenData()
    {
        // The grid is cleared both before and after the frame wait. Page 0 makes GamesRecieved
        // replace the list instead of appending to it.
        gridHandler.ClearGrid();
        m_currentPage = 0;
        LoadingManager.Instance.ShowLoading(true);
        yield return new WaitForEndOfFrame();
        gridHandler.ClearGrid();
        GetOnGoingGames(m_currentPage, 40);
        ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
    }

    public void PopulateScrollItemWithData(GameObject obj, int index)
    {
        obj.name = "item_" + index;
        obj.GetComponent<GameCard>().Init(currentGames[index], index);
    }

    public void LoadNextPage()
    {
        m_proccessingRequest = true;
        // The page number is incremented before the call, so the first call after a reload asks
        // for page 1.
        GetOnGoingGames(++m_currentPage, 40);
    }
}
