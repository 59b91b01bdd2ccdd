// Stand-in for the Supersonic ad SDK: ads are ready once initialised; a rewarded video is watched and rewarded on the next frame; nothing is displayed.
using System;
using UnityEngine;

namespace Supersonic {
  public static class Agent {
    static bool interstitialReady, rewardedVideoReady;

    public static void start() {}

    public static void initInterstitial(string appKey, string userId) => interstitialReady = true;

    public static void initRewardedVideo(string appKey, string userId) {
      rewardedVideoReady = true;
      ServiceStandIns.nextFrame(() => SupersonicEvents.onVideoAvailabilityChangedEvent?.Invoke(true));
    }

    public static void initOfferwall(string appKey, string userId) {}

    public static bool isInterstitialAdAvailable() => interstitialReady;

    public static void showInterstitial() {}

    public static bool isRewardedVideoAvailable() => rewardedVideoReady;

    public static void showRewardedVideo(string placementName) =>
      ServiceStandIns.nextFrame(() => SupersonicEvents.onRewardedVideoAdRewardedEvent?.Invoke(placementName));
  }

  public class SupersonicEvents : MonoBehaviour {
    public static Action<bool> onVideoAvailabilityChangedEvent;
    public static Action<string> onRewardedVideoAdRewardedEvent;
  }
}
