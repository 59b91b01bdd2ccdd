/*
 * Settings screen whose toggles flip the persisted Settings values. The labels follow those values
 * through subscriptions instead of being set by the click handlers, so they also update when a
 * setting is changed elsewhere.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class SettingsScreen : Screen {
    public UIClickForwarder controls;
    public Text controlsLabel;
    public UIClickForwarder music;
    public Text musicLabel;
    public UIClickForwarder restorePurchases;
    public InputField redeemField;
    public UIClickForwarder redeemCode;
    public UIClickForwarder close;

    /// <summary>
    /// The controls option is offered only when a world has advanced mode.
    /// </summary>
    public void init(bool showControls) {
      controls.gameObject.SetActive(showControls);
      // Each click inverts the stored value, and the label subscription below picks up the change.
      controls.onClick.subscribe(_ =>
        Settings.accelerometerControls.value = !Settings.accelerometerControls.value
      );
      Settings.accelerometerControls.subscribe(tilt =>
        controlsLabel.text = tilt ? "Controls: tilt" : "Controls: buttons"
      );

      music.onClick.subscribe(_ => Settings.musicEnabled.value = !Settings.musicEnabled.value);
      Settings.musicEnabled.subscribe(on => musicLabel.text = on ? "Music: on" : "Music: off");
    }
  }
}
