// Stand-in for Unity: Coroutine, a routine the player loop resumes after Update until it ends or is stopped.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public sealed class Coroutine {
    internal static readonly List<Coroutine> running = new List<Coroutine>();
    internal readonly MonoBehaviour owner;
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    float until;
    Coroutine waitFor;
    int frame;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
      this.owner = owner;
      stack.Push(routine);
      running.Add(this);
      step();
    }

    internal void resume() {
      if (!done && frame < Time.frameCount && Time.time >= until && (waitFor is null || waitFor.done)) step();
    }

    void step() {
      frame = Time.frameCount;
      until = 0;
      waitFor = null;
      while (!done) {
        if (!owner || !owner.gameObject.activeInHierarchy) {
          done = true;
          return;
        }
        var e = stack.Peek();
        try {
          if (!e.MoveNext()) {
            stack.Pop();
            done = stack.Count == 0;
            continue;
          }
        }
        catch (Exception x) {
          Debug.LogException(x);
          done = true;
          return;
        }
        switch (e.Current) {
          case IEnumerator nested: stack.Push(nested); continue;
          case WaitForSeconds w: until = Time.time + w.seconds; return;
          case Coroutine c: waitFor = c; return;
          // Any other value waits one frame here, whereas Unity resumes WaitForEndOfFrame later in
          // the same frame and waits until an AsyncOperation finishes.
          default: return;
        }
      }
    }
  }
}
