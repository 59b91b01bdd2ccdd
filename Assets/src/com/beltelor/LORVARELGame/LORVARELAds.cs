using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame {
  public interface LORVARELAds {
    /// <summary>Stops banners and interstitials for good (no-ads or everything was bought).</summary>
    void suicide();
    bool suicided { get; }

    /// <returns>Whether a banner is shown.</returns>
    bool showBanner();
    void hideBanner();
    /// <returns>Whether an interstitial was shown.</returns>
    Future<bool> showInterstitial();
    /// <summary>True while an interstitial is being asked for.</summary>
    IRxVal<bool> interstitialLoading { get; }

    IRxVal<bool> incentivizedAdAvailable { get; }
    /// <returns>Whether the rewarded ad was watched to the end.</returns>
    Future<bool> showIncentivized();

    /// <summary>None when no network offers an offerwall.</summary>
    Future<Option<Offerwall>> offerwall { get; }
    AdNetworkSignals signals { get; }
  }
}
