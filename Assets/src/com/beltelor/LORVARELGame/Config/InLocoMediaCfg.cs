/*
 * Holds one ad network's app id and app secret, both set once in the constructor.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct InLocoMediaCfg {
    public readonly string appId, appSecret;

    public InLocoMediaCfg(string appId, string appSecret) {
      this.appId = appId;
      this.appSecret = appSecret;
    }

    public override string ToString() => $"InLocoMedia[appId: {appId}, appSecret: {appSecret}]";
  }
}
