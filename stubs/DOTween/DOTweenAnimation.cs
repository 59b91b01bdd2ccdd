// Stand-in for DOTween (DG.Tweening): an inspector-made animation; here it pops the scale up from zero.
using UnityEngine;

namespace DG.Tweening {
  public class DOTweenAnimation : MonoBehaviour {
    Tween _tween;
    /** Made paused on first use and kept for replays. */
    public Tween tween =>
      _tween ?? (_tween = DOTween.To(() => 0, k => transform.localScale = Vector3.one * k, 1, 0.5f)
        .SetAutoKill(false).Pause());

    public void DORestart() {
      tween.Restart();
    }
  }
}
