// Stand-in for DOTween (DG.Tweening): an inspector-made animation; here it pops the scale up from zero.
using UnityEngine;

namespace DG.Tweening {
  public class DOTweenAnimation : MonoBehaviour {
    public float duration = 0.5f;
    public Vector3 endValueV3 = Vector3.one;

    Tween _tween;
    /** Made paused on first use and kept for replays. */
    public Tween tween =>
      _tween ?? (_tween = DOTween.To(() => 0, k => transform.localScale = endValueV3 * k, 1, duration)
        .SetAutoKill(false).Pause());

    public void DORestart() {
      tween.Restart();
    }
  }
}
