/*
 * Immutable AdMob settings holding publisher, interstitial and banner ids plus an optional
 * childDirected flag. Option<bool> keeps three states: unset, true or false. Unlike the other
 * configs, ToString lists the four fields without a type label.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Config {
  public struct AdmobCfg {
    public readonly string publisherId;
    public readonly string interstitialId;
    public readonly string bannerId;
    public readonly Option<bool> childDirected;

    public AdmobCfg(
      string publisherId, string interstitialId, string bannerId, Option<bool> childDirected
    ) {
      this.publisherId = publisherId;
      this.interstitialId = interstitialId;
      this.bannerId = bannerId;
      this.childDirected = childDirected;
    }

    public override string ToString() {
      return $"publisherId: {publisherId}, interstitialId: {interstitialId}, bannerId: {bannerId}, childDirected: {childDirected}";
    }
  }
}
