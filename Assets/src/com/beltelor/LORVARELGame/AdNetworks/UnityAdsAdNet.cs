/*
 * Connects Unity Ads to the ad network factory on Android and iOS, using one zone for
 * interstitials and another for incentivized video. Initialisation happens when the factory builds
 * its data. When the debug console is enabled, it also registers commands to check readiness and
 * to show each zone by hand. Interstitial shows report success as soon as Show is called, while
 * incentivized shows resolve only when Unity Ads reports a result.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.Advertisements;

namespace com.beltelor.LORVARELGame.AdNetworks {
    class UnityAdsAdNet : AdNetworkProviderHelpers {
        const AdNetwork NETWORK = AdNetwork.UnityAds;

        /// <summary>
        /// Shared by the interstitial tryShow and the console command. Its callback only logs the
        /// result and completes nothing.
        /// </summary>
        static readonly ShowOptions interstitialShowOptions = new ShowOptions {
            resultCallback = result => log(NETWORK, "Interstitial Result", result)
        };

        public static readonly AdNetworkProvider.IFactory factory =
            new AdNetworkProvider.Factory<UnityAdsCfg>(
                NETWORK, new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer },
                config => {
                    var cfg = config.unityAds;
                    // The second argument, false, initialises Unity Ads outside test mode.
                    Advertisement.Initialize(cfg.gameId, false);
                    if (DConsole.enabled) {
                        var c = DConsole.instance.registrarFor(NETWORK.ToString());
                        c.register("Interstitial Ready?", () => Advertisement.IsReady(cfg.zoneId));
                        c.register("Show Interstitial", () => Advertisement.Show(cfg.zoneId, interstitialShowOptions));
                        c.register("Incentivized Ready?", () => Advertisement.IsReady(cfg.incZoneId));
                        c.register("Show Incentivized", () => Advertisement.Show(cfg.incZoneId, new ShowOptions {
                            resultCallback = result => log(NETWORK, "Incentivized result", result)
                        }));
                    }
                    return createData(cfg);
                },
                null,
                cfg => new InterstitialFns(
                    NETWORK,
                    refresh: () => {},
                    tryShow: () => {
                        if (Advertisement.IsReady(cfg.zoneId)) {
                            Advertisement.Show(cfg.zoneId, interstitialShowOptions);
                            return Future.successful(true);
                        }
                        else return Future.successful(false);
                    }
                ),
                cfg => {
                    // Readiness of the incentivized zone is polled by intervalChecker. Only the
                    // first element of its result is kept, as the has-ad flag.
                    var hasAd = intervalChecker(() => Advertisement.IsReady(cfg.incZoneId), 1F, 2F, 60F)._1;
                    return new IncentivizedFns(
                        NETWORK,
                        hasAd,
                        tryShow: () => Future<bool>.async(p => {
                            Advertisement.Show(cfg.incZoneId, new ShowOptions {
                                resultCallback = result => {
                                    log(NETWORK, "Incentivized result", result);
                                    // Only ShowResult.Finished counts as watched; Skipped and
                                    // Failed complete the promise with false.
                                    p.complete(result == ShowResult.Finished);
                                }
                            });
                        })
                    );
                }
            );
    }
}
