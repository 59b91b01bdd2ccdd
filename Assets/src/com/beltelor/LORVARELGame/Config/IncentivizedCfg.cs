/*
 * Holds the ad networks allowed to serve incentivized ads; the ads code takes its try order from
 * this emitter.
 */
using com.beltelor.LORVARELGame.AdNetworks;

namespace com.beltelor.LORVARELGame.Config {
  public class IncentivizedCfg {
    public readonly AdNetworkEmitter adNetworks;

    public IncentivizedCfg(AdNetworkEmitter adNetworks) { this.adNetworks = adNetworks; }

    public override string ToString() => $"{nameof(IncentivizedCfg)}[{adNetworks}]";
  }
}
