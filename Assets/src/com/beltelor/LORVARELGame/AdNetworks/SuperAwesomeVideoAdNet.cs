/*
 * Registers an Android-only video ad network whose factory builds its data from the config's
 * superAwesome section and supplies only interstitial ads.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Threads;
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class SuperAwesomeVideoAdNet : SuperAwesomeHelpers {
    const AdNetwork NETWORK = AdNetwork.SuperAwesomeVideo;

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<
        SuperAwesomeCfg
      >(
        NETWORK, new [] { RuntimePlatform.Android },
        config => AdNetworkProviderHelpers.createData(config.superAwesome),
        null, // No banner
        data => SuperAwesomeHelpers.createInterstitialFns<SAVideoAd>(
          NETWORK, () => createVideo(NETWORK, data), ad => ad.play()
        ),
        null, // No incentivized
        null // No offerwall
      );
  }
}
