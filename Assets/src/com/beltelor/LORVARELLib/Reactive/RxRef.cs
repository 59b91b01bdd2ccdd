/*
 * A settable reactive value: setting a different value stores it and then notifies subscribers,
 * and a new subscriber is called at once with the current value. RxRef.a builds one with the type
 * inferred.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Reactive {
  public class RxRef<A> : Observable<A>, IRxRef<A> {
    A _value;

    public RxRef(A value) { _value = value; }

    /// <summary>Setting a value equal to the current one emits nothing.</summary>
    public A value {
      get { return _value; }
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override Subscription subscribe(Action<A> onEvent) {
      var sub = base.subscribe(onEvent);
      // This runs after registration, so a value set inside this first call also reaches the new
      // subscriber.
      onEvent(_value);
      return sub;
    }

    public override string ToString() => $"RxRef({_value})";
  }

  public static class RxRef {
    public static RxRef<A> a<A>(A value) => new RxRef<A>(value);
  }
}
