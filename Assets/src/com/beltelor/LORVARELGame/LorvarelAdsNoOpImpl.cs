/*
 * Does nothing on every call: shows give false, the offerwall completes at once with none, and
 * loading and availability share one value that stays false.
 */
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame {
  /// <summary>No ads at all: counts as suicided, so nothing offers to remove them.</summary>
  public class LorvarelAdsNoOpImpl : LORVARELAds {
    static readonly IRxVal<bool> off = RxRef.a(false);

    public void suicide() {}
    /// <summary>
    /// Always true, even though suicide does nothing.
    /// </summary>
    public bool suicided => true;
    public bool showBanner() => false;
    public void hideBanner() {}
    public Future<bool> showInterstitial() => Future.successful(false);
    public IRxVal<bool> interstitialLoading => off;
    public IRxVal<bool> incentivizedAdAvailable => off;
    public Future<bool> showIncentivized() => Future.successful(false);
    public Future<Option<Offerwall>> offerwall { get; } = Future.successful(F.none<Offerwall>());
    public AdNetworkSignals signals { get; } = new AdNetworkSignals(off, off);
  }
}
