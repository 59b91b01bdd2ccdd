/*
 * Immutable AdBuddiz settings holding the publisher key, which ToString prints inside brackets.
 */
namespace com.beltelor.LORVARELGame.Config {
  public struct AdBuddizCfg {
    public readonly string publisherKey;

    public AdBuddizCfg(string publisherKey) {
      this.publisherKey = publisherKey;
    }

    public override string ToString() {
      return $"AdBuddiz[publisherKey: {publisherKey}]";
    }
  }
}
