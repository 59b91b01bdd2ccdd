/*
 * Immutable Unity Ads settings holding gameId, zoneId, incZoneId and incRewardKey. The constructor
 * assigns the fields in reverse order, which does not change the result. ToString prints all four
 * values.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct UnityAdsCfg {
    public readonly string gameId;
    public readonly string zoneId;
    public readonly string incZoneId;
    public readonly string incRewardKey;

    public UnityAdsCfg(string gameId, string zoneId, string incZoneId, string incRewardKey) {
      this.incRewardKey = incRewardKey;
      this.incZoneId = incZoneId;
      this.zoneId = zoneId;
      this.gameId = gameId;
    }

    public override string ToString() {
      return $"UnityAds[gameId: {gameId}, zoneId: {zoneId}, incZoneId: {incZoneId}, incRewardKey: {incRewardKey}]";
    }
  }
}
