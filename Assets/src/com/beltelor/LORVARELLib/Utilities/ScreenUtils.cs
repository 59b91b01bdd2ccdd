using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  public static class ScreenUtils {
    /// <summary>Percent (0..100) of the screen width in pixels.</summary>
    public static float pWidthToAbs(float percent) => Screen.width * percent / 100f;
    public static float pHeightToAbs(float percent) => Screen.height * percent / 100f;
  }
}
