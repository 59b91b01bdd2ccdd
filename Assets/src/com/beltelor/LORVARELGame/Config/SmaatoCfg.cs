/*
 * Holds one ad network's settings: numeric publisher, banner and interstitial ids, the banner
 * creative type, an optional keyword list and search query, a banner COPPA flag, a banner reload
 * frequency and whether location updates are on. Optional values are none when unset, and ToString
 * prints every field.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Config {
  public struct SmaatoCfg {
    public enum BannerType { ALL, IMAGE, RICH_MEDIA, TEXT }

    public readonly int publisherId, bannerId, interstitialId;
    public readonly BannerType bannerType;
    public readonly Option<string> bannerKeywordList, bannerSearchQuery;
    public readonly bool bannerEnableCoppa;
    /// <summary>
    /// Unsigned, so a negative frequency can't be stored.
    /// </summary>
    public readonly uint bannerReloadFrequency;
    public readonly bool locationUpdate;

    public SmaatoCfg(
      int publisherId, int bannerId, int interstitialId, BannerType bannerType,
      Option<string> bannerKeywordList, Option<string> bannerSearchQuery, bool bannerEnableCoppa,
      uint bannerReloadFrequency, bool locationUpdate
    ) {
      this.publisherId = publisherId;
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.bannerType = bannerType;
      this.bannerKeywordList = bannerKeywordList;
      this.bannerSearchQuery = bannerSearchQuery;
      this.bannerEnableCoppa = bannerEnableCoppa;
      this.bannerReloadFrequency = bannerReloadFrequency;
      this.locationUpdate = locationUpdate;
    }

    public override string ToString() =>
      $"Smaato[publisherId: {publisherId}, bannerId: {bannerId}, interstitialId: {interstitialId}, " +
      $"bannerType: {bannerType}, bannerKeywordList: {bannerKeywordList}, bannerSearchQuery: {bannerSearchQuery}, " +
      $"bannerEnableCoppa: {bannerEnableCoppa}, bannerReloadFrequency: {bannerReloadFrequency}, " +
      $"locationUpdate: {locationUpdate}]";
  }
}
