// Scene 0, "LoginScene": the managers that live for the whole run (root objects: MonoSingleton keeps
// them across scene loads), the prefabs they instantiate, and the sign-in panels under "UI Root".
using System.Collections.Generic;
using UnityEngine;

public static class BootScene
{
    public static void Build()
    {
        Kit.Obj<GameSparks.Platforms.GameSparksUnity>("GameSparks");
        Kit.Obj<GAInit>("GameAnalytics");
        Kit.Obj<ApplicationInitialiser>("ApplicationInitialiser");
        Kit.Obj<GameSparkManager>("GameSparkManager");
        Kit.Obj<UserRegistrationManager>("UserRegistrationManager");
        Kit.Obj<IAPsManager>("IAPsManager");
        Kit.Obj<AdsManager>("AdsManager");
        Kit.Obj<InternetCheck>("InternetCheck");
        // The connection check's test view: a UI Text (as the demo's) showing what it is given.
        InternetCheckTest checkView = Kit.Obj<InternetCheckTest>("InternetCheckTest");
        checkView.messageLabel = Kit.Obj<UnityEngine.UI.Text>("Message", checkView.gameObject);
        Kit.Obj<NotificationsManager>("NotificationsManager");
        Kit.Obj<PushNotificationController>("PushNotificationController");
        Kit.Obj<SessionManager>("SessionManager");
        Kit.Obj<DownloadAndCacheImages>("DownloadAndCacheImages");
        Kit.Obj<UploadFile>("UploadFile");
        // The web request handler keeps itself across loads (DontDestroyOnLoad); the demo view comes
        // after it: its Awake creates the DemoManager, which takes ApiRequestHandler.instance then.
        Kit.Obj<ApiRequestHandler>("ApiRequestHandler");
        DemoView demo = Kit.Obj<DemoView>("Demo");
        demo.message = Kit.Obj<UnityEngine.UI.Text>("Message", demo.gameObject);

        SoundManager sound = Kit.Obj<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();

        PopupManager popups = Kit.Obj<PopupManager>("PopupManager");
        popups.popupPrefab = Popup();
        MenuScene.PopupPrefabs(popups);

        LoadingManager loading = Kit.Obj<LoadingManager>("LoadingManager");
        loading.loadingScreenPrefab = Loader();

        Scenes.CsvReader();

        GameObject uiRoot = Kit.Obj("UI Root");
        ScreenTransitionManager transitions = uiRoot.AddComponent<ScreenTransitionManager>();
        transitions.myUIRoot = uiRoot.transform;
        Kit.Obj("LoadingScreen", uiRoot).AddComponent<IamPanel>();

        TutorialUIController tutorial = Kit.Panel<TutorialUIController>("OnboardingTutorial", uiRoot);
        tutorial.tutorialScreens = Pages("Page", tutorial.gameObject, 3);
        tutorial.pageIndicators = Pages("Indicator", tutorial.gameObject, 3);

        LandingScreenUIController landing = Kit.Panel<LandingScreenUIController>("BoardingScreen", uiRoot);
        // AuthenticateUser reads the typed email from the input's label.
        landing.emailId = Kit.Obj<UIInput>("EmailInput", landing.gameObject);
        landing.emailId.label = Kit.Obj<UILabel>("EmailLabel", landing.emailId.gameObject);
        // Destroyed when left (ForgotPasswordController.ChangeToBoardingScreen): it comes from a prefab.
        ForgotPasswordController forgot = Kit.Prefab<ForgotPasswordController>("ForgotPasswordScreen");
        forgot.gameObject.AddComponent<IamPanel>();
        MenuScene.Widgets(forgot);
        transitions.listOfPanelPrefabs = new List<GameObject> { forgot.gameObject };

        CreateProfileUIController profile = Kit.Panel<CreateProfileUIController>("ProfileEditScreen", uiRoot);
        profile.uploadButton = Kit.Obj<UIButton>("UploadButton", profile.gameObject);
        profile.uploadButton.gameObject.AddComponent<UISprite>();

        // Where a new profile goes without a Facebook id: the same controller serves its connect button
        // (FacebookConnectedEvent finishes onboarding on this screen).
        CreateProfileUIController connect = Kit.Panel<CreateProfileUIController>("FacebookConnectScreen", uiRoot);
        connect.uploadButton = Kit.Obj<UIButton>("UploadButton", connect.gameObject);
        connect.uploadButton.gameObject.AddComponent<UISprite>();

        ResetPasswordController reset = Kit.Panel<ResetPasswordController>("ResetPasswordScreen", uiRoot);
        reset.gameObject.AddComponent<UIWidget>();
        reset.ScreenName = "ResetPassword";
    }

    /// <summary>The popup prefab: its message, and each button with its label, are its own parts.</summary>
    static GameObject Popup()
    {
        PopupController popup = Kit.Prefab<PopupController>("Popup");
        GameObject go = popup.gameObject;
        popup.messageLabel = Kit.Obj<UILabel>("Message", go);
        popup.yesButton = Kit.Obj("YesButton", go);
        popup.yesLabel = Kit.Obj<UILabel>("Label", popup.yesButton);
        popup.noButton = Kit.Obj("NoButton", go);
        popup.noLabel = Kit.Obj<UILabel>("Label", popup.noButton);
        popup.okButton = Kit.Obj("OkButton", go);
        popup.okLabel = Kit.Obj<UILabel>("Label", popup.okButton);
        popup.warningIcon = Kit.Obj("WarningIcon", go);
        return go;
    }

    /// <summary>The loader prefab: the plain loader and the matchmaking one, each with its message.</summary>
    static GameObject Loader()
    {
        LoadingController loader = Kit.Prefab<LoadingController>("Loader");
        GameObject go = loader.gameObject;
        loader.background = go.AddComponent<UIWidget>();
        loader.defaultLoader = Kit.Obj("DefaultLoader", go);
        loader.messageLabel = Kit.Obj<UILabel>("Message", loader.defaultLoader);
        loader.matchmakingLoader = Kit.Obj("MatchmakingLoader", go);
        loader.matchmakingMessageLabel = Kit.Obj<UILabel>("Message", loader.matchmakingLoader);
        return go;
    }

    /// <summary>Pages of a paged screen: the first one shows.</summary>
    public static GameObject[] Pages(string name, GameObject parent, int count)
    {
        GameObject[] pages = new GameObject[count];
        for (int i = 0; i < count; i++)
            pages[i] = Kit.Obj(name + (i + 1), parent, i == 0);
        return pages;
    }
}
