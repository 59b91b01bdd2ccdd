/*
 * Holds an app key and the placement names for incentivized and video ads of one network; ToString
 * prints all three.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct SupersonicCfg {
    public readonly string appKey, incentivizedName, videoName;

    public SupersonicCfg(string appKey, string incentivizedName, string videoName) {
      this.appKey = appKey;
      this.incentivizedName = incentivizedName;
      this.videoName = videoName;
    }

    public override string ToString() =>
      $"Supersonic[appKey: {appKey}, incentivizedName: {incentivizedName}, videoName: {videoName}]";
  }
}
