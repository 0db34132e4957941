/*
 * Rank modal that fills its title, next-rank label and medal sprite from a bracket number through
 * GameConstants, and can jump to ranked matchmaking.
 */
using UnityEngine;

public class MyRankModal : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private UISprite medalImage;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel nextRankLabel;

    [Header("Settings")]
    [SerializeField] private string titleText = "You're in {0} Rank!";
    [SerializeField] private string nextRankText = "Next rank: [b]{0}[/b]";

    public void Show(int bracket)
    {
        titleLabel.text = string.Format(titleText, GetRank(bracket));

        // Lower brackets are higher ranks. The next rank is bracket - 1, and bracket 0 has no next
        // rank, so its label is hidden.
        if (bracket > 0)
        {
            nextRankLabel.text = string.Format(nextRankText, GetRank(bracket - 1));
        }
        else
        {
            // Max rank!
            nextRankLabel.gameObject.SetActive(false);
        }

        medalImage.spriteName = GameConstants.GetRankSpriteFromNumber(bracket);
    }

    public void PlayRankedGame()
    {
        MenuUIController.Instance.ActivateGamesTab();
        GamesTabUIController.Instance.GotoMatchMaking();
        Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        // Deactivating first makes the modal vanish this frame, even though Destroy only completes
        // at the end of the frame.
        GameObject.Destroy(this.gameObject);
    }

    private string GetRank(int bracket)
    {
        return GameConstants.GetBracketNameFromNumber(bracket);
    }
}
