/*
 * Builds an Android ad network factory backed by WapStart, parameterised by the network id and by
 * a function that picks its WapStartCfg from the game config. One method can therefore serve
 * several networks with different settings. The network gets data only when the config's geocode
 * result supplies an IP. A single WapStart instance created from that IP and config then backs
 * both the banner and the interstitial functions.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELGame.Data;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace com.beltelor.LORVARELGame.AdNetworks {
    class WapStartAdNet : AdNetworkProviderHelpers {
        public static AdNetworkProvider.IFactory createFactory(
            AdNetwork network, Fn<LORVARELConfig, WapStartCfg> configPicker
        ) {
            // The interstitial's refresh caches an ad. tryShow succeeds only if refresh has run
            // since the last successful show, because showing consumes the cached ad.
            return new AdNetworkProvider.Factory<WapStart>(
                network, new[] {
                    RuntimePlatform.Android
                }, config => {
                    // Without a geocode result, ipOpt is empty and the map below yields none, so
                    // this network gets no data. The debug log line is the only trace of that.
                    var ipOpt = config.geocodeResult.map(_ => _.ip);
                    if (ipOpt.isEmpty && Log.isDebug)
                        Log.rdebug(
                            $"Not initializing {network}, because IP cannot be found."
                        );
                    return ipOpt.map(ip => createData(new WapStart(configPicker(config), ip)));
                }, (wapstart, type) => new BannerFns(
                    network,
                    show: () => {
                        // showBanner returns true only for a cached banner and consumes the cache,
                        // so show caches first and then shows. With this order the show succeeds
                        // even right after hide.
                        wapstart.cacheBanner();
                        return wapstart.showBanner();
                    },
                    hide: () => {
                        wapstart.hideBanner();
                        wapstart.cacheBanner();
                    }
                ), wapstart => new InterstitialFns(
                    network, 
                    refresh: wapstart.cacheInterstitial,
                    tryShow: () => Future.successful(wapstart.showInterstitial())
                )
            );
        }
    }
}
