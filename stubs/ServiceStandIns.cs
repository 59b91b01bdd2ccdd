// Stand-in for the SDKs' own event loops: runs the service stand-ins' callbacks on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

class ServiceStandIns : MonoBehaviour {
  static ServiceStandIns instance;
  static readonly Queue<Action> queue = new Queue<Action>();

  public static void nextFrame(Action action) {
    if (!instance) {
      var go = new GameObject("Service stand-ins");
      DontDestroyOnLoad(go);
      instance = go.AddComponent<ServiceStandIns>();
    }
    queue.Enqueue(action);
  }

  void Update() {
    for (var n = queue.Count; n > 0; n--) queue.Dequeue()();
  }
}
