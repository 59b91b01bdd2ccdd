/*
 * Stands in for ads by logging each call with an [Ads] prefix and never showing anything: every
 * show gives false, loading and availability stay false, and the offerwall is none. suicide only
 * records the flag.
 */
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame {
  /// <summary>Used in the editor: shows nothing and logs each call.</summary>
  public class LorvarelAdsLoggerImpl : LORVARELAds {
    /// <summary>
    /// One shared value that is always false, used for every boolean stream and for both signals.
    /// </summary>
    static readonly IRxVal<bool> off = RxRef.a(false);

    static void log(string call) => Log.info("[Ads] " + call);

    public void suicide() {
      log(nameof(suicide));
      suicided = true;
    }
    public bool suicided { get; private set; }

    public bool showBanner() {
      log(nameof(showBanner));
      return false;
    }
    public void hideBanner() => log(nameof(hideBanner));

    public Future<bool> showInterstitial() {
      log(nameof(showInterstitial));
      return Future.successful(false);
    }
    public IRxVal<bool> interstitialLoading => off;

    public IRxVal<bool> incentivizedAdAvailable => off;
    public Future<bool> showIncentivized() {
      log(nameof(showIncentivized));
      return Future.successful(false);
    }

    public Future<Option<Offerwall>> offerwall { get; } = Future.successful(F.none<Offerwall>());
    public AdNetworkSignals signals { get; } = new AdNetworkSignals(off, off);
  }
}
