using UnityEngine;

/// <summary>
/// The view on PopupManager's popup prefab. PopupManager fills it through UpdateContents, and its
/// buttons report back through PopupManager.PressedButton.
/// </summary>
public class PopupController : MonoBehaviour
{
    public UILabel messageLabel;
    public GameObject yesButton;
    public GameObject noButton;
    public GameObject okButton;
    public UILabel yesLabel;
    public UILabel noLabel;
    public UILabel okLabel;
    public GameObject warningIcon;

    /// <summary>
    /// YesNo and Warning ask a question (Warning also shows its icon), Ok only informs, and a
    /// Blocker has no button at all.
    /// </summary>
    public void UpdateContents(PopupManager.PopupType popupType, string message, string yesText, string noText, string okText)
    {
        messageLabel.text = message;
        yesLabel.text = yesText;
        noLabel.text = noText;
        okLabel.text = okText;

        bool isQuestion = popupType == PopupManager.PopupType.YesNo || popupType == PopupManager.PopupType.Warning;
        NGUITools.SetActive(yesButton, isQuestion);
        NGUITools.SetActive(noButton, isQuestion);
        NGUITools.SetActive(okButton, popupType == PopupManager.PopupType.Ok);
        NGUITools.SetActive(warningIcon, popupType == PopupManager.PopupType.Warning);
    }

    /// <summary>
    /// The 15x21 board is played turned sideways, so the popup turns with it.
    /// </summary>
    public void RotateParent(bool rotate)
    {
        transform.localEulerAngles = rotate ? new Vector3(0f, 0f, -90f) : Vector3.zero;
    }

    public void YesButtonPressed()
    {
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Yes);
    }

    public void NoButtonPressed()
    {
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.No);
    }

    public void OkButtonPressed()
    {
        PopupManager.Instance.PressedButton(PopupManager.ButtonAction.Ok);
    }
}
