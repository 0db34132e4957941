/*
 * Runs a forgot-password screen with two states: an email-entry state that OnEnable sets up, and a
 * confirmation state that ShowLoginOptionScreen switches to when UserRegistrationManager raises
 * passwordEmailSent. The handler is added in OnEnable and removed in OnDisable, so only a shown
 * screen reacts to the event. SendForgotPasswordRequest checks the address locally first, then
 * runs a connectivity check before asking the manager to send the email.
 */
using UnityEngine;

public class ForgotPasswordController : MonoBehaviour {

    public UIInput emailInput;
    public UILabel headingLabel;
    public UILabel subheadingLabel;
    public GameObject submitButton;
    public GameObject loginButton;
    public GameObject emailInputObject;
    public GameObject emailInitialObject;
    public GameObject emailObject;
    public GameObject backButton;

    private void OnEnable()
    {
        submitButton.SetActive(true);
        loginButton.SetActive(false);
        emailObject.SetActive(true);
        backButton.SetActive(true);
        headingLabel.text = MiscConstants.ForgotPasswordHeading;
        subheadingLabel.text = MiscConstants.EnterEmailMessage;
        // Pairs with the removal in OnDisable, so showing and hiding the screen several times
        // leaves only one handler attached.
        UserRegistrationManager.Instance.passwordEmailSent += ShowLoginOptionScreen;
    }

    private void OnDisable()
    {
        UserRegistrationManager.Instance.passwordEmailSent -= ShowLoginOptionScreen;
    }

    public void SendForgotPasswordRequest()
    {
        // An invalid address stops here with a popup and a sound, so no loading overlay is shown
        // and no request is sent.
        if (!Validations.IsValidEmailAddress(emailInput.value))
        {
            PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InvalidEmail);
            SoundManager.instance.PlaySound (SoundManager.SoundEffects.Reload);
            return;
        }
        SoundManager.instance.PlaySound(4);

        LoadingManager.Instance.ShowLoading(true, "Please wait...");
        // The email field is read again inside the callback, so the request uses the field's value
        // when the check finishes, not when the button was pressed.
        StartCoroutine(InternetCheck.Instance.CheckConnectivity((internetStatus) => {
            if (internetStatus)
            {
                UserRegistrationManager.Instance.ForgotPasswordRequest (emailInput.value);
            }
            else
            {
                PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert);
            }
        }));
    }

    /// <summary>
    /// Switches to the confirmation state by hiding submit, back and the email field and showing
    /// the login button.
    /// </summary>
    public void ShowLoginOptionScreen()
    {
        submitButton.SetActive(false);
        loginButton.SetActive(true);
        backButton.SetActive(false);
        emailObject.gameObject.SetActive(false);
        headingLabel.text = MiscConstants.PasswordReceivedHeading;
        subheadingLabel.text = MiscConstants.TemporaryPasswordReceived;
    }

    public void ChangeToBoardingScreen()
    {
        SoundManager.instance.PlaySound (9);
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen (ScreenPrefabNames.BoardingScreen, true);
    }

    /// <summary>
    /// Swaps the placeholder object for the real input and gives it focus, so one tap starts
    /// typing.
    /// </summary>
    public void InputLabelClicked()
    {
        emailInputObject.SetActive(true);
        emailInitialObject.SetActive(false);
        emailInput.isSelected = true;
    }
}
