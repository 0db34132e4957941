using MivoNor.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The settings screen's remove-ads buttons: buys or restores through IAPsManager and, like the
/// store screen, removes ads for any product that comes back.
/// </summary>
public class RemoveAdsPurchase : MonoBehaviour
{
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
        // Every product includes no ads; SetIAPSettings copies the receipts into PlayerPrefs and the user.
        MonoSingleton<AdsManager>.Instance.PurchaseNoAds();
        MonoSingleton<UserRegistrationManager>.Instance.SetIAPSettings(true);
    }

    void OnPurchaseFailed(Product product)
    {
        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
    }
}
