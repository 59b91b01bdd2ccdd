/*
 * Holds one ad network's numeric ids for banner, interstitial and video, the SDK banner size to
 * use at the top and at the bottom, and whether its parental gate is on; ToString prints every
 * field.
 */
using SuperAwesome;

namespace com.beltelor.LORVARELGame.Config {
  public struct SuperAwesomeCfg {
    public readonly int bannerId, interstitialId, videoId;
    public readonly SABannerAd.BannerSize topBannerSize, bottomBannerSize;
    public readonly bool parentalGateEnabled;

    public SuperAwesomeCfg(
      int bannerId, int interstitialId, int videoId, SABannerAd.BannerSize topBannerSize,
      SABannerAd.BannerSize bottomBannerSize, bool parentalGateEnabled
    ) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.videoId = videoId;
      this.topBannerSize = topBannerSize;
      this.bottomBannerSize = bottomBannerSize;
      this.parentalGateEnabled = parentalGateEnabled;
    }

    public override string ToString() =>
      $"SuperAwesome[bannerId: {bannerId}, interstitialId: {interstitialId}, videoId: {videoId}, " +
      $"topBannerSize: {topBannerSize}, bottomBannerSize: {bottomBannerSize}, parentalGateEnabled: {parentalGateEnabled}]";
  }
}
