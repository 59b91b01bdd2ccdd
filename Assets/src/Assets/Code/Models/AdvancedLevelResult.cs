namespace Assets.Code.Models {
  /// <summary>
  /// The result of a won level in an advanced world, for the level-finished screen.
  /// </summary>
  public class AdvancedLevelResult {
    public readonly int backflips, frontflips;
    public readonly bool perfect;
    public readonly float timeSec;
    /** Achievement stars collected on this run, the best so far, and how many the level has. */
    public readonly int stars, bestStars, maxStars;

    public AdvancedLevelResult(
      int backflips, int frontflips, bool perfect, float timeSec, int stars, int bestStars, int maxStars
    ) {
      this.backflips = backflips;
      this.frontflips = frontflips;
      this.perfect = perfect;
      this.timeSec = timeSec;
      this.stars = stars;
      this.bestStars = bestStars;
      this.maxStars = maxStars;
    }
  }
}
