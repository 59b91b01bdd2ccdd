/*
 * Bundles two reactive flags from a network: UI input is disabled while an interstitial plays or
 * is being viewed, and game sound is disabled only while a video interstitial plays. ToString
 * shows their current values for logging.
 */
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>What a network asks of the game while its ad is up.</summary>
  public class AdNetworkSignals {
    public readonly IRxVal<bool> disableUiInput, disableGameSound;

    public AdNetworkSignals(IRxVal<bool> isPlayingOrViewingInterstitial, IRxVal<bool> isPlayingVideoInterstitial) {
      disableUiInput = isPlayingOrViewingInterstitial;
      disableGameSound = isPlayingVideoInterstitial;
    }

    public override string ToString() =>
      $"{nameof(AdNetworkSignals)}[{nameof(disableUiInput)}: {disableUiInput.value}, {nameof(disableGameSound)}: {disableGameSound.value}]";
  }
}
