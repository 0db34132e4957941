using UnityEngine;

/// <summary>
/// Letter picker for a blank (wild) tile, on "WildTile_Panel". The panel object stays active so
/// RackTile can find it; only selectionScreen is shown and hidden. The chosen letter goes onto
/// the rack's currentWildTile, which still scores 0 as a blank.
/// </summary>
public class AlphabetSelectionController : MonoBehaviour
{
    public GameObject selectionScreen;
    public GameObject closeButton;

    private GamePlayManager m_gameplayManager;

    void Awake()
    {
        m_gameplayManager = GameObject.Find("GamePlayManager").GetComponent<GamePlayManager>();
    }

    /// <summary>
    /// The close button only shows for a blank that already holds a chosen letter.
    /// </summary>
    public void ShowSelectionScreen(bool show, bool showClose = false)
    {
        selectionScreen.SetActive(show);
        closeButton.SetActive(show && showClose);
    }

    /// <summary>
    /// Each letter button passes its letter, "A" to "Z".
    /// </summary>
    public void SelectLetter(string letter)
    {
        RackTile wildTile = m_gameplayManager.rackController.currentWildTile;
        // The blank's score (the "?" entry of Alphabets) is kept, so the word scores the letter as 0.
        wildTile.SetLetter(letter, Alphabets.alphabets[Alphabets.GetAlphabetIndexByLetter("?")].score);
        m_gameplayManager.word.CheckPlacementValidity();
        m_gameplayManager.rackController.ShowScore();
        ShowSelectionScreen(false);
    }

    public void CloseSelectionScreen()
    {
        ShowSelectionScreen(false);
    }
}
