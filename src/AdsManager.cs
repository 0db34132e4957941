/*
 * Decides when to show Chartboost interstitial ads and when to offer the no-ads purchase popup.
 * Its counters are kept in PlayerPrefs, so they survive restarts. ShowAds works only in the menu
 * scene: it counts attempts and shows an interstitial once the count passes adAttemptsBeforeShow.
 * ShowAdAdhoc shows one right away. Each shown interstitial raises adCounter and hooks
 * DidCloseInterstitial, which opens the PopupManager no-ads popup after enough ads and then resets
 * that counter. A purchase flag blocks both show paths.
 */
using UnityEngine;
using ChartboostSDK;
using MivoNor.Utils;
using UnityEngine.SceneManagement;

public class AdsManager : MonoSingleton<AdsManager> {

	[SerializeField]
	int adAttemptsBeforeShow = 10;

	int adAttempts;

	int adCounter;

	bool adsPurchased;

    bool subscribed;
    /// <summary>
    /// Stored as "showAdIAP" with 1 meaning true. It is cleared after the first no-ads popup, so
    /// later popups use the AdsBeforeNoAdsPopUp threshold instead of AdsBeforeFirstNoAds.
    /// </summary>
    bool firstShowAdsIAP = true;

	void Start()
	{
		adAttempts = PlayerPrefs.GetInt ("adAttempts", 0);
		adCounter = PlayerPrefs.GetInt ("adCounter", 0);
		firstShowAdsIAP = PlayerPrefs.GetInt("showAdIAP", 1) == 1;
		adsPurchased = PlayerPrefs.GetInt ("AdsPurchased", 0) == 1;
        subscribed = false;
	}
    
	/// <summary>
	/// Sets only the in-memory flag. Unlike PurchaseNoAds it writes nothing to PlayerPrefs, so
	/// Start reloads the stored value on the next run.
	/// </summary>
	public void SetAdsPurchased(bool purchased)
	{
		adsPurchased = purchased;
	}

    void DidCloseInterstitial(CBLocation cb)
    {
        if (SceneManager.GetActiveScene().name != "MenuScene")
		{ 
			return; 
		}
        if (firstShowAdsIAP && adCounter >= PopupManager.Instance.AdsBeforeFirstNoAds)
        {
            PopupManager.Instance.ShowAdsPopup();
            adCounter = 0;
            PlayerPrefs.SetInt("adCounter", adCounter);
            PlayerPrefs.SetInt("showAdIAP", 0);
            firstShowAdsIAP = false;
            Chartboost.didCloseInterstitial -= DidCloseInterstitial;
        }
        else
        if (adCounter >= PopupManager.Instance.AdsBeforeNoAdsPopUp)
        {
            PopupManager.Instance.ShowAdsPopup();
            adCounter = 0;
            PlayerPrefs.SetInt("adCounter", adCounter);
            Chartboost.didCloseInterstitial -= DidCloseInterstitial;
        }      
    }

    //method to init ads, cache all asset information locally for use when needed
    void InitAds()
    {
        if (!Chartboost.hasInterstitial(CBLocation.Default))
        {
            Chartboost.cacheInterstitial(CBLocation.Default);
        }
    }

    void ShowInterstitial()
    {
        if (Chartboost.hasInterstitial(CBLocation.Default))
        {                
            adCounter++;

            PlayerPrefs.SetInt("adCounter", adCounter);

            Subscribe();

            Chartboost.showInterstitial(CBLocation.Default);

            Chartboost.cacheInterstitial(CBLocation.Default);
        }
    }

    /// <summary>
    /// The flag keeps the handler from being added twice, which would run DidCloseInterstitial
    /// twice for one close.
    /// </summary>
    void Subscribe()
    {
        if (!subscribed)
        {
            Chartboost.didCloseInterstitial += DidCloseInterstitial;
            subscribed = true;
        }
    } 

	//method which would control when to show ads 
	public void ShowAds()
	{
		if (adsPurchased || SceneManager.GetActiveScene().name != "MenuScene") 
		{ 
			return; 
		}
            
		InitAds();
	
        adAttempts++;

		PlayerPrefs.SetInt ("adAttempts", adAttempts);

        // The test is strictly greater: with 10, calls 1 to 10 only count and the 11th shows an
        // ad. The count then resets to 0 even if no interstitial was cached.
        if (adAttempts > adAttemptsBeforeShow)
        {
            ShowInterstitial();
            adAttempts = 0;
            PlayerPrefs.SetInt ("adAttempts", adAttempts);
        }
          
    }

	//this method is called when we want to show an ad adhoc
	public void ShowAdAdhoc()
	{
		if(adsPurchased) { return;}
		InitAds ();
		ShowInterstitial ();
	}
		
	public void PurchaseNoAds()
	{
		PlayerPrefs.SetInt ("AdsPurchased", 1);
		adsPurchased = true;
	}
}
