/*
 * Immutable RevMob settings holding an app id and UnityEngine Rect values for the top and bottom
 * banners, which is why UnityEngine is imported. ToString prints all three values.
 */
using UnityEngine;

namespace com.beltelor.LORVARELGame.Config {
  public struct RevMobCfg {
    public readonly string appId;
    public readonly Rect topBannerRect;
    public readonly Rect bottomBannerRect;

    public RevMobCfg(string appId, Rect topBannerRect, Rect bottomBannerRect) {
      this.appId = appId;
      this.topBannerRect = topBannerRect;
      this.bottomBannerRect = bottomBannerRect;
    }

    public override string ToString() {
      return $"RevMob[appId: {appId}, topBannerRect: {topBannerRect}, bottomBannerRect: {bottomBannerRect}]";
    }
  }
}
