/*
 * Holds one A/B test variant's name and weight, both fixed at construction.
 */
namespace com.beltelor.LORVARELLib.ABTest {
  public class ABTestVariant {
    public readonly string name;
    public readonly float weight;

    public ABTestVariant(string name, float weight) {
      this.name = name;
      this.weight = weight;
    }
  }
}
