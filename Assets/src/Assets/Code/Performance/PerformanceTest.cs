using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Performance {
  /** Logs the frame rate every ten seconds (editor only). */
  public class PerformanceTest : MonoBehaviour {
    int frames;
    float seconds;

    void Update() {
      frames++;
      seconds += Time.unscaledDeltaTime;
      if (seconds < 10) return;
      if (Log.isInfo) Log.info($"[PerformanceTest] {frames / seconds:F1} fps");
      frames = 0;
      seconds = 0;
    }
  }
}
