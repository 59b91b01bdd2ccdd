/*
 * Immutable InMobi settings gathered into one value: the account id, numeric placement ids for
 * banner, interstitial and incentivized ads, a banner refresh interval, and top and bottom banner
 * sizes. Optional targeting and reload values complete the set. AgeGroup and Gender come from
 * InMobiBridge through the static import, and Size comes from the library Data namespace.
 */
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELGame.AdNetworks.InMobiBridge;

namespace com.beltelor.LORVARELGame.Config {
  public struct InMobiCfg {
    public readonly string accountId;
    public readonly long bannerPlacementId, interstitialPlacementId, incentivizedPlacementId;
    public readonly int bannerRefreshInterval;
    public readonly Size topBannerSize, bottomBannerSize;
    public readonly Option<float> interstitialForceReloadIntervalS;
    /// <summary>
    /// Option lets a targeting value be absent, so no enum member has to stand for "unknown".
    /// </summary>
    public readonly Option<AgeGroup> ageGroup;
    public readonly Option<Gender> gender;

    public InMobiCfg(
      string accountId,
      long bannerPlacementId,
      long interstitialPlacementId,
      long incentivizedPlacementId,
      int bannerRefreshInterval,
      Size topBannerSize, Size bottomBannerSize,
      Option<float> interstitialForceReloadIntervalS,
      Option<AgeGroup> ageGroup,
      Option<Gender> gender
    ) {
      this.accountId = accountId;
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.incentivizedPlacementId = incentivizedPlacementId;
      this.bannerRefreshInterval = bannerRefreshInterval;

      this.topBannerSize = topBannerSize;
      this.bottomBannerSize = bottomBannerSize;
      this.interstitialForceReloadIntervalS = interstitialForceReloadIntervalS;
      this.ageGroup = ageGroup;
      this.gender = gender;
    }

    /// <summary>
    /// The labels come from nameof, so renaming a field keeps its label in step. Banner sizes print
    /// before the placement ids, which is a different order from the constructor.
    /// </summary>
    public override string ToString() =>
      $"{nameof(InMobiCfg)}[" +
      $"{nameof(accountId)}: {accountId}, " +
      $"{nameof(topBannerSize)}: {topBannerSize}, " +
      $"{nameof(bottomBannerSize)}: {bottomBannerSize}, " +
      $"{nameof(bannerPlacementId)}: {bannerPlacementId}, " +
      $"{nameof(bannerRefreshInterval)}: {bannerRefreshInterval}, " +
      $"{nameof(interstitialPlacementId)}: {interstitialPlacementId}, " +
      $"{nameof(incentivizedPlacementId)}: {incentivizedPlacementId}, " +
      $"{nameof(interstitialForceReloadIntervalS)}: {interstitialForceReloadIntervalS}, " +
      $"{nameof(ageGroup)}: {ageGroup}, " +
      $"{nameof(gender)}: {gender}" +
      "]";
  }
}
