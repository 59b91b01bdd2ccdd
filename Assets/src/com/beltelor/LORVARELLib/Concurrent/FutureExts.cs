using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public static class FutureExts {
    public static Future<Either<A, C>> mapE<A, B, C>(this Future<Either<A, B>> f, Fn<B, C> mapper) =>
      f.map(e => e.map(mapper));

    public static Future<Either<A, C>> mapE<A, B, C>(
      this Future<Either<A, B>> f, Fn<B, Either<A, C>> mapper
    ) => f.map(e => e.fold(Either<A, C>.Left, mapper));

    /// <summary>
    /// Right with the result if it comes within the time, else Left with onTimeout's value.
    /// </summary>
    public static Future<Either<E, A>> timeout<A, E>(this Future<A> f, float seconds, Fn<E> onTimeout) =>
      Future<Either<E, A>>.async(p => {
        f.onComplete(a => {
          if (p.future.value.isEmpty) p.complete(Either<E, A>.Right(a));
        });
        ASync.WithDelay(seconds, () => {
          if (p.future.value.isEmpty) p.complete(Either<E, A>.Left(onTimeout()));
        });
      });

    public static Future<Either<A, B>> onFailure<A, B>(this Future<Either<A, B>> f, Act<A> act) {
      f.onComplete(e => e.leftValue.each(act));
      return f;
    }

    /// <summary>Completes only when the future completes with a Right.</summary>
    public static Future<B> dropError<A, B>(this Future<Either<A, B>> f) =>
      Future<B>.async(p => f.onComplete(e => e.rightValue.each(p.complete)));

    public static void completeSuccess<A, B>(this Promise<Either<A, B>> p, B b) {
      p.complete(Either<A, B>.Right(b));
    }

    public static void completeError<A, B>(this Promise<Either<A, B>> p, A a) {
      p.complete(Either<A, B>.Left(a));
    }

    public static void stop(this Coroutine coroutine) { ASync.StopCoroutine(coroutine); }
  }
}
