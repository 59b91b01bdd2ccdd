/*
 * A network's rewarded-ad controls: a reactive flag for whether an ad is ready, and a show
 * function whose future resolves to whether the ad was watched to the end.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class IncentivizedFns {
    public readonly AdNetwork network;
    public readonly IRxVal<bool> hasAd;
    /// <summary>True when the ad was watched to the end.</summary>
    public readonly Fn<Future<bool>> tryShow;

    public IncentivizedFns(AdNetwork network, IRxVal<bool> hasAd, Fn<Future<bool>> tryShow) {
      this.network = network;
      this.hasAd = hasAd;
      this.tryShow = tryShow;
    }
  }
}
