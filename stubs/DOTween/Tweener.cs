// Stand-in for DOTween (DG.Tweening): a float value tween (ease out quad, DOTween's default ease).
namespace DG.Tweening {
  public class Tweener : Tween {
    readonly DOGetter<float> getter;
    readonly DOSetter<float> setter;
    float from, to;
    bool started;

    internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
      : base(duration) {
      this.getter = getter;
      this.setter = setter;
      to = endValue;
    }

    /** Jumps to the end value at once and plays back to where the value was. */
    public Tweener From() {
      from = to;
      to = getter();
      started = true;
      setter(from);
      return this;
    }

    protected override void apply(float time) {
      if (!started) {
        from = getter();
        started = true;
      }
      var k = duration > 0 ? time / duration : 1;
      setter(from + (to - from) * k * (2 - k));
    }
  }
}
