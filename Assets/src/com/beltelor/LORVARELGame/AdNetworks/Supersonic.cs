/*
 * Defines two Supersonic-based ad network factories, both limited to Android and both reading
 * their settings from config.supersonic wrapped in SupersonicFactoryData. SupersonicAdNetHelpers
 * holds process-wide initialisation: the agent start is a Lazy value, and each ad type's init is
 * wrapped in Once. SupersonicAdNet offers interstitials and rewarded video. For rewarded video it
 * tracks availability from SDK events and completes a stored promise when a reward is granted.
 * SupersonicVideoAdNet instead plays a rewarded video placement as its interstitial.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELGame.Data;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using Supersonic;
using UnityEngine;
using UnityEngine.Advertisements;
using Debug = UnityEngine.Debug;
using ShowResult = UnityEngine.Advertisements.ShowResult;

namespace com.beltelor.LORVARELGame.AdNetworks {
    static class SupersonicAdNetHelpers {
        /// <summary>
        /// On the first getM() call this creates a new GameObject carrying a SupersonicEvents
        /// component and only then starts the agent. The Unit result means only these side effects
        /// matter.
        /// </summary>
        public static readonly Lazy<Unit> startAgent = F.lazy(delegate {
            if (Log.isDebug) Log.rdebug("Initializing SuperSonic AdNet");
            new GameObject().AddComponent<SupersonicEvents>();
            Agent.start();
            return F.unit;
        });

        public static readonly Once<string, Unit> initializeInterstitials = Once.from<string>().to<Unit>(delegate(string appKey) {
            // Passes LORVARELGame.analyticsClientId alongside the app key; the other init helpers
            // below follow the same pattern for their ad types.
            Agent.initInterstitial(appKey, LORVARELGame.analyticsClientId);
            return F.unit;
        });

        public static readonly Once<string, Unit> initializeRewardedVideo = Once.from<string>().to<Unit>((string appKey) => {
            Agent.initRewardedVideo(appKey, LORVARELGame.analyticsClientId);
            return F.unit;
        });

        public static readonly Once<string, Unit> initializeOfferwall = Once.from<string>().to<Unit>((string appKey) => {
            Agent.initOfferwall(appKey, LORVARELGame.analyticsClientId);
            return F.unit;
        });
    }

    struct SupersonicFactoryData {
        public readonly SupersonicCfg cfg;
        public SupersonicFactoryData(SupersonicCfg cfg) { this.cfg = cfg; }
    }

    class SupersonicAdNet : AdNetworkProviderHelpers {
        const AdNetwork NETWORK = AdNetwork.Supersonic;
        public static readonly AdNetworkProvider.IFactory factory = 
            new AdNetworkProvider.Factory<SupersonicFactoryData>(
                NETWORK, new[] { RuntimePlatform.Android }, config => {
                    return createData(new SupersonicFactoryData(config.supersonic));
                },
                inters: data => {
                    SupersonicAdNetHelpers.initializeInterstitials.run(data.cfg.appKey);
                    return new InterstitialFns(
                        NETWORK,
                        refresh: () => {},
                        tryShow: () => {
                            // Reports true as soon as the show call is made, not when the ad
                            // closes. False means nothing was shown.
                            if (Agent.isInterstitialAdAvailable()) {
                                Agent.showInterstitial();
                                return Future.successful(true);
                            }
                            else return Future.successful(false);
                        }
                    );
                },
                incentivized: data => {
                    SupersonicAdNetHelpers.initializeRewardedVideo.run(data.cfg.appKey);
                    // hasAd starts false and changes only when the SDK raises an availability
                    // change, so it reflects the last such event rather than a poll.
                    var hasAd = RxRef.a(false);
                    SupersonicEvents.onVideoAvailabilityChangedEvent +=
                        available => hasAd.value = available;

                    // The reward handler and tryShow both capture this variable, which holds the
                    // promise of the show in progress. The handler completes it with true and
                    // clears it, so a reward arriving with nothing pending does nothing.
                    Option<Promise<bool>> incentivizedVideoWatched = F.none<Promise<bool>>();
                    SupersonicEvents.onRewardedVideoAdRewardedEvent +=
                        placement => {
                            incentivizedVideoWatched.each(f => f.complete(true));
                            incentivizedVideoWatched = F.none<Promise<bool>>();
                        };

                    return new IncentivizedFns(
                        NETWORK,
                        hasAd,
                        tryShow: () => {
                            // When no video is available, the result is false at once. Otherwise
                            // the promise is stored before showRewardedVideo is called, so a
                            // reward event raised during the show finds it. This future resolves
                            // only through the reward event.
                            if(Agent.isRewardedVideoAvailable()) {
                                return Future<bool>.async(delegate(Promise<bool> p) {
                                    incentivizedVideoWatched = F.some(p);
                                    Agent.showRewardedVideo(data.cfg.incentivizedName);
                                });
                            }
                            else return Future.successful(false);
                        }
                    );
                }
            );
    }

    class SupersonicVideoAdNet : AdNetworkProviderHelpers {
        const AdNetwork NETWORK = AdNetwork.SupersonicVideo;
        public static readonly AdNetworkProvider.IFactory factory = 
            new AdNetworkProvider.Factory<SupersonicFactoryData>(
                NETWORK, new[] { RuntimePlatform.Android },
                config => {
                    // Forces the lazy agent start before this factory initialises rewarded video.
                    SupersonicAdNetHelpers.startAgent.getM();
                    return createData(new SupersonicFactoryData(config.supersonic));
                },
                inters: data => {
                    // Rewarded video is initialised here, not interstitials, because tryShow plays
                    // data.cfg.videoName through showRewardedVideo.
                    SupersonicAdNetHelpers.initializeRewardedVideo.run(data.cfg.appKey);
                    return new InterstitialFns(
                        NETWORK,
                        refresh: () => {},
                        tryShow: () => {
                            if (Agent.isRewardedVideoAvailable()) {
                                Agent.showRewardedVideo(data.cfg.videoName);
                                return Future.successful(true);
                            }
                            else return Future.successful(false);
                        }
                    );
                }
            );
    }
}
