/*
 * Holds four unit ids for one ad network, one for banners and one for interstitials, each with a
 * separate tablet id; ToString prints all four.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct MoPubCfg {
    public readonly string bannerId, tabletBannerId, interstitialId, tabletInterstitialId;

    public MoPubCfg(string bannerId, string tabletBannerId, string interstitialId, string tabletInterstitialId) {
      this.bannerId = bannerId;
      this.tabletBannerId = tabletBannerId;
      this.interstitialId = interstitialId;
      this.tabletInterstitialId = tabletInterstitialId;
    }

    public override string ToString() =>
      $"MoPub[bannerId: {bannerId}, tabletBannerId: {tabletBannerId}, " +
      $"interstitialId: {interstitialId}, tabletInterstitialId: {tabletInterstitialId}]";
  }
}
