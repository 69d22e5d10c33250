/*
 * Wraps the Heyzap interstitial, incentivized and banner ad APIs behind static methods and events.
 * A caller initializes once, which starts Heyzap and registers one display listener per ad kind.
 * Fetch and show calls then check the stored ads-enabled flag, the SDK's availability and private
 * loading flags, so duplicate requests are not sent. Each listener maps SDK state strings onto the
 * protected On* methods, which clear loading flags, track banner and reward state, mute audio
 * during ad sound and raise the matching public events. An incentivized close is deferred two
 * frames through a helper object, so a result state arriving in those frames is still counted.
 */
using System;
using System.Collections;
using Heyzap;
using UnityEngine;

public class AdsHelper
{
  /// <summary>
  /// PlayerPrefs key for the ads-enabled flag, stored as 1 or 0. IsAdsEnabled writes the same
  /// string as a literal, so both must change together.
  /// </summary>
  private const string ADS_ENABLED_KEY = "ebldad_smilerush_225645";

  /// <summary>
  /// Set when a banner show request is sent and cleared on loaded, error or DestroyBannerAd. While
  /// it is set, a second show request is blocked.
  /// </summary>
  private static bool _bannerShowLoading;

  /// <summary>
  /// True from an interstitial Fetch until the listener reports available or fetch_failed. Only
  /// those callbacks clear it.
  /// </summary>
  private static bool _interstitialAdLoading;

  /// <summary>
  /// True from an incentivized Fetch until the listener reports available or fetch_failed.
  /// </summary>
  private static bool _incentivizedAdLoading;

  /// <summary>
  /// Reward result for the current incentivized ad. It is reset before each Show, set or cleared by
  /// the result states, and read and reset when the deferred close runs.
  /// </summary>
  private static bool _incentivizedAdCompleted;

  /// <summary>
  /// AudioListener volume saved when ad audio starts and put back when it ends.
  /// </summary>
  private static float _cachedAudioListenerVolume;

  private static bool _isBannerShown = false;

  public static event Action InterstitialAdShown;

  public static event Action InterstitialAdShowFailed;

  public static event Action InterstitialAdClosed;

  public static event Action InterstitialAdFetched;

  public static event Action InterstitialAdFetchFailed;

  public static event Action IncentivizedAdShown;

  public static event Action IncentivizedAdShowFailed;

  public static event Action IncentivizedAdClosed;

  public static event Action IncentivizedAdFetched;

  public static event Action IncentivizedAdFetchFailed;

  public static event Action IncentivizedAdCompleted;

  public static event Action IncentivizedAdFailed;

  public static event Action BannerShown;

  public static event Action BannerLoadFailed;

  public static event Action AdAudioStarted;

  public static event Action AdAudioEnded;

  public static event Action AdsEnabled;

  public static event Action AdsDisabled;

  public static bool IsInterstitialAdAvailable
  {
    get
    {
      return HZInterstitialAd.IsAvailable();
    }
  }

  public static bool IsIncentivizedAdAvailable
  {
    get
    {
      return HZIncentivizedAd.IsAvailable();
    }
  }

  public static bool IsBannerShown
  {
    get
    {
      return AdsHelper._isBannerShown;
    }
  }

  /// <summary>
  /// Stored in PlayerPrefs and defaults to 1 (enabled) when nothing is saved. Any stored value
  /// other than 1 reads as disabled.
  /// </summary>
  public static bool IsAdsEnabled
  {
    get
    {
      return PlayerPrefs.GetInt("ebldad_smilerush_225645", 1) == 1;
    }
    set
    {
      PlayerPrefs.SetInt("ebldad_smilerush_225645", (int) ((!value ? 0 : 1)));
      // Disabling removes any banner before raising AdsDisabled. Enabling only raises AdsEnabled
      // and does not show a banner.
      if ((int) ((!value ? 0 : 1)) == 0)
      {
        AdsHelper.DestroyBannerAd();
        AdsHelper.OnAdsDisabled();
      }
      else
        AdsHelper.OnAdsEnabled();
    }
  }

  /// <summary>
  /// The two initializers differ only in the second argument to HeyzapAds.Start. The listeners must
  /// be registered, because only their callbacks clear the loading and pending flags.
  /// </summary>
  public static void InitializeWithManualFetching(string heyzapPublisherID)
  {
    HeyzapAds.Start(heyzapPublisherID, 1);
    AdsHelper.CreateInterstitialAdListener();
    AdsHelper.CreateIncentivizedAdListener();
    AdsHelper.CreateBannerAdListener();
  }

  public static void InitializeWithAutomaticFetching(string heyzapPublisherID)
  {
    HeyzapAds.Start(heyzapPublisherID, 0);
    AdsHelper.CreateInterstitialAdListener();
    AdsHelper.CreateIncentivizedAdListener();
    AdsHelper.CreateBannerAdListener();
  }

  public static void ShowMediationTestSuite()
  {
    HeyzapAds.ShowMediationTestSuite();
  }

  /// <summary>
  /// Does nothing when ads are disabled, an ad is already available or a fetch is pending.
  /// </summary>
  public static void FetchInterstitialAdIfNeeded()
  {
    if (!AdsHelper.IsAdsEnabled || AdsHelper.IsInterstitialAdAvailable || AdsHelper._interstitialAdLoading)
      return;
    AdsHelper._interstitialAdLoading = true;
    HZInterstitialAd.Fetch();
  }

  /// <summary>
  /// Instead of showing, it raises InterstitialAdShowFailed when ads are off or no ad is ready. In
  /// the not-ready case it also requests a fetch.
  /// </summary>
  public static void ShowInterstitialAdIfAvailable()
  {
    if (!AdsHelper.IsAdsEnabled)
      AdsHelper.OnInterstitialAdShowFailed();
    else if (!AdsHelper.IsInterstitialAdAvailable)
    {
      AdsHelper.OnInterstitialAdShowFailed();
      AdsHelper.FetchInterstitialAdIfNeeded();
    }
    else
      HZInterstitialAd.Show();
  }

  /// <summary>
  /// Skips when an incentivized ad is already available or a fetch is still pending.
  /// </summary>
  public static void FetchIncentivizedAdIfNeeded()
  {
    if (AdsHelper.IsIncentivizedAdAvailable || AdsHelper._incentivizedAdLoading)
      return;
    AdsHelper._incentivizedAdLoading = true;
    HZIncentivizedAd.Fetch();
  }

  /// <summary>
  /// With no ad ready, OnIncentivizedAdShowFailed raises both IncentivizedAdFailed and
  /// IncentivizedAdShowFailed, then a fetch is requested. The completion flag is reset before Show,
  /// so a result from an earlier ad cannot count for this one.
  /// </summary>
  public static void ShowIncentivizedAdIfAvailable()
  {
    if (!AdsHelper.IsIncentivizedAdAvailable)
    {
      AdsHelper.OnIncentivizedAdShowFailed();
      AdsHelper.FetchIncentivizedAdIfNeeded();
    }
    else
    {
      AdsHelper._incentivizedAdCompleted = false;
      HZIncentivizedAd.Show();
    }
  }

  /// <summary>
  /// _isBannerShown is not set here; the loaded callback sets it later.
  /// </summary>
  public static void ShowBannerAdBottomIfNeeded()
  {
    if (!AdsHelper.IsAdsEnabled || AdsHelper.IsBannerShown || AdsHelper._bannerShowLoading)
      return;
    AdsHelper._bannerShowLoading = true;
    HZBannerShowOptions showOptions = new HZBannerShowOptions();
    showOptions.Position = "bottom";
    HZBannerAd.ShowWithOptions(showOptions);
  }

  /// <summary>
  /// Requests a top banner only when none is shown or pending.
  /// </summary>
  public static void ShowBannerAdTopIfNeeded()
  {
    if (AdsHelper.IsBannerShown || AdsHelper._bannerShowLoading)
      return;
    AdsHelper._bannerShowLoading = true;
    HZBannerShowOptions showOptions = new HZBannerShowOptions();
    showOptions.Position = "top";
    HZBannerAd.ShowWithOptions(showOptions);
  }

  /// <summary>
  /// Clears both banner flags, so the next show call is not blocked by a stale shown or pending
  /// state.
  /// </summary>
  public static void DestroyBannerAd()
  {
    AdsHelper._bannerShowLoading = false;
    AdsHelper._isBannerShown = false;
    HZBannerAd.Destroy();
  }

  private static void CreateInterstitialAdListener()
  {
    // Each state string is tested on its own. Here "failed" is a show failure and is kept apart
    // from "fetch_failed".
    HZInterstitialAd.AdDisplayListener listener = (HZInterstitialAd.AdDisplayListener) ((adState, adTag) =>
    {
      if (adState.Equals("show"))
        AdsHelper.OnInterstitialAdShown();
      if (adState.Equals("hide"))
        AdsHelper.OnInterstitialAdClosed();
      if (adState.Equals("failed"))
        AdsHelper.OnInterstitialAdShowFailed();
      if (adState.Equals("available"))
        AdsHelper.OnInterstitialAdFetched();
      if (adState.Equals("fetch_failed"))
        AdsHelper.OnInterstitialAdFetchFailed();
      if (adState.Equals("audio_starting"))
        AdsHelper.OnAdAudioStarted();
      if (adState.Equals("audio_finished"))
        AdsHelper.OnAdAudioEnded();
    });
    HZInterstitialAd.SetDisplayListener(listener);
  }

  private static void CreateIncentivizedAdListener()
  {
    HZIncentivizedAd.AdDisplayListener listener = (HZIncentivizedAd.AdDisplayListener) ((adState, adTag) =>
    {
      if (adState.Equals("show"))
        AdsHelper.OnIncentivizedAdShown();
      // The hide is not handled here. A helper GameObject calls OnIncentivizedAdClosed after two
      // end-of-frame waits, so a result state arriving in those frames is still seen.
      if (adState.Equals("hide"))
        AdsHelper.IncentivizedClosedHandler.Create();
      if (adState.Equals("failed"))
        AdsHelper.OnIncentivizedAdShowFailed();
      if (adState.Equals("available"))
        AdsHelper.OnIncentivizedAdFetched();
      if (adState.Equals("fetch_failed"))
        AdsHelper.OnIncentivizedAdFetchFailed();
      if (adState.Equals("audio_starting"))
        AdsHelper.OnAdAudioStarted();
      if (adState.Equals("audio_finished"))
        AdsHelper.OnAdAudioEnded();
      // Result states only record the outcome. The Completed or Failed event fires when the
      // deferred close runs.
      if (adState.Equals("incentivized_result_complete"))
        AdsHelper._incentivizedAdCompleted = true;
      if (!adState.Equals("incentivized_result_incomplete"))
        return;
      AdsHelper._incentivizedAdCompleted = false;
    });
    HZIncentivizedAd.SetDisplayListener(listener);
  }

  private static void CreateBannerAdListener()
  {
    HZBannerAd.AdDisplayListener listener = (HZBannerAd.AdDisplayListener) ((adState, adTag) =>
    {
      // If ads were disabled while the banner was loading, it is reported shown and then destroyed
      // at once, which leaves both banner flags false.
      if (adState == "loaded")
      {
        AdsHelper.OnBannerShown();
        if (!AdsHelper.IsAdsEnabled)
          AdsHelper.DestroyBannerAd();
      }
      // An error only clears the pending flag, so a later show call can retry.
      if (adState == "error")
        AdsHelper.OnBannerLoadFailed();
    });
    HZBannerAd.SetDisplayListener(listener);
  }

  /// <summary>
  /// Each On* raiser checks its event for null, because invoking an event with no subscribers
  /// throws.
  /// </summary>
  protected static void OnInterstitialAdShown()
  {
    if (AdsHelper.InterstitialAdShown == null)
      return;
    AdsHelper.InterstitialAdShown();
  }

  protected static void OnInterstitialAdShowFailed()
  {
    if (AdsHelper.InterstitialAdShowFailed == null)
      return;
    AdsHelper.InterstitialAdShowFailed();
  }

  protected static void OnInterstitialAdClosed()
  {
    if (AdsHelper.InterstitialAdClosed == null)
      return;
    AdsHelper.InterstitialAdClosed();
  }

  /// <summary>
  /// Clearing the loading flag here and in the fetch-failed handler is what lets
  /// FetchInterstitialAdIfNeeded request again.
  /// </summary>
  protected static void OnInterstitialAdFetched()
  {
    AdsHelper._interstitialAdLoading = false;
    if (AdsHelper.InterstitialAdFetched == null)
      return;
    AdsHelper.InterstitialAdFetched();
  }

  protected static void OnInterstitialAdFetchFailed()
  {
    AdsHelper._interstitialAdLoading = false;
    if (AdsHelper.InterstitialAdFetchFailed == null)
      return;
    AdsHelper.InterstitialAdFetchFailed();
  }

  protected static void OnIncentivizedAdShown()
  {
    if (AdsHelper.IncentivizedAdShown == null)
      return;
    AdsHelper.IncentivizedAdShown();
  }

  /// <summary>
  /// A show failure also counts as a failed incentivized ad, so IncentivizedAdFailed fires before
  /// IncentivizedAdShowFailed.
  /// </summary>
  protected static void OnIncentivizedAdShowFailed()
  {
    AdsHelper.OnIncentivizedAdFailed();
    if (AdsHelper.IncentivizedAdShowFailed == null)
      return;
    AdsHelper.IncentivizedAdShowFailed();
  }

  /// <summary>
  /// Exactly one of Completed or Failed fires per close, chosen by the recorded result. For
  /// example, a hide after incentivized_result_complete raises IncentivizedAdCompleted, then
  /// IncentivizedAdClosed.
  /// </summary>
  protected static void OnIncentivizedAdClosed()
  {
    if (AdsHelper._incentivizedAdCompleted)
      AdsHelper.OnIncentivizedAdCompleted();
    else
      AdsHelper.OnIncentivizedAdFailed();
    AdsHelper._incentivizedAdCompleted = false;
    if (AdsHelper.IncentivizedAdClosed == null)
      return;
    AdsHelper.IncentivizedAdClosed();
  }

  protected static void OnIncentivizedAdFetched()
  {
    AdsHelper._incentivizedAdLoading = false;
    if (AdsHelper.IncentivizedAdFetched == null)
      return;
    AdsHelper.IncentivizedAdFetched();
  }

  protected static void OnIncentivizedAdFetchFailed()
  {
    AdsHelper._incentivizedAdLoading = false;
    if (AdsHelper.IncentivizedAdFetchFailed == null)
      return;
    AdsHelper.IncentivizedAdFetchFailed();
  }

  protected static void OnIncentivizedAdCompleted()
  {
    if (AdsHelper.IncentivizedAdCompleted == null)
      return;
    AdsHelper.IncentivizedAdCompleted();
  }

  protected static void OnIncentivizedAdFailed()
  {
    if (AdsHelper.IncentivizedAdFailed == null)
      return;
    AdsHelper.IncentivizedAdFailed();
  }

  /// <summary>
  /// Both banner flags are updated before subscribers run, so handlers already see IsBannerShown as
  /// true.
  /// </summary>
  protected static void OnBannerShown()
  {
    AdsHelper._isBannerShown = true;
    AdsHelper._bannerShowLoading = false;
    if (AdsHelper.BannerShown == null)
      return;
    AdsHelper.BannerShown();
  }

  protected static void OnBannerLoadFailed()
  {
    AdsHelper._bannerShowLoading = false;
    if (AdsHelper.BannerLoadFailed == null)
      return;
    AdsHelper.BannerLoadFailed();
  }

  /// <summary>
  /// Saves the current master volume and then mutes while the ad's audio plays.
  /// </summary>
  protected static void OnAdAudioStarted()
  {
    AdsHelper._cachedAudioListenerVolume = AudioListener.volume;
    AudioListener.volume = 0.0f;
    if (AdsHelper.AdAudioStarted == null)
      return;
    AdsHelper.AdAudioStarted();
  }

  protected static void OnAdAudioEnded()
  {
    // Restores the volume saved by OnAdAudioStarted before notifying subscribers.
    AudioListener.volume = AdsHelper._cachedAudioListenerVolume;
    if (AdsHelper.AdAudioEnded == null)
      return;
    AdsHelper.AdAudioEnded();
  }

  protected static void OnAdsEnabled()
  {
    if (AdsHelper.AdsEnabled == null)
      return;
    AdsHelper.AdsEnabled();
  }

  protected static void OnAdsDisabled()
  {
    if (AdsHelper.AdsDisabled == null)
      return;
    AdsHelper.AdsDisabled();
  }

  /// <summary>
  /// Short-lived MonoBehaviour that delays incentivized close handling. Each hide state creates one
  /// instance.
  /// </summary>
  public class IncentivizedClosedHandler : MonoBehaviour
  {
    public static void Create()
    {
      new GameObject("IncentivizedClosedEventHandler").AddComponent<AdsHelper.IncentivizedClosedHandler>();
    }

    private void Awake()
    {
      // Kept across scene loads, so a scene change during the wait does not drop the close
      // handling.
      UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object) this.gameObject);
      this.StartCoroutine(this.DelayedIncentivizedClose_Co());
    }

    public IEnumerator DelayedIncentivizedClose_Co()
    {
      // Two end-of-frame waits come before the close is handled. The object then destroys itself,
      // so a hide leaves no GameObject behind.
      yield return (object) new WaitForEndOfFrame();
      yield return (object) new WaitForEndOfFrame();
      AdsHelper.OnIncentivizedAdClosed();
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
    }
  }
}
