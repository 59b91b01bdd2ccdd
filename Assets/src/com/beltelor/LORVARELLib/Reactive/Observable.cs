using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Reactive {
  /// <summary>
  /// Events go to the subscribers present when they are submitted, in subscription order.
  /// </summary>
  public class Observable<A> : IObservable<A> {
    readonly List<Action<A>> subscribers = new List<Action<A>>();

    public virtual Subscription subscribe(Action<A> onEvent) {
      subscribers.Add(onEvent);
      return new Subscription(() => subscribers.Remove(onEvent));
    }

    protected void submit(A a) {
      foreach (var s in subscribers.ToArray()) s(a);
    }
  }
}
