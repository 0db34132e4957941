/*
 * Drives the store tab. Five non-consumable products sit on pages of a centre-on-child scroll, and
 * each product shows either a buy button or a purchased badge. PurchasePack shows a loader and
 * asks IAPsManager to buy. IAPsManager's static success and failure events, subscribed only while
 * the screen is enabled, hide the loader; a success also writes PlayerPrefs unlock flags and
 * refreshes the buttons. A product counts as owned when either the store reports it or its local
 * flag is set. The static centeredPanelIndex tracks the current page, and the scroll's onCenter
 * callback and the arrow buttons keep it updated.
 */
using System.Collections;
using System.Collections.Generic;
using MivoNor.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreScreenController : MonoSingleton<StoreScreenController>
{
    // NonConsumablesIAPs
    [System.Serializable]
    public enum NonConsumablesIAP
    {
        /// <summary>
        /// The enum order is the index into purchaseButtons and purchasedImages (Package 0,
        /// RemoveAds 1, Ranked 2, Challenge 3, Board15x21 4), so both arrays need at least five
        /// entries in this order.
        /// </summary>
        Package,
        RemoveAds,
        Ranked,
        Challenge,
        Board15x21,
    }

    [Header("References")]
	[SerializeField] private GameObject[] purchaseButtons = null;
	[SerializeField] private GameObject[] purchasedImages = null;
	[SerializeField] private Transform[] iapPanels = null;
	/// <summary>
	/// Index-aligned with the list returned by IAPsManager.GetLocalizedStrings; SetData copies
	/// entry i into label i.
	/// </summary>
	[SerializeField] private UILabel[] priceLabels = null;
	[SerializeField] private GameObject leftArrow = null;
	[SerializeField] private GameObject righttArrow = null;
    [SerializeField] private GameObject restorePurchaseButton = null;

    public UICenterOnChild centerOnChild;
    /// <summary>
    /// True while the opening coroutine centres the first page, so ObjectCentered ignores the
    /// callbacks it causes.
    /// </summary>
    private bool waitingToCentre = false;
    /// <summary>
    /// Starts at -1, so the first real centring always differs from it and always triggers the
    /// animation.
    /// </summary>
    private int lastCenteredIndex = -1;
    /// <summary>
    /// Set by RestorePurchase and cleared by either purchase event or by resuming the app, so the
    /// loader cannot stay up after a restore that produces no purchase callback.
    /// </summary>
    private bool restoringPurchase = false;

    // current page
    public static int centeredPanelIndex = 0;

    private UIGrid storeItemGrid;
    private List<Transform> storeItemTransforms;

    static string packageId = "com.DraleNia.PlayOnWordsPOC.package1";
    static string adsId = "com.DraleNia.PlayOnWordsPOC.removeAds";
    static string rankedId = "com.DraleNia.PlayOnWordsPOC.ranked";
    static string challengeId = "com.DraleNia.PlayOnWordsPOC.challenge";
    static string boardId = "com.DraleNia.PlayOnWordsPOC.15x21";

    public static string PackageId { get { return packageId; } }
    public static string AdsId { get { return adsId; } }
    public static string RankedId { get { return rankedId; } }
    public static string ChallengeId { get { return challengeId; } }
    public static string BoardId { get { return boardId; } }

    protected void OnEnable()
    {
        IAPsManager.OnIAPPurchaseSucceeded += OnPurchaseCompleted;
        IAPsManager.OnIAPPurchaseFailed += OnPurchaseFailed;

        centerOnChild.onCenter += ObjectCentered;

        // to go back to GamesScreen instead of BoardingScreen
        ScreenTransitionManager.StartingScreenName[(int) GameScreen.Tabbar] = ScreenPrefabNames.GamesScreen;

        MonoSingleton<MenuUIController>.Instance.ToggleSprites("your_games_Inactive",
                                                               "leaderboard_inactive",
                                                               "profile-inactive",
															   "friends_Inactive",
                                                               "store_active");
		MonoSingleton<MenuUIController>.Instance.currentActiveTab = MenuUIController.MenuTabs.Store_Tab;

        // The coroutine runs synchronously up to its first yield, so the arrows are set
        // immediately and the centring happens after the frame ends. SetData then fills prices and
        // button states.
        StartCoroutine(WaitForFrameEndAndSetPage());
		SetData();
        restoringPurchase = false;

        // restore iap is only for ios and mac
        restorePurchaseButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer);
    }

    protected void OnDisable()
    {
        IAPsManager.OnIAPPurchaseSucceeded -= OnPurchaseCompleted;
        IAPsManager.OnIAPPurchaseFailed -= OnPurchaseFailed;
        centerOnChild.onCenter -= ObjectCentered;

        // reset the page to the first item
        centeredPanelIndex = 0;
    }

    /// <summary>
    /// Resuming while a restore is still flagged hides the loader and clears the flag.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (!pause && restoringPurchase)
        {
            MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
            restoringPurchase = false;
        }
    }

    /// <summary>
    /// Requires the localized price list to hold at least as many entries as there are priceLabels,
    /// in the same order.
    /// </summary>
    private void SetData()
	{
        List<string> localPrices = MonoSingleton<IAPsManager>.Instance.GetLocalizedStrings();
        for(int i = 0; i < priceLabels.Length; i++) {
            priceLabels[i].text = localPrices[i];
        }

        SetButtonState();
    }

    /// <summary>
    /// Ownership is the store's answer OR the product's local PlayerPrefs flag. For example,
    /// RankedModePurchased = 1 makes ranked count as owned even when IAPsManager reports false.
    /// Unrecognised ids log a message and return false.
    /// </summary>
    bool HasPurchasedProduct(string productId) {
        bool _purchased = MonoSingleton<IAPsManager>.Instance.HasPurchasedProduct(productId);

        if(productId == PackageId)
            return (_purchased || PlayerPrefs.GetInt("PackagePurchased", 0) == 1);
        if (productId == AdsId)
            return (_purchased || PlayerPrefs.GetInt("AdsPurchased", 0) == 1);
        if (productId == BoardId)
            return (_purchased || PlayerPrefs.GetInt("Board15x21Purchased", 0) == 1);
        if (productId == ChallengeId)
            return (_purchased || PlayerPrefs.GetInt("ChallengeModePurchased", 0) == 1);
        if (productId == RankedId)
            return (_purchased || PlayerPrefs.GetInt("RankedModePurchased", 0) == 1);
        
        Debug.Log("StoreScreenController::HasPurchasedProduct: Product Id not found");
        return false;
    }

	private void SetButtonState()
	{
        bool purchasedRanked    = HasPurchasedProduct(rankedId);
        bool purchasedAds       = HasPurchasedProduct(adsId);
        bool purchasedBoard     = HasPurchasedProduct(boardId);
        bool purchasedChallenge = HasPurchasedProduct(challengeId);

        // The package also counts as owned when all four single items are owned. For example,
        // buying ads, board, challenge and ranked separately still marks the package as purchased.
        bool purchasedPackage   = HasPurchasedProduct(packageId) || (purchasedAds && purchasedBoard && purchasedChallenge && purchasedRanked);

        // Without the package, each item follows its own state; the Package pair is set with
        // purchasedPackage false here, so its buy button stays visible.
        if (!purchasedPackage)
        {
            NGUITools.SetActive(purchaseButtons[(int) NonConsumablesIAP.RemoveAds], !purchasedAds);
            NGUITools.SetActive(purchasedImages[(int) NonConsumablesIAP.RemoveAds], purchasedAds);

            NGUITools.SetActive(purchaseButtons[(int) NonConsumablesIAP.Board15x21], !purchasedBoard);
            NGUITools.SetActive(purchasedImages[(int) NonConsumablesIAP.Board15x21], purchasedBoard);

            NGUITools.SetActive(purchaseButtons[(int) NonConsumablesIAP.Challenge], !purchasedChallenge);
            NGUITools.SetActive(purchasedImages[(int) NonConsumablesIAP.Challenge], purchasedChallenge);

            NGUITools.SetActive(purchaseButtons[(int) NonConsumablesIAP.Ranked], !purchasedRanked);
            NGUITools.SetActive(purchasedImages[(int) NonConsumablesIAP.Ranked], purchasedRanked);

            NGUITools.SetActive(purchaseButtons[(int) NonConsumablesIAP.Package], !purchasedPackage);
            NGUITools.SetActive(purchasedImages[(int) NonConsumablesIAP.Package], purchasedPackage);
        }
        else
        {
            // With the package owned, every buy button is hidden and every badge is shown,
            // whatever the individual flags say.
            NGUITools.SetActive(purchaseButtons[(int)NonConsumablesIAP.RemoveAds], false);
			NGUITools.SetActive(purchaseButtons[(int)NonConsumablesIAP.Board15x21], false);
			NGUITools.SetActive(purchaseButtons[(int)NonConsumablesIAP.Challenge], false);
			NGUITools.SetActive(purchaseButtons[(int)NonConsumablesIAP.Ranked], false);
			NGUITools.SetActive(purchaseButtons[(int)NonConsumablesIAP.Package], false);
                                  
            NGUITools.SetActive(purchasedImages[(int)NonConsumablesIAP.RemoveAds], true);
			NGUITools.SetActive(purchasedImages[(int)NonConsumablesIAP.Board15x21], true);
			NGUITools.SetActive(purchasedImages[(int)NonConsumablesIAP.Challenge], true);
			NGUITools.SetActive(purchasedImages[(int)NonConsumablesIAP.Ranked], true);
			NGUITools.SetActive(purchasedImages[(int)NonConsumablesIAP.Package], true);
        }
	}

    public void PurchaseChallenge()
    {
        PurchasePack(challengeId);
    }

    public void PurchaseRanked()
    {
        PurchasePack(rankedId);
    }

    public void PurchaseBoard15x21()
    {
        PurchasePack(boardId);
    }

    public void PurchaseAds()
    {
        PurchasePack(adsId);
    }

    public void PurchasePackage()
    {
        PurchasePack(packageId);
    }

    /// <summary>
    /// The loader stays up until OnPurchaseCompleted or OnPurchaseFailed hides it.
    /// </summary>
    public void PurchasePack(string package)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...",LoadingManager.LoaderType.Default);
        MonoSingleton<IAPsManager>.Instance.BuyProductID(package);
    }

    void OnPurchaseCompleted(Product product)
	{
        bool ProfileLevelPointsChanged = false;

        // Read before any flag is written below, so the value reflects ownership before this
        // purchase.
        bool purchasedRanked    = HasPurchasedProduct(rankedId);

        restoringPurchase = false; // because it restore purchase can also call this method
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...",LoadingManager.LoaderType.Default);
        UserModel userModel = MonoSingleton<UserRegistrationManager>.Instance.currentUser;

        // Every recognised product also calls PurchaseNoAds and SetIAPSettings(true); this ads
        // branch writes no PlayerPrefs flag in this method.
        if (adsId == product.definition.id)
        {
			MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
			MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
        }
        else if (boardId == product.definition.id)
        {
            PlayerPrefs.SetInt("Board15x21Purchased", 1);
			MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
			MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
        }
        else if (challengeId == product.definition.id)
        {
            PlayerPrefs.SetInt("ChallengeModePurchased", 1);
			MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
			MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);

        }
        else if (rankedId == product.definition.id)
        {
            PlayerPrefs.SetInt("RankedModePurchased", 1);
            ProfileLevelPointsChanged = true;
			MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
			MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
        }
        else if (packageId == product.definition.id)
        {
            // The package writes all three mode flags plus PackagePurchased, so
            // HasPurchasedProduct sees each unlock through the local flags.
            PlayerPrefs.SetInt("Board15x21Purchased", 1);
            PlayerPrefs.SetInt("ChallengeModePurchased", 1);
            PlayerPrefs.SetInt("RankedModePurchased", 1);
            ProfileLevelPointsChanged = true;
            PlayerPrefs.SetInt("PackagePurchased", 1);
			MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
			MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
        }

        // Only a first ranked unlock updates the leaderboard rank. Buying ranked fresh gives
        // purchasedRanked false and the change flag true, so the rank updates; buying the package
        // when ranked is already owned skips the update.
        if(ProfileLevelPointsChanged && (!purchasedRanked))
        {
            UserProfileManager.GetUserProfileManager().UpdateLeaderboardRank();
        }
        // Runs for unrecognised ids too, after the loader is hidden.
        SetButtonState();
	}

	void OnPurchaseFailed(Product product)
	{
        restoringPurchase = false;
		MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...",LoadingManager.LoaderType.Default);
	}

    /// <summary>
    /// A false result hides the loader and shows a failure popup. A true result leaves the loader
    /// for the purchase events or OnApplicationPause to dismiss.
    /// </summary>
    public void RestorePurchase() {
        restoringPurchase = true; // even if the error comes from apple server, if any issue, just reset it
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...",LoadingManager.LoaderType.Default);
        MonoSingleton<IAPsManager>.Instance.RestorePurchases((result) => {
            if(!result) {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...",LoadingManager.LoaderType.Default);

                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "Request Failed.", "Yes", "No", "OK");
            }
        });
    }

    /// <summary>
    /// Keeps centeredPanelIndex at 0 or above; at 0 the call does nothing.
    /// </summary>
    public void GoLeft()
    {
        // pages
        if (centeredPanelIndex > 0)
        {
            centeredPanelIndex--;
            SetPage();
        }
    }
    
    /// <summary>
    /// Keeps centeredPanelIndex at most iapPanels.Length - 1, the last page.
    /// </summary>
    public void GoRight()
    {
        // pages
        if (centeredPanelIndex < iapPanels.Length - 1)
        {
            centeredPanelIndex++;
            SetPage();
        }
    }

    /// <summary>
    /// Arrow visibility is set before the yield from the stored index, so arrows are correct on the
    /// first frame. Centring and the animation wait until the end of the frame.
    /// </summary>
    IEnumerator WaitForFrameEndAndSetPage()
    {
        waitingToCentre = true;
        
        if (centeredPanelIndex == 0) NGUITools.SetActive(leftArrow, false);
        else NGUITools.SetActive(leftArrow, true);
        
        if (centeredPanelIndex == iapPanels.Length - 1) NGUITools.SetActive(righttArrow, false);
        else NGUITools.SetActive(righttArrow, true);

        yield return new WaitForEndOfFrame();
        SetPage();
        AnimateStoreItems(iapPanels[centeredPanelIndex], true);

        waitingToCentre = false;
    }

    /// <summary>
    /// The left arrow is hidden on page 0 and the right arrow on the last page, then the scroll
    /// centres on that page's panel.
    /// </summary>
    void SetPage()
    {
        if (centeredPanelIndex == 0) NGUITools.SetActive(leftArrow, false);
        else NGUITools.SetActive(leftArrow, true);
        
        if (centeredPanelIndex == iapPanels.Length - 1) NGUITools.SetActive(righttArrow, false);
        else NGUITools.SetActive(righttArrow, true);

        centerOnChild.CenterOn(iapPanels[centeredPanelIndex].transform);   
    }

    /// <summary>
    /// Looks up the grid and its child list once and caches them. Every child with an Animator
    /// receives IsIdle = !animate; only target gets IsCentered true. Children without an Animator
    /// are skipped.
    /// </summary>
    void AnimateStoreItems(Transform target, bool animate)
    {
        if (target == null)
            return;

        if (storeItemGrid == null)
        {
            storeItemGrid = centerOnChild.GetComponent<UIGrid>();
        }

        if (storeItemGrid != null)
        {
            if (storeItemTransforms == null)
            {
                // Cached on first use, so children added to the grid later are not animated.
                storeItemTransforms = storeItemGrid.GetChildList();
            }
            foreach (Transform go in storeItemTransforms)
            {
                Animator anim = go.GetComponent<Animator>();
                if (anim != null)
                {
                    if (go == target)
                    {
                        anim.SetBool("IsCentered", true);
                        anim.SetBool("IsIdle", !animate);
                    }
                    else
                    {
                        anim.SetBool("IsCentered", false);
                        anim.SetBool("IsIdle", !animate);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the centred object back to its panel index, updates the arrows and the static page, and
    /// animates only when the page differs from the last one. An object that is not in iapPanels
    /// changes nothing.
    /// </summary>
    void ObjectCentered(GameObject centeredObject)
    {
        if (waitingToCentre) return;

        for (int i = 0; i < iapPanels.Length; i++)
        {
            if (iapPanels[i] == centeredObject.transform)
            {
                if (i == 0) NGUITools.SetActive(leftArrow, false);
                else NGUITools.SetActive(leftArrow, true);

                if (i == iapPanels.Length - 1) NGUITools.SetActive(righttArrow, false);
                else NGUITools.SetActive(righttArrow, true);
                centeredPanelIndex = i;
                if (lastCenteredIndex != centeredPanelIndex)
                {
                    AnimateStoreItems(iapPanels[centeredPanelIndex], true);
                }
                lastCenteredIndex = centeredPanelIndex;

                break;
            }
        }
    }
}
