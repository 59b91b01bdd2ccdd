/*
 * Holds interstitial timing and the networks allowed to show them; the ads code reloads every
 * network each refreshPeriod and refuses to show before firstInterstitialDelay after start or
 * within cooldownBetweenInterstitials of the last shown ad.
 */
using com.beltelor.LORVARELGame.AdNetworks;

namespace com.beltelor.LORVARELGame.Config {
  public class InterstitialsCfg {
    /// <summary>Seconds: between reloads of the ads, from start to the first ad, and between two ads.</summary>
    public readonly int refreshPeriod, firstInterstitialDelay, cooldownBetweenInterstitials;
    /// <summary>
    /// Gives the order in which networks are tried on each show.
    /// </summary>
    public readonly AdNetworkEmitter adNetworks;

    public InterstitialsCfg(
      int refreshPeriod, int firstInterstitialDelay, int cooldownBetweenInterstitials, AdNetworkEmitter adNetworks
    ) {
      this.refreshPeriod = refreshPeriod;
      this.firstInterstitialDelay = firstInterstitialDelay;
      this.cooldownBetweenInterstitials = cooldownBetweenInterstitials;
      this.adNetworks = adNetworks;
    }

    public override string ToString() =>
      $"{nameof(InterstitialsCfg)}[{nameof(refreshPeriod)}: {refreshPeriod}, " +
      $"{nameof(firstInterstitialDelay)}: {firstInterstitialDelay}, " +
      $"{nameof(cooldownBetweenInterstitials)}: {cooldownBetweenInterstitials}, {adNetworks}]";
  }
}
