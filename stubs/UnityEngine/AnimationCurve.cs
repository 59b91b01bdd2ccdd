// Stand-in for Unity: AnimationCurve, evaluated linearly between its keys.
namespace UnityEngine {
  public class AnimationCurve {
    readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public float Evaluate(float t) {
      if (keys.Length == 0) return 0;
      if (t <= keys[0].time) return keys[0].value;
      // Unity gives Keyframe(time, value) flat tangents and eases between keys: keys (0,0) and
      // (1,1) give 0.156 at 0.25, where this stub gives 0.25.
      for (var i = 1; i < keys.Length; i++)
        if (t <= keys[i].time)
          return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
      return keys[keys.Length - 1].value;
    }
  }

  public struct Keyframe {
    public float time, value;

    public Keyframe(float time, float value) {
      this.time = time;
      this.value = value;
    }
  }
}
