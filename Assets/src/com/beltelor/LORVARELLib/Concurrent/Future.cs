/*
 * Implements a write-once value with callbacks: async hands its body a Promise that completes the
 * Future, and onComplete runs a callback now or stores it until then. map, flatMap and zip chain
 * new Futures onto that, and the static helpers build completed, delayed and first-success
 * Futures.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// A value that becomes known later, once. Callbacks run on completion, or at once if complete.
  /// </summary>
  public class Future<A> {
    Option<A> _value;
    List<Act<A>> listeners = new List<Act<A>>();

    public Option<A> value => _value;

    internal Future() {}

    public static Future<A> async(Act<Promise<A>> body) {
      var f = new Future<A>();
      body(new Promise<A>(f));
      return f;
    }

    internal void complete(A a) {
      // A second completion throws instead of changing the value.
      if (_value.isDefined)
        throw new IllegalStateException($"Can't complete {this} with {a}: already completed!");
      // The value is set before the listeners run, so a listener that registers another callback
      // gets it called at once.
      _value = F.some(a);
      var ls = listeners;
      listeners = null;
      foreach (var l in ls) l(a);
    }

    public void onComplete(Act<A> f) {
      if (_value.isDefined) f(_value.get);
      else listeners.Add(f);
    }

    public Future<B> map<B>(Fn<A, B> f) =>
      Future<B>.async(p => onComplete(a => p.complete(f(a))));

    public Future<B> flatMap<B>(Fn<A, Future<B>> f) =>
      Future<B>.async(p => onComplete(a => f(a).onComplete(p.complete)));

    public Future<Tpl<A, B>> zip<B>(Future<B> fb) => flatMap(a => fb.map(b => F.t(a, b)));

    public override string ToString() => $"Future({_value})";
  }

  public static class Future {
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);

    public static Future<A> successful<A>(A a) => Future<A>.async(p => p.complete(a));

    /// <summary>
    /// Completes through ASync.WithDelay, so ASync.init must have run.
    /// </summary>
    public static Future<A> delay<A>(float seconds, Fn<A> create) =>
      Future<A>.async(p => ASync.WithDelay(seconds, () => p.complete(create())));

    /// <summary>
    /// Completes with the first Right to complete, or, once every future gave a Left, with all
    /// the Lefts in the order of the futures.
    /// </summary>
    public static Future<Either<A[], B>> firstOfSuccessfulCollect<A, B>(
      IEnumerable<Future<Either<A, B>>> futures
    ) {
      var fs = futures.ToArray();
      return Future<Either<A[], B>>.async(p => {
        // With no futures, completes at once with an empty array.
        if (fs.Length == 0) p.complete(Either<A[], B>.Left(new A[0]));
        var lefts = 0;
        foreach (var f in fs) f.onComplete(e => {
          // Once a Right has won, later completions are ignored.
          if (p.future.value.isDefined) return;
          // A Right completes at once. Otherwise the Left count grows, and once every future gave
          // Left the values are gathered in future order, not completion order: if z, x and then y
          // fail, the array holds x's, y's, then z's.
          if (e.isRight) p.complete(Either<A[], B>.Right(e.rightValue.get));
          else if (++lefts == fs.Length)
            p.complete(Either<A[], B>.Left(fs.Select(_ => _.value.get.leftValue.get).ToArray()));
        });
      });
    }
  }
}
