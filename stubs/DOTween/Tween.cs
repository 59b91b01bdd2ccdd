// Stand-in for DOTween (DG.Tweening): a tween plays at once, advanced each frame by TweenRunner.
namespace DG.Tweening {
  public abstract class Tween {
    internal float position, duration;
    internal bool playing = true, autoKill = true, unscaled;
    internal TweenCallback onComplete;

    protected Tween(float duration) {
      this.duration = duration;
      TweenRunner.add(this);
    }

    /** Played from its start; when it completes it is killed unless SetAutoKill(false). */
    internal void update(float deltaTime) {
      if (!playing) return;
      goTo(position + deltaTime);
      if (position < duration) return;
      playing = false;
      onComplete?.Invoke();
      if (autoKill) TweenRunner.remove(this);
    }

    internal void goTo(float time) {
      position = System.Math.Min(time, duration);
      apply(position);
    }

    protected abstract void apply(float time);

    protected virtual void rewind() { }

    public void Restart(bool includeDelay = true) {
      rewind();
      playing = true;
      TweenRunner.add(this);
      goTo(0);
    }
  }
}
