// Stand-in for DOTween (DG.Tweening): the hidden object that advances the playing tweens each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  class TweenRunner : MonoBehaviour {
    static TweenRunner instance;

    readonly List<Tween> tweens = new List<Tween>();

    internal static void add(Tween tween) {
      if (!instance) {
        var go = new GameObject("[DOTween]");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<TweenRunner>();
      }
      if (!instance.tweens.Contains(tween)) instance.tweens.Add(tween);
    }

    internal static void remove(Tween tween) => instance.tweens.Remove(tween);

    void Update() {
      foreach (var tween in tweens.ToArray()) {
        tween.update(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
      }
    }
  }
}
