/*
 * Immutable record of flip counts and a perfect flag; LevelCompletedData carries it as an optional
 * part.
 */
namespace Assets.Code.Advanced {
  public class LevelCompletedAdvancedData {
    public readonly int backflips, frontflips;
    public readonly bool perfect;

    public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfect) {
      this.backflips = backflips;
      this.frontflips = frontflips;
      this.perfect = perfect;
    }
  }
}
