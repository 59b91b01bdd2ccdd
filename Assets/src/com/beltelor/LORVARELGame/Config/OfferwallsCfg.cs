/*
 * Lists offerwall networks with their weights and whether buying no-ads turns the offerwall off.
 * The ads code draws an order of networks from these weights and takes the first started offerwall
 * in that order. ToString prints each entry as network=weight.
 */
using System.Collections.ObjectModel;
using com.beltelor.LORVARELGame.AdNetworks;

namespace com.beltelor.LORVARELGame.Config {
  public class OfferwallsCfg {
    public struct OfferwallEntry {
      public readonly AdNetwork type;
      public readonly float weight;

      public OfferwallEntry(AdNetwork type, float weight) {
        this.type = type;
        this.weight = weight;
      }

      public override string ToString() => $"{type}={weight}";
    }

    public readonly ReadOnlyCollection<OfferwallEntry> entries;
    /// <summary>No offerwall once no-ads is bought.</summary>
    public readonly bool disableForNoAds;

    public OfferwallsCfg(ReadOnlyCollection<OfferwallEntry> entries, bool disableForNoAds) {
      this.entries = entries;
      this.disableForNoAds = disableForNoAds;
    }

    public override string ToString() =>
      $"{nameof(OfferwallsCfg)}[{string.Join(", ", entries)}, " +
      $"{nameof(disableForNoAds)}: {disableForNoAds}]";
  }
}
