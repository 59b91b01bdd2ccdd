// Stand-in for DOTween (DG.Tweening): the chained settings and the Transform shortcut the game uses.
using UnityEngine;

namespace DG.Tweening {
  public static class TweenSettingsExtensions {
    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween {
      t.autoKill = autoKillOnCompletion;
      return t;
    }

    /** true: the tween ignores Time.timeScale. */
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
      t.unscaled = isIndependentUpdate;
      return t;
    }

    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      t.onComplete = action;
      return t;
    }

    public static T Pause<T>(this T t) where T : Tween {
      t.playing = false;
      return t;
    }

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
      DOTween.To(() => target.localPosition.y, y => {
        var p = target.localPosition;
        p.y = y;
        target.localPosition = p;
      }, endValue, duration);
  }
}
