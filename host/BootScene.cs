// Scene 0, "LoginScene": the managers that live for the whole run (root objects: MonoSingleton keeps
// them across scene loads), the prefabs they instantiate, and the sign-in panels under "UI Root".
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
        Kit.Obj<NotificationsManager>("NotificationsManager");
        Kit.Obj<PushNotificationController>("PushNotificationController");
        Kit.Obj<SessionManager>("SessionManager");
        Kit.Obj<DownloadAndCacheImages>("DownloadAndCacheImages");
        Kit.Obj<UploadFile>("UploadFile");

        SoundManager sound = Kit.Obj<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();

        PopupManager popups = Kit.Obj<PopupManager>("PopupManager");
        popups.popupPrefab = Kit.Prefab<PopupController>("Popup").gameObject;
        MenuScene.PopupPrefabs(popups);

        LoadingManager loading = Kit.Obj<LoadingManager>("LoadingManager");
        loading.loadingScreenPrefab = Kit.Prefab<LoadingController>("Loader").gameObject;

        Scenes.CsvReader();

        GameObject uiRoot = Kit.Obj("UI Root");
        uiRoot.AddComponent<ScreenTransitionManager>().myUIRoot = uiRoot.transform;
        Kit.Obj("LoadingScreen", uiRoot).AddComponent<IamPanel>();

        TutorialUIController tutorial = Kit.Panel<TutorialUIController>("OnboardingTutorial", uiRoot);
        tutorial.tutorialScreens = Pages("Page", tutorial.gameObject, 3);
        tutorial.pageIndicators = Pages("Indicator", tutorial.gameObject, 3);

        Kit.Panel<LandingScreenUIController>("BoardingScreen", uiRoot);
        Kit.Panel<ForgotPasswordController>("ForgotPasswordScreen", uiRoot);

        CreateProfileUIController profile = Kit.Panel<CreateProfileUIController>("ProfileEditScreen", uiRoot);
        profile.uploadButton = Kit.Obj<UIButton>("UploadButton", profile.gameObject);
        profile.uploadButton.gameObject.AddComponent<UISprite>();

        ResetPasswordController reset = Kit.Panel<ResetPasswordController>("ResetPasswordScreen", uiRoot);
        reset.gameObject.AddComponent<UIWidget>();
        reset.ScreenName = "ResetPassword";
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
