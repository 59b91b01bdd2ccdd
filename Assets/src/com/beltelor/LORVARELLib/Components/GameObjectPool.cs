/*
 * Reuses components. borrow pops the last released one, or calls create when none is free, then
 * activates it and runs onBorrow. release runs onRelease, deactivates the object and pushes it
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>Released objects are deactivated and kept for the next borrow.</summary>
  public class GameObjectPool<T> where T : Component {
    readonly Fn<T> create;
    readonly Act<T> onBorrow, onRelease;
    /// <summary>
    /// The last released object is borrowed first.
    /// </summary>
    readonly Stack<T> free = new Stack<T>();

    public GameObjectPool(string name, Fn<T> create, Act<T> onBorrow, Act<T> onRelease) {
      this.create = create;
      this.onBorrow = onBorrow;
      this.onRelease = onRelease;
    }

    public T borrow() {
      var obj = free.Count > 0 ? free.Pop() : create();
      obj.gameObject.SetActive(true);
      onBorrow(obj);
      return obj;
    }

    public void release(T obj) {
      onRelease(obj);
      obj.gameObject.SetActive(false);
      free.Push(obj);
    }
  }
}
