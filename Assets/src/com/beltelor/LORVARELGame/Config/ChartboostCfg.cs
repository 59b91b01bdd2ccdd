/*
 * Immutable Chartboost settings that pair an app id with an app signature, and ToString prints
 * both values under a Chartboost label.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct ChartboostCfg {
    public readonly string appId;
    public readonly string appSignature;

    public ChartboostCfg(string appId, string appSignature) {
      this.appId = appId;
      this.appSignature = appSignature;
    }

    public override string ToString() {
      return $"Chartboost[appId: {appId}, appSignature: {appSignature}]";
    }
  }
}
