/*
 * Holds which screen edge, top or bottom, a banner goes to and which ad networks may fill it;
 * ToString prints both for logs.
 */
using com.beltelor.LORVARELGame.AdNetworks;

namespace com.beltelor.LORVARELGame.Config {
  public class BannerCfg {
    public enum Type { Top, Bottom }

    public readonly Type type;
    public readonly AdNetworkEmitter adNetworks;

    public BannerCfg(Type type, AdNetworkEmitter adNetworks) {
      this.type = type;
      this.adNetworks = adNetworks;
    }

    public override string ToString() => $"{nameof(BannerCfg)}[{type}, {adNetworks}]";
  }
}
