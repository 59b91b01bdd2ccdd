/*
 * Immutable AdColony settings that pair an app id with a zone id, and ToString prints both under
 * an AdColony label.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct AdColonyCfg {
    public readonly string appId;
    public readonly string zoneId;

    public AdColonyCfg(string appId, string zoneId) {
      this.appId = appId;
      this.zoneId = zoneId;
    }

    public override string ToString() {
      return $"AdColony[appId: {appId}, zoneId: {zoneId}]";
    }
  }
}
