// Stand-in for the Vungle video ad SDK: an ad is ready once initialised; a played ad starts, is watched (all 15 seconds unless a test sets fewer) and ends on the next frame; nothing is displayed.
using System;

public static class Vungle {
  public static event Action onAdStartedEvent, onAdEndedEvent, onCachedAdAvailableEvent;
  public static event Action<double, double> onAdViewedEvent;

  static bool initialized;
  public const double adSeconds = 15;
  /// <summary>Seconds of the ad the player watches before closing it; a test may set fewer.</summary>
  public static double watchedSeconds = adSeconds;

  public static void init(string androidAppId, string iosAppId) {
    initialized = true;
    ServiceStandIns.nextFrame(() => onCachedAdAvailableEvent?.Invoke());
  }

  public static bool isAdvertAvailable() => initialized;

  public static void playAd() => playAd(false);

  public static void playAd(bool incentivized) => ServiceStandIns.nextFrame(() => {
    onAdStartedEvent?.Invoke();
    onAdViewedEvent?.Invoke(watchedSeconds, adSeconds);
    onAdEndedEvent?.Invoke();
    onCachedAdAvailableEvent?.Invoke();
  });
}
