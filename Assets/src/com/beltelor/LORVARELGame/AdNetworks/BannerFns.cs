/*
 * A network's banner controls: show reports whether a banner appeared, and hide removes it.
 */
namespace com.beltelor.LORVARELGame.AdNetworks {
  public class BannerFns {
    public readonly AdNetwork network;
    /// <summary>True when a banner is shown.</summary>
    public readonly Fn<bool> show;
    public readonly Act hide;

    public BannerFns(AdNetwork network, Fn<bool> show, Act hide) {
      this.network = network;
      this.show = show;
      this.hide = hide;
    }
  }
}
