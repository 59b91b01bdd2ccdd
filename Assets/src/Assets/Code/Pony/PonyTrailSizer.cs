/*
 * Widens a trail as its object moves faster. Each frame it measures speed from the position change
 * and eases the width toward a speed-based target.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Pony {
  public class PonyTrailSizer : MonoBehaviour {
    public TrailRenderer trail;
    public RangeFloat trailWidthRange;
    public float maxMoveSpeed;
    public float changeSpeed;

    Vector3 lastPos;

    public void OnEnable() {
      lastPos = transform.position;
      trail.startWidth = trailWidthRange.min;
    }

    public void OnDisable() {
      trail.startWidth = trailWidthRange.min;
    }

    public void LateUpdate() {
      var pos = transform.position;
      // Speed is distance since the last frame divided by frame time; OnEnable resets lastPos so
      // the first frame does not measure a jump.
      float moveSpeed = (pos - lastPos).magnitude / Time.deltaTime;
      lastPos = pos;

      var lastWidth = trail.startWidth;
      // Mathf.Lerp clamps its factor, so speeds above maxMoveSpeed cap at the max width. With a
      // range of 0.1–0.5 and half the max speed, the target width is 0.3.
      trail.startWidth = trail.endWidth = Mathf.Lerp(
        lastWidth,
        Mathf.Lerp(trailWidthRange.min, trailWidthRange.max, moveSpeed / maxMoveSpeed),
        Time.deltaTime * changeSpeed
      );
    }
  }
}
