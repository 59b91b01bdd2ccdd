using System.Collections.Generic;
using com.beltelor.LORVARELGame.AdNetworks;

namespace com.beltelor.LORVARELGame.Config {
  /// <summary>Networks started even when no kind of ad is enabled for them.</summary>
  public class ForceInitAdNetworks {
    public readonly HashSet<AdNetwork> networks;

    public ForceInitAdNetworks(HashSet<AdNetwork> networks) { this.networks = networks; }

    public override string ToString() => $"{nameof(ForceInitAdNetworks)}[{string.Join(", ", networks)}]";
  }
}
