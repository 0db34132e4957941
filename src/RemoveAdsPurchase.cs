using MivoNor.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The settings screen's remove-ads buttons: buys or restores through IAPsManager and, like the
/// store screen, flags and removes ads for any product that comes back.
/// </summary>
public class RemoveAdsPurchase : MonoBehaviour
{
    public SettingUIController settings;

    void OnEnable()
    {
        IAPsManager.OnIAPPurchaseSucceeded += OnPurchaseSucceeded;
        IAPsManager.OnIAPPurchaseFailed += OnPurchaseFailed;
    }

    void OnDisable()
    {
        IAPsManager.OnIAPPurchaseSucceeded -= OnPurchaseSucceeded;
        IAPsManager.OnIAPPurchaseFailed -= OnPurchaseFailed;
    }

    public void BuyNonConsumable()
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...");
        MonoSingleton<IAPsManager>.Instance.BuyProductID(StoreScreenController.AdsId);
    }

    public void RestorePurchases()
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...");
        MonoSingleton<IAPsManager>.Instance.RestorePurchases((result) => {
            MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
            if (!result)
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, "Request Failed.", "Yes", "No", "OK");
            }
        });
    }

    void OnPurchaseSucceeded(Product product)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
        // Every product includes no ads; the others are flagged in PlayerPrefs as the store screen
        // flags them, SetIAPSettings sends them with the user and the screen shows the purchase.
        string id = product.definition.id;
        bool isPackage = id == StoreScreenController.PackageId;
        if (isPackage || id == StoreScreenController.BoardId)
            PlayerPrefs.SetInt("Board15x21Purchased", 1);
        if (isPackage || id == StoreScreenController.ChallengeId)
            PlayerPrefs.SetInt("ChallengeModePurchased", 1);
        if (isPackage || id == StoreScreenController.RankedId)
            PlayerPrefs.SetInt("RankedModePurchased", 1);
        if (isPackage)
            PlayerPrefs.SetInt("PackagePurchased", 1);
        MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
        MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
        settings.ShowAdsScreen();
    }

    void OnPurchaseFailed(Product product)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
    }
}
