// Stand-in for DOTween (DG.Tweening): tweens, pauses and callbacks played one after another.
using System.Collections.Generic;

namespace DG.Tweening {
  public class Sequence : Tween {
    class Item {
      public float at;
      public Tween tween;
      public TweenCallback callback;
      public bool done;
    }

    readonly List<Item> items = new List<Item>();

    internal Sequence() : base(0) { }

    /** The tween is played by this sequence from now on. */
    public Sequence Append(Tween tween) {
      // This stub adds the tween without checking it; DOTween refuses, with a warning, a tween
      // that is inactive or already nested in a sequence.
      TweenRunner.remove(tween);
      items.Add(new Item { at = duration, tween = tween });
      duration += tween.duration;
      return this;
    }

    public Sequence AppendInterval(float interval) {
      duration += interval;
      return this;
    }

    public Sequence AppendCallback(TweenCallback callback) {
      items.Add(new Item { at = duration, callback = callback });
      return this;
    }

    protected override void rewind() {
      foreach (var item in items) item.done = false;
    }

    protected override void apply(float time) {
      foreach (var item in items) {
        if (item.done || time < item.at) continue;
        if (item.callback != null) {
          item.done = true;
          item.callback();
        }
        else {
          item.tween.goTo(time - item.at);
          item.done = time >= item.at + item.tween.duration;
        }
      }
    }
  }
}
