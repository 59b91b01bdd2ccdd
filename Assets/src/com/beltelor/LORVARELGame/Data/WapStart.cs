using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELGame.Data {
  /// <summary>
  /// The WapStart ad network for one app id and device IP. Ads must be cached before they are shown,
  /// and a cached ad is shown once. Nothing is displayed in this build.
  /// </summary>
  public class WapStart {
    readonly WapStartCfg cfg;
    readonly string ip;
    bool bannerCached, interstitialCached;

    public WapStart(WapStartCfg cfg, string ip) {
      this.cfg = cfg;
      this.ip = ip;
    }

    public void cacheBanner() => bannerCached = true;

    public bool showBanner() {
      if (!bannerCached) return false;
      bannerCached = false;
      Log.info($"[WapStart {cfg.appId}] banner {cfg.bannerWidth}x{cfg.bannerHeight} shown for {ip}");
      return true;
    }

    public void hideBanner() => Log.info($"[WapStart {cfg.appId}] banner hidden");

    public void cacheInterstitial() => interstitialCached = true;

    public bool showInterstitial() {
      if (!interstitialCached) return false;
      interstitialCached = false;
      Log.info($"[WapStart {cfg.appId}] interstitial {cfg.interstitialWidth}x{cfg.interstitialHeight} shown for {ip}");
      return true;
    }
  }
}
