/*
 * Global settings persisted in preferences and exposed as reactive refs: music and sounds default
 * to on, and accelerometer controls default to off.
 */
using com.beltelor.LORVARELLib.Data.PrefValue;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public static class Settings {
    public static readonly IRxRef<bool> musicEnabled = PrefValue.boolean("settings-music", true).toRxRef();
    public static readonly IRxRef<bool> soundsEnabled = PrefValue.boolean("settings-sounds", true).toRxRef();
    public static readonly IRxRef<bool> accelerometerControls =
      PrefValue.boolean("settings-accelerometer", false).toRxRef();
  }
}
