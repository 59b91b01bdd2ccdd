/*
 * Builds the Vungle ad network factory for Android and iOS, where interstitials and incentivized
 * video both play through Vungle.playAd. The static constructor creates two values shared by every
 * closure: a reactive flag saying a video is playing, which is exposed as the network's playback
 * signals, and the pending incentivized promise. The ad start event sets the flag. The viewed
 * event clears the flag and resolves the pending promise. The SDK's event order, start before
 * viewed, therefore drives both the signals and the reward result.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Logger;
using Debug = UnityEngine.Debug;

namespace com.beltelor.LORVARELGame.AdNetworks {
    class VungleAdNet : AdNetworkProviderHelpers {
        const AdNetwork NETWORK = AdNetwork.Vungle;

        public static readonly AdNetworkProvider.IFactory factory;

        static VungleAdNet() {
            // The data builder exposes this one flag as both playback signals, and incentivized
            // tryShow sets it before the ad starts.
            var videoInterstitialPlaying = RxRef.a(false);
            // Holds at most one pending incentivized result. A new tryShow replaces it, and a
            // viewed event consumes it.
            Option<Promise<bool>> videoWatched = F.none<Promise<bool>>();

            factory = new AdNetworkProvider.Factory<Unit>(
                NETWORK, new[] { UnityEngine.RuntimePlatform.Android, UnityEngine.RuntimePlatform.IPhonePlayer },
                config => {
                    Vungle.init(config.vungle.appId, config.vungle.appId);

                    if (Log.isDebug) {
                        // Debug-only handlers that just log lifecycle events. They are added
                        // alongside the state-tracking handlers below and do not replace them.
                        Vungle.onAdStartedEvent += logger0(NETWORK, "onAdStartedEvent");
                        Vungle.onAdEndedEvent += logger0(NETWORK, "onAdEndedEvent");
                        Vungle.onAdViewedEvent += (timeWatched, totalDuration) =>
                            log(NETWORK, "onAdViewedEvent", "[watched:" + timeWatched + "] [total duration:" + totalDuration + "]");
                    }

                    if (DConsole.enabled) {
                        var c = DConsole.instance.registrarFor(NETWORK.ToString());
                        c.register("Ad Available?", Vungle.isAdvertAvailable);
                        c.register("Show Interstitial", () => Vungle.playAd());
                        c.register("Show Incentivized", () => Vungle.playAd(true));
                    }

                    // The flag turns true on the start event and returns to false only on the
                    // viewed event, not on the ended event.
                    Vungle.onAdStartedEvent += () => videoInterstitialPlaying.value = true;
                    Vungle.onAdViewedEvent += (timeWatched, totalDuration) => videoInterstitialPlaying.value = false;
                    return createData(F.unit, signals: new AdNetworkSignals(
                        isPlayingVideoInterstitial: videoInterstitialPlaying,
                        isPlayingOrViewingInterstitial: videoInterstitialPlaying
                    ));
                },
                inters: data => new InterstitialFns(
                    NETWORK,
                    refresh: () => {},
                    tryShow: () => {
                        // Returns true once playAd has been requested. The ad itself starts later,
                        // signalled through the SDK's events.
                        if (Vungle.isAdvertAvailable()) {
                            Vungle.playAd();
                            return Future.successful(true);
                        } else return Future.successful(false);
                    }
                ),
                incentivized: data => {
                    var hasAd = RxRef.a(false);
                    // hasAd turns true on each cache notification and is cleared by tryShow. It
                    // therefore reads false from the moment a show begins until the SDK caches the
                    // next ad.
                    Vungle.onCachedAdAvailableEvent += () => hasAd.value = true;

                    // Any viewed event, including from a plain interstitial, completes a pending
                    // rewarded promise, with true only for a completed view (Vungle counts 80% of
                    // the video as one).
                    Vungle.onAdViewedEvent += (timeWatched, totalDuration) => {
                        // For a 15-second video, 12 or more seconds watched completes with true,
                        // while 11.9 seconds completes with false.
                        videoWatched.each(f => f.complete(timeWatched >= totalDuration * 0.8));
                        videoWatched = F.none<Promise<bool>>();
                    };
                    
                    return new IncentivizedFns(
                        NETWORK,
                        hasAd,
                        tryShow: () => Future<bool>.async(p => {
                            // Setting the flag before playAd keeps the playback signals true for
                            // the whole show, not just from the start event. The promise is also
                            // stored before playAd so that the viewed event finds it.
                            videoInterstitialPlaying.value = true;
                            videoWatched = F.some<Promise<bool>>(p);
                            hasAd.value = false;
                            Vungle.playAd(true);
                        })
                    );
                }
            );
        }
    }
}
