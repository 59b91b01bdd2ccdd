using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class InterstitialFns {
    public readonly AdNetwork network;
    /// <summary>Loads a fresh ad; called at start and every refresh period.</summary>
    public readonly Act refresh;
    /// <summary>Shows an ad if one is ready; true when it was shown.</summary>
    public readonly Fn<Future<bool>> tryShow;

    public InterstitialFns(AdNetwork network, Act refresh, Fn<Future<bool>> tryShow) {
      this.network = network;
      this.refresh = refresh;
      this.tryShow = tryShow;
    }
  }
}
