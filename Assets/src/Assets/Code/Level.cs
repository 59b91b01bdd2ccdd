using System;
using UnityEngine;

namespace Assets.Code {
  public class Level : MonoBehaviour {
    /** Set before a level scene loads; runs once the scene is up. */
    public static Action onLoad;

    public float bottomLineZ;
    public bool useFinishDelay;
    public float finishDelaySeconds;

    void Start() {
      if (onLoad != null) onLoad();
    }
  }
}
