// Stand-in for DOTween (DG.Tweening): creates the float tweens and sequences the game plays.
namespace DG.Tweening {
  public delegate void TweenCallback();
  public delegate T DOGetter<out T>();
  public delegate void DOSetter<in T>(T pNewValue);

  public static class DOTween {
    public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
      new Tweener(getter, setter, endValue, duration);

    public static Sequence Sequence() => new Sequence();
  }
}
