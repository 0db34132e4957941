/*
 * Loads the player's received game invites from GameSparks page by page and shows them in a pooled
 * scroll, one InviteCard per invite. LoadInvites starts again from page 0, GetInvites sends the
 * request, and InvitesRecieved merges and displays the result. gridHandler calls
 * PopulateScrollItemWithData to bind each visible item to currentInvites by index. Declines arrive
 * through InviteCard.RemoveCardAtIndex; this controller subscribes while loading and drops the
 * subscription when disabled or unfocused.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class InvitesViewController : MonoBehaviour, IManipulateItemsInScroll {

    public UIScrollView invitesScroll;
    public UIGrid invitesGrid;
    public List<InviteCardModel> currentInvites;
    public GameObject inviteCardPrefab;
    public GameObject defaultContent;
    public GenericGridHandler gridHandler;
    public GamesTabUIController parentUI;
    private bool m_proccessingRequest;
    /// <summary>
    /// Page last requested; at 0 InvitesRecieved replaces the list, above 0 it adds to it.
    /// </summary>
    private int m_currentPage;
    public int numOfEntries = 40;
    void OnEnable () {
        LoadInvites();
    }
    void OnDisable () {
        InviteCard.RemoveCardAtIndex -= this.RemoveInviteCardOnDecline;
    }
    /// <summary>
    /// Regaining focus reloads so invites received meanwhile appear; losing focus drops the decline
    /// subscription, which LoadInvites restores.
    /// </summary>
    void OnApplicationFocus (bool focus) {
        if(focus) {
            LoadInvites();
        } else {
            InviteCard.RemoveCardAtIndex -= this.RemoveInviteCardOnDecline;
        }
    }
    public void LoadInvites () {
        m_currentPage = 0;
        GetInvites(m_currentPage, 40);
        // Removing before adding keeps exactly one subscription however often LoadInvites runs.
        InviteCard.RemoveCardAtIndex -= this.RemoveInviteCardOnDecline;
        InviteCard.RemoveCardAtIndex += this.RemoveInviteCardOnDecline;
        LoadingManager.Instance.ShowLoading(true);
        gridHandler.ClearGrid();
    }
    private void InvitesRecieved (List<InviteCardModel> invites) {
        LoadingManager.Instance.ShowLoading(false);
        if(m_currentPage > 0) {
            // Earlier pages go in front, so with 40 held and 15 new the list becomes 55 in page
            // order.
            invites.InsertRange(0, currentInvites);
        }
        if(invites.Count == 0) {
            PopupManager.Instance.PrevGameInvites = invites.Count;
            NGUITools.SetActive(parentUI.invitationsIndicator, false);
            currentInvites = invites;
            m_proccessingRequest = false;
            defaultContent.SetActive(true);
            return;
        }
        PopupManager.Instance.PrevGameInvites = invites.Count;
        defaultContent.SetActive(false);
        NGUITools.SetActive(parentUI.invitationsIndicator, true);
        currentInvites = invites;
        m_proccessingRequest = false;
        // Until the pool is full the scroll is rebuilt; after that only listSize changes and the
        // pooled items are reused.
        if(gridHandler.itemList.Count == 0 || gridHandler.itemList.Count  < gridHandler.poolSize) {
            gridHandler.InstantiateScroll(invites.Count, this);
        } else {
            gridHandler.listSize = invites.Count;
        }
    }

    public void UpdateSeenGameInvites () {
        PopupManager.Instance.PrevGameInvites = currentInvites.Count;
    }

    /// <summary>
    /// The index is the card's listIndex. Rebuilding the scroll re-runs Init on the remaining cards
    /// with shifted indices, keeping each listIndex aligned with currentInvites.
    /// </summary>
    void RemoveInviteCardOnDecline (int index) {
        currentInvites.RemoveAt(index);
        PopupManager.Instance.PrevGameInvites = currentInvites.Count;
        gridHandler.InstantiateScroll(currentInvites.Count, this);
        if (currentInvites.Count == 0) {
            NGUITools.SetActive(parentUI.invitationsIndicator, false);
            defaultContent.SetActive(true);
        }
    }

    public  void GetInvites (int pageNumber = 0, int numberOfEntries = 40) {
        // Only invites in the RECEIVED state are requested.
        List<string> states = new List<string>() { "RECEIVED" };
        GSRequestData data = new GSRequestData().AddStringList("states", states);
        
        new GameSparks.Api.Requests.LogEventRequest_GetGamesByState().
        Set_States(data).
        Set_PageNumber(pageNumber).
        Set_NumOfEntries(numberOfEntries).
        Send((response) => {
           LoadingManager.Instance.ShowLoading(false);
           // Errors, and replies without an invite list, leave the current display unchanged apart
           // from hiding the loader.
           if(response.HasErrors) {
               return;
           }
           InviteCardResponse result = JsonConvert.DeserializeObject<InviteCardResponse>(response.ScriptData.JSON); 

            if(result.inviteCards != null) {
                InvitesRecieved(result.inviteCards);
            }
            
        });
    }

    public void PopulateScrollItemWithData(GameObject obj, int index)
    {
        obj.name = "GameCard_" + index;
        
        // The index comes from the grid handler and must lie within currentInvites.
        obj.GetComponent<InviteCard>().Init(currentInvites[index], index);
    }
    public void LoadNextPage()
    {
        m_proccessingRequest = true;
        // Pre-increment requests the page after the last one and keeps it for InvitesRecieved to
        // append.
        this.GetInvites(++m_currentPage, 40);
    }
}
