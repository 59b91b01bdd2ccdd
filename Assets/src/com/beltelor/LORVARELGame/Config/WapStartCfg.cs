/*
 * Holds one ad network's app id, its interstitial size, its phone and tablet banner sizes, and
 * arrays of allowed interstitial and banner types. The ads code reads two such configs, one for
 * each of two network entries. The arrays are kept by reference, and no ToString is defined.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct WapStartCfg {
    public readonly int appId;
    public readonly int interstitialWidth, interstitialHeight;
    public readonly int bannerWidth, bannerHeight, bannerTabletWidth, bannerTabletHeight;
    public readonly int[] interstitialTypes, bannerTypes;

    public WapStartCfg(
      int appId, int interstitialWidth, int interstitialHeight, int bannerWidth, int bannerHeight,
      int bannerTabletWidth, int bannerTabletHeight, int[] interstitialTypes, int[] bannerTypes
    ) {
      this.appId = appId;
      this.interstitialWidth = interstitialWidth;
      this.interstitialHeight = interstitialHeight;
      this.bannerWidth = bannerWidth;
      this.bannerHeight = bannerHeight;
      this.bannerTabletWidth = bannerTabletWidth;
      this.bannerTabletHeight = bannerTabletHeight;
      this.interstitialTypes = interstitialTypes;
      this.bannerTypes = bannerTypes;
    }
  }
}
