/*
 * Helpers that wrap SuperAwesome SDK ads into InterstitialFns and load video ads from
 * configuration.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class SuperAwesomeHelpers {
    /// <summary>
    /// Keeps one loaded ad: refresh loads a new one, and showing one starts loading the next.
    /// </summary>
    public static InterstitialFns createInterstitialFns<A>(AdNetwork network, Fn<A> create, Act<A> show) {
      var ad = create();
      return new InterstitialFns(
        network,
        refresh: () => ad = create(),
        tryShow: () => {
          show(ad);
          // The shown ad is replaced right away so the next tryShow has a fresh one; success is
          // reported without waiting for the ad to finish.
          ad = create();
          return Future.successful(true);
        }
      );
    }

    protected static SAVideoAd createVideo(AdNetwork network, SuperAwesomeCfg cfg) {
      var video = new SAVideoAd { isParentalGateEnabled = cfg.parentalGateEnabled };
      // Loading is asynchronous: the video is returned at once and gets its ad when loading
      // succeeds, while a failure only logs the placement id.
      new SALoader().loadAd(cfg.videoId, new SALoaderDelegateHandler(
        ad => video.ad = ad,
        placementId => AdNetworkProviderHelpers.log(network, "Failed to load ad", placementId)
      ));
      return video;
    }
  }
}
