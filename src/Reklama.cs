/*
 * Keeps a single persistent interstitial-ad object. A second instance destroys itself, while the
 * first registers in Silnik.reklama, survives scene loads and initialises Mobile Ads. Wlaczanie
 * loads a fresh ad only when online, and a coroutine shows it once it has loaded. While the ad is
 * open, all audio is paused. When it closes, audio follows Silnik.sound again and the ad is
 * released.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class Reklama : MonoBehaviour
{
    InterstitialAd interstitial;

    void Start()
    {
        if(Silnik.reklama)
        {
            Destroy(gameObject);

            return;
        }

        Silnik.reklama = this;

        DontDestroyOnLoad(gameObject);

        string appId = "ADMOB_APP_ID_PLACEHOLDER";

        MobileAds.Initialize(appId);
    }

    public void Wlaczanie()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        string adUnitId = "ADMOB_INTERSTITIAL_ID_PLACEHOLDER";

        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdOpening += HandleOnAdOpened;

        interstitial.OnAdClosed += HandleOnAdClosed;

        AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);

        StartCoroutine(Sprawdzanie());
    }

    IEnumerator Sprawdzanie()
    {
        // This waits with no time limit, so an ad that never loads is never shown.
        yield return new WaitWhile(() => !interstitial.IsLoaded());

        interstitial.Show();
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        AudioListener.pause = true;
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        // Sound resumes only when the Silnik.sound setting allows it.
        AudioListener.pause = !Silnik.sound;

        interstitial.Destroy();
    }
}
