/*
 * Holds one ad network's settings: separate ids for banners and interstitials, a banner refresh
 * interval, optional age, gender and keyword targeting, and whether interstitials show a mute
 * button. Optional values are Option fields, so an unset one is none rather than a special value.
 * ToString prints every field for logs.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Config {
  public struct InneractiveCfg {
    public enum Gender { MALE, FEMALE }

    public readonly string bannerAppId, interstitialAppId;
    public readonly int bannerRefreshInterval;
    public readonly Option<int> age;
    public readonly Option<Gender> gender;
    public readonly Option<string> keywords;
    public readonly bool interstitialShowMuteButton;

    public InneractiveCfg(
      string bannerAppId, string interstitialAppId, int bannerRefreshInterval, Option<int> age,
      Option<Gender> gender, Option<string> keywords, bool interstitialShowMuteButton
    ) {
      this.bannerAppId = bannerAppId;
      this.interstitialAppId = interstitialAppId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.age = age;
      this.gender = gender;
      this.keywords = keywords;
      this.interstitialShowMuteButton = interstitialShowMuteButton;
    }

    public override string ToString() =>
      $"Inneractive[bannerAppId: {bannerAppId}, interstitialAppId: {interstitialAppId}, " +
      $"bannerRefreshInterval: {bannerRefreshInterval}, age: {age}, gender: {gender}, keywords: {keywords}, " +
      $"interstitialShowMuteButton: {interstitialShowMuteButton}]";
  }
}
