using System.Linq;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.LORVARELLib.ABTest {
  public class ABTest {
    readonly string name;
    readonly ABTestVariant[] variants;

    ABTest(string name, ABTestVariant[] variants) {
      this.name = name;
      this.variants = variants;
    }

    /// <summary>Config: { "variants": [ { "name": "a", "weight": 1 }, ... ] }</summary>
    public static ABTest fromConfig(string name, IConfig cfg) =>
      new ABTest(name, cfg.getSubConfigList("variants").Select(v =>
        new ABTestVariant(v.getString("name"), v.getFloat("weight"))
      ).ToArray());

    /// <summary>The same client always gets the same variant (FNV-1a hash of name and client id).</summary>
    public ABTestVariant getAssignedVariant(string clientId) {
      var hash = 2166136261;
      foreach (var c in name + ":" + clientId) hash = (hash ^ c) * 16777619;
      var point = hash % 10000 / 10000.0 * variants.Sum(v => v.weight);
      foreach (var v in variants) {
        if (point < v.weight) return v;
        point -= v.weight;
      }
      return variants.Last();
    }
  }
}
