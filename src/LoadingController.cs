using UnityEngine;

/// <summary>
/// The view on LoadingManager's loader prefab: a dimming background, the plain loader with its
/// message and the matchmaking loader with its own message.
/// </summary>
public class LoadingController : MonoBehaviour
{
    public UIWidget background;
    public UILabel messageLabel;
    public GameObject defaultLoader;
    public GameObject matchmakingLoader;
    public UILabel matchmakingMessageLabel;

    /// <summary>
    /// Background alpha when the loader is neither opaque nor transparent.
    /// </summary>
    [SerializeField] private float defaultAlpha = 0.7f;

    /// <summary>
    /// Opaque hides the screen below entirely (a game being loaded); false goes back to the
    /// default dimming.
    /// </summary>
    public void MakeOpaque(bool opaque)
    {
        background.alpha = opaque ? 1f : defaultAlpha;
    }

    public void MakeTransparent(bool transparent)
    {
        background.alpha = transparent ? 0f : defaultAlpha;
    }

    public void ShowMessage(string message)
    {
        messageLabel.text = message;
    }

    public void ShowMessage(string message, string matchmakingMessage)
    {
        messageLabel.text = message;
        matchmakingMessageLabel.text = matchmakingMessage;
    }

    public void ActivateMatchmakingLoading(bool matchmaking)
    {
        NGUITools.SetActive(defaultLoader, !matchmaking);
        NGUITools.SetActive(matchmakingLoader, matchmaking);
    }

    /// <summary>
    /// The 15x21 board is played turned sideways, so the loader turns with it.
    /// </summary>
    public void RotateParent(bool rotate)
    {
        transform.localEulerAngles = rotate ? new Vector3(0f, 0f, -90f) : Vector3.zero;
    }
}
