/*
 * Immutable Vungle settings holding the app id. String and string name the same type.
 */
using System;

namespace com.beltelor.LORVARELGame.Config {
  public struct VungleCfg {
    public readonly String appId;

    public VungleCfg(string appId) {
      this.appId = appId;
    }

    public override string ToString() {
      return $"Vungle[appId: {appId}]";
    }
  }
}
