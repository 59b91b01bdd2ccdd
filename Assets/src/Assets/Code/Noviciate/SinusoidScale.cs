using UnityEngine;

namespace Assets.Code.Noviciate {
  /** Pulses the scale between from and to, to draw a new player's eye (the go button). */
  public class SinusoidScale : MonoBehaviour {
    public float from = 1, to = 1.1f;
    public float periodSeconds = 1;

    void Update() {
      var k = (Mathf.Sin(Time.time * 2 * Mathf.PI / periodSeconds) + 1) / 2;
      transform.localScale = Vector3.one * Mathf.Lerp(from, to, k);
    }
  }
}
