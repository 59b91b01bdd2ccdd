/*
 * Immutable OGury settings holding an eulaAtInit flag and the longest wait for an ad in seconds.
 * ToString prints both fields, labelled through nameof.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct OGuryCfg {
    public readonly bool eulaAtInit;
    public readonly float maxWaitForAdSeconds;

    public OGuryCfg(bool eulaAtInit, float maxWaitForAdSeconds) {
      this.eulaAtInit = eulaAtInit;
      this.maxWaitForAdSeconds = maxWaitForAdSeconds;
    }

    public override string ToString() {
      return "OGury[" +
        $"{nameof(eulaAtInit)}: {eulaAtInit}, " +
        $"{nameof(maxWaitForAdSeconds)}: {maxWaitForAdSeconds}" +
        "]";
    }
  }
}
