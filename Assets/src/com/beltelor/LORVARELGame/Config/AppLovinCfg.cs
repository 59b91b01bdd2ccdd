/*
 * Immutable AppLovin settings holding only the SDK key, with no ToString override.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct AppLovinCfg {
    public readonly string sdkKey;

    public AppLovinCfg(string sdkKey) {
      this.sdkKey = sdkKey;
    }
  }
}
