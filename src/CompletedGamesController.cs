using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists a player's finished matches as cards and opens the game-over panel for the one tapped.
/// Lives in FacebookController.cs despite holding CompletedGamesController.
/// </summary>
public class CompletedGamesController : MonoBehaviour
{
    #region UIVariables
    public UIScrollView completedScroll;
    public UIGrid completedGamesGrid;
	#endregion

	public List<GameRecord> completedGames;
	
	public GameObject completedGameCardPrefab;
    public GameObject defaultContent;
    
    public GameOverPanel gameOverPanel;
    private List<CompletedGameCard> completedGameCards;     

    /// <summary>
    /// Every enable starts from an empty grid and refetches, so cards from an earlier visit never
    /// mix with new results.
    /// </summary>
    private void OnEnable ()
    {
        LoadingManager.Instance.ShowLoading(true, "Please wait...");

        #region Clear_GameCards
        ClearList ();
        #endregion

        GetCompletedGames ();        
    }

	/// <summary>
	/// Regaining focus repeats the full clear-and-fetch, since matches may have finished while the
	/// app was in the background.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if (focus) {
            LoadingManager.Instance.ShowLoading(true, "Please wait...");
            ClearList();
			GetCompletedGames ();			
		}
	}	

    /// <summary>
    /// Clears the list and stops any card building still running for an earlier fetch.
    /// </summary>
    private void ClearList()
    {
        StopAllCoroutines();
        // Clear prefab instances
        while (completedGamesGrid.transform.childCount > 0)
        {
            // Destroy is called on child 0 until none remain; this loop relies on
            // NGUITools.Destroy detaching the child at once, otherwise childCount would not drop
            // and the loop would not end.
            NGUITools.Destroy(completedGamesGrid.GetChild(0).gameObject);            
        }

        // Reposition and ResetPosition after clearing so the empty grid and scroll view start at
        // the top before new cards arrive.
        completedGamesGrid.Reposition();
        completedScroll.ResetPosition();
    }

    /// <summary>
    /// Completeds the games received.
    /// </summary>
    public void CompletedGamesReceived(List<GameRecord> records)
    {
        completedGames = records;
        // An empty list shows the placeholder content and creates no cards.
        if(completedGames.Count == 0)
        {
            Debug.Log("CompletedGamesReceived" + completedGames.Count);
            defaultContent.SetActive(true);
            return;
        }
        //Restore Visibility of game card container
        defaultContent.SetActive(false);   

        // Stagger creation using coroutine
        // Each game is created after a fixed delay to let texture load finish
        if (this.gameObject.activeInHierarchy)
        {
            // StartCoroutine fails on an inactive object, so the card build is skipped if the
            // screen was hidden before the response came back. A second fetch's answer (enable and
            // focus together) replaces the cards of the first instead of adding to them.
            ClearList();
            StartCoroutine(CR_StaggerCardCreation(0));
        }
    }
    
    /// <summary>
    /// Stagers the card creation, 5 games at a time to allow proper texture loading
    /// </summary>
    /// <returns>The card creation.</returns>
    /// <param name="startIndex">Start index.</param>
    private IEnumerator CR_StaggerCardCreation(int startIndex = 0)
    {
        // The list is replaced per batch, so image loading below only touches the cards made in
        // this batch.
        completedGameCards = new List<CompletedGameCard>();

        // Batches of at most 5: with 12 games, batches cover 0-4, 5-9 and 10-11.
        int finishIndex = Mathf.Min(startIndex + 5, completedGames.Count);

        for (int i = startIndex; i < finishIndex; i++) {
            GameObject go = NGUITools.AddChild(completedGamesGrid.gameObject, completedGameCardPrefab);            
            CompletedGameCard card = go.GetComponent<CompletedGameCard>();
            card.Init(completedGames[i], this);
            completedGameCards.Add(card);
        }

        completedGamesGrid.Reposition();

        // Load images after cards initialization 
        yield return StartCoroutine(CR_LoadGameCardImages());

        // Each batch starts the next only after its images have loaded, so batches never overlap.
        if(finishIndex != completedGames.Count)
        {
            StartCoroutine(CR_StaggerCardCreation(finishIndex));
        }       
    }

    /// <summary>
    /// Loads the game card images one after another.
    /// </summary>
    /// <returns>The game card images loading routine.</returns>
    private IEnumerator CR_LoadGameCardImages()
    {
        foreach (CompletedGameCard card in completedGameCards)
        {
            card.LoadCardImages();
            // Half a second between image loads, so a batch of 5 takes about 2.5 seconds before
            // the next batch begins.
            yield return new WaitForSeconds(0.5f);
        }
    }
		    
    /// <summary>
    /// Shows the game over screen.
    /// </summary>
    public void ShowGameOverScreen(GameRecord record)
    {
        GameOverPanel.GameOverType gameType = GameOverPanel.GameOverType.Win;

        // Outcome strings are matched exactly; any other value is treated as a finished game with
        // a winner.
        if(record.outcome == "DRAW")
        {
            gameType = GameOverPanel.GameOverType.Draw;
        }

        else if(record.outcome == "NOT_COMPLETED")
        {
            gameType = GameOverPanel.GameOverType.NotStarted;
        }

        else 
        {
            // Win or loss depends only on whether the winner's id matches the current user's id.
            gameType = record.winner.id == UserRegistrationManager.Instance.currentUser.userId ? GameOverPanel.GameOverType.Win : GameOverPanel.GameOverType.Lose;
        }
        
        // Games marked NOT_COMPLETED open no panel, so tapping their card does nothing.
        if(gameType != GameOverPanel.GameOverType.NotStarted)
        {
            GamePlayManager.PlayersInfo playersInfo = new GamePlayManager.PlayersInfo
            {
                opponentId = record.opponentData.userId,
                opponentPicUrl = record.opponentData.scriptData.profilePicURL,
                opponentsName = record.opponentData.displayName,
                opponentRating = record.opponentData.scriptData.rating,
                playerId = UserRegistrationManager.Instance.currentUser.userId,
                playersName = UserRegistrationManager.Instance.currentUser.displayName,
                playerPicUrl = UserRegistrationManager.Instance.currentUser.scriptData.profilePicURL,
                playerRating = UserRegistrationManager.Instance.currentUser.scriptData.rating
            };

            gameOverPanel.ShowGameOverPanel(gameType, record, playersInfo);

        }        
    }


    public void GetCompletedGames()
    {
        new LogEventRequest_GetCompletedGames().Send((response) =>
        {
            // The loading overlay is hidden whether or not the request failed.
            LoadingManager.Instance.ShowLoading(false, "Please wait...");
            if (!response.HasErrors)
            {
                var getCompletedGames = JsonConvert.DeserializeObject<CompletedGameResponse>(response.ScriptData.JSON);
                // A response with no completedGames list leaves the screen unchanged, without even
                // the placeholder.
                if (getCompletedGames.completedGames != null)
                {                    
                    this.CompletedGamesReceived(getCompletedGames.completedGames);
                }
            }
        });
    }
}
