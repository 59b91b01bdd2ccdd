/*
 * Holds one ad network's app and developer ids, grouped in Ids, plus whether return ads are on,
 * and the banner type and interstitial mode typed by the SDK wrapper's own enums. ToString nests
 * the Ids text inside its own.
 */
using StartApp;

namespace com.beltelor.LORVARELGame.Config {
  public struct StartAppCfg {
    public struct Ids {
      public readonly string appId, developerId;

      public Ids(string appId, string developerId) {
        this.appId = appId;
        this.developerId = developerId;
      }

      public override string ToString() => $"appId: {appId}, developerId: {developerId}";
    }

    public readonly Ids ids;
    public readonly bool enableReturnAds;
    public readonly StartAppWrapper.BannerType bannerType;
    public readonly StartAppWrapper.InterstitialMode interstitialMode;

    public StartAppCfg(
      Ids ids, bool enableReturnAds, StartAppWrapper.BannerType bannerType,
      StartAppWrapper.InterstitialMode interstitialMode
    ) {
      this.ids = ids;
      this.enableReturnAds = enableReturnAds;
      this.bannerType = bannerType;
      this.interstitialMode = interstitialMode;
    }

    public override string ToString() =>
      $"StartApp[{ids}, enableReturnAds: {enableReturnAds}, bannerType: {bannerType}, interstitialMode: {interstitialMode}]";
  }
}
