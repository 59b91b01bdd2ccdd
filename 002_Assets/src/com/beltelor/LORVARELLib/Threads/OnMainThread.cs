using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Threads {
  /// <summary>Work queued from any thread runs on the main thread in the next frame's Update.</summary>
  public static class OnMainThread {
    static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

    public static void init() {
      var go = new GameObject("OnMainThread");
      UnityEngine.Object.DontDestroyOnLoad(go);
      go.AddComponent<Runner>();
    }

    public static void run(Action action) { queue.Enqueue(action); }

    class Runner : MonoBehaviour {
      void Update() {
        Action action;
        while (queue.TryDequeue(out action)) action();
      }
    }
  }
}
