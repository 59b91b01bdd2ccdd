/*
 * Builds derived streams and values. Each operator subscribes to its sources once and forwards
 * into a new Subject or RxRef. None of those subscriptions is returned, so the result keeps
 * receiving as long as the sources keep the callbacks. Operators that return an IRxVal start from
 * the sources' current values and, through RxRef, emit only when the result changes.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public static class RxExts {
    public static IObservable<A> filter<A>(this IObservable<A> o, Fn<A, bool> predicate) {
      var s = new Subject<A>();
      o.subscribe(a => { if (predicate(a)) s.push(a); });
      return s;
    }

    /// <summary>Emits the events of both observables.</summary>
    public static IObservable<A> join<A>(this IObservable<A> o, IObservable<A> other) {
      var s = new Subject<A>();
      o.subscribe(s.push);
      other.subscribe(s.push);
      return s;
    }

    /// <summary>Emits (old, new) on every change of the value.</summary>
    public static IObservable<Tpl<A, A>> changes<A>(this IRxVal<A> rx) {
      var s = new Subject<Tpl<A, A>>();
      var prev = rx.value;
      rx.subscribe(a => {
        // Subscribing to an RxRef calls back at once with its current value, which equals prev, so
        // nothing is emitted then; values 1, 1, 2 emit only (1, 2).
        if (EqualityComparer<A>.Default.Equals(prev, a)) return;
        var old = prev;
        prev = a;
        s.push(F.t(old, a));
      });
      return s;
    }

    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> f) {
      var r = new RxRef<B>(f(rx.value));
      rx.subscribe(a => r.value = f(a));
      return r;
    }

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> ra, IRxVal<B> rb) {
      var r = new RxRef<Tpl<A, B>>(F.t(ra.value, rb.value));
      // Both values are read again rather than taken from the argument, so a change on either side
      // rebuilds the pair from both current values.
      ra.subscribe(_ => r.value = F.t(ra.value, rb.value));
      rb.subscribe(_ => r.value = F.t(ra.value, rb.value));
      return r;
    }

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(
      this IRxVal<A> ra, IRxVal<B> rb, IRxVal<C> rc
    ) {
      Fn<Tpl<A, B, C>> current = () => F.t(ra.value, rb.value, rc.value);
      var r = new RxRef<Tpl<A, B, C>>(current());
      ra.subscribe(_ => r.value = current());
      rb.subscribe(_ => r.value = current());
      rc.subscribe(_ => r.value = current());
      return r;
    }

    /// <summary>True while any of the values is true; false for none.</summary>
    public static IRxVal<bool> anyOf(this IEnumerable<IRxVal<bool>> rxs) {
      var arr = rxs.ToArray();
      // An empty sequence gives false, and the result never changes after that.
      var r = new RxRef<bool>(arr.Any(_ => _.value));
      foreach (var rx in arr) rx.subscribe(_ => r.value = arr.Any(x => x.value));
      return r;
    }

    /// <summary>
    /// Returns the same object, only typed as read-only.
    /// </summary>
    public static IRxVal<A> toVal<A>(this IRxRef<A> rx) => rx;

    /// <summary>None until the future completes.</summary>
    public static IRxVal<Option<A>> toRxVal<A>(this Future<A> f) {
      var r = new RxRef<Option<A>>(f.value);
      f.onComplete(a => r.value = F.some(a));
      return r;
    }

    /// <summary>
    /// The given value until the future completes, then the values of its result.
    /// </summary>
    public static IRxVal<A> extractFuture<A>(this Future<IRxVal<A>> f, A whileNotCompleted) {
      var r = new RxRef<A>(whileNotCompleted);
      // Until completion the value stays whileNotCompleted. After that it follows the inner value,
      // starting with its current one when the inner value replays on subscribe.
      f.onComplete(rx => rx.subscribe(a => r.value = a));
      return r;
    }
  }
}
