using System;
using System.Collections.Generic;
using MivoNor.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers the five non-consumables with Unity IAP on Start and passes every purchase result to
/// the static events, so screens subscribe only while they are shown.
/// </summary>
public class IAPsManager : MonoSingleton<IAPsManager>, IStoreListener
{
    public static event Action<Product> OnIAPPurchaseSucceeded;
    public static event Action<Product> OnIAPPurchaseFailed;

    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    // Same order as StoreScreenController.NonConsumablesIAP, which is the order of its price labels.
    private static string[] ProductIds
    {
        get
        {
            return new string[] { StoreScreenController.PackageId, StoreScreenController.AdsId, StoreScreenController.RankedId,
                                  StoreScreenController.ChallengeId, StoreScreenController.BoardId };
        }
    }

    public bool IsInitialized
    {
        get { return m_StoreController != null && m_StoreExtensionProvider != null; }
    }

    protected void Start()
    {
        if (!IsInitialized)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string productId in ProductIds)
                builder.AddProduct(productId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }
    }

    /// <summary>
    /// One price per product, in ProductIds order; empty until the store has initialised.
    /// </summary>
    public List<string> GetLocalizedStrings()
    {
        List<string> prices = new List<string>();
        foreach (string productId in ProductIds)
        {
            Product product = IsInitialized ? m_StoreController.products.WithID(productId) : null;
            prices.Add(product != null ? product.metadata.localizedPriceString : string.Empty);
        }
        return prices;
    }

    public bool HasPurchasedProduct(string productId)
    {
        if (!IsInitialized)
            return false;
        Product product = m_StoreController.products.WithID(productId);
        return product != null && product.hasReceipt;
    }

    public void BuyProductID(string productId)
    {
        Product product = IsInitialized ? m_StoreController.products.WithID(productId) : null;
        if (product != null)
        {
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized or product not found: " + productId);
            // Callers wait behind a loader for one of the two events.
            if (OnIAPPurchaseFailed != null)
                OnIAPPurchaseFailed(product);
        }
    }

    /// <summary>
    /// The callback gets false when the store is not initialised or the restore fails; restored
    /// products come back through OnIAPPurchaseSucceeded.
    /// </summary>
    public void RestorePurchases(Action<bool> onRestored)
    {
        if (!IsInitialized)
        {
            onRestored(false);
            return;
        }
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(onRestored);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAPsManager::OnInitializeFailed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (OnIAPPurchaseSucceeded != null)
            OnIAPPurchaseSucceeded(args.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("IAPsManager::OnPurchaseFailed: " + (product != null ? product.definition.id : "") + " " + failureReason);
        if (OnIAPPurchaseFailed != null)
            OnIAPPurchaseFailed(product);
    }
}
