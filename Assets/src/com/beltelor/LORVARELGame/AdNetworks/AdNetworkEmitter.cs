using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// The networks enabled for one kind of ad ("interstitials", "incentivized", "banners") with their
  /// weights: {"enabled": [{"name": "unity-ads", "weight": 1}, ...]}.
  /// </summary>
  public class AdNetworkEmitter {
    static readonly Random random = new Random();

    public readonly string kind;
    public readonly Dictionary<AdNetwork, float> weights;

    public AdNetworkEmitter(string kind, Dictionary<AdNetwork, float> weights) {
      this.kind = kind;
      this.weights = weights;
    }

    public static AdNetworkEmitter apply(IConfig services, string kind) =>
      new AdNetworkEmitter(kind, services.getSubConfigList("enabled").ToDictionary(
        c => AdNetworkNames.map[c.getString("name")], c => c.getFloat("weight")
      ));

    public bool networkEnabled(AdNetwork network) => weights.ContainsKey(network);

    public IEnumerable<AdNetwork> randomOrder() => weightedOrder(weights);

    /// <summary>
    /// All the networks, each next one drawn at random with a chance proportional to its weight
    /// among those not drawn yet.
    /// </summary>
    public static IEnumerable<AdNetwork> weightedOrder(IEnumerable<KeyValuePair<AdNetwork, float>> entries) {
      var left = entries.ToList();
      while (left.Count > 0) {
        var r = random.NextDouble() * left.Sum(e => e.Value);
        var idx = 0;
        while (idx < left.Count - 1 && (r -= left[idx].Value) >= 0) idx++;
        yield return left[idx].Key;
        left.RemoveAt(idx);
      }
    }

    public override string ToString() =>
      $"{nameof(AdNetworkEmitter)}[{kind}: {string.Join(", ", weights.Select(kv => kv.Key + "=" + kv.Value))}]";
  }
}
