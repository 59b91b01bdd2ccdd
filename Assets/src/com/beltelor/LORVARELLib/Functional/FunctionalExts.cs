using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public static class FunctionalExts {
    public static Option<A> some<A>(this A a) => F.some(a);

    public static Option<A> opt<A>(this bool condition, A a) => condition ? F.some(a) : F.none<A>();
    public static Option<A> opt<A>(this bool condition, Fn<A> a) => condition ? F.some(a()) : F.none<A>();

    public static B mapVal<A, B>(this A a, Fn<A, B> f) => f(a);

    public static A tap<A>(this A a, Act<A> f) {
      f(a);
      return a;
    }

    public static IEnumerable<A> Yield<A>(this A a) {
      yield return a;
    }

    public static Either<A, B> flatten<A, B>(this Either<A, Either<A, B>> e) =>
      e.fold(Either<A, B>.Left, _ => _);

    public static LeftBuilder<A> left<A>(this A a) => new LeftBuilder<A>(a);
    public static RightBuilder<B> right<B>(this B b) => new RightBuilder<B>(b);

    public struct LeftBuilder<A> {
      readonly A a;
      public LeftBuilder(A a) { this.a = a; }
      public Either<A, B> r<B>() => Either<A, B>.Left(a);
    }

    public struct RightBuilder<B> {
      readonly B b;
      public RightBuilder(B b) { this.b = b; }
      public Either<A, B> l<A>() => Either<A, B>.Right(b);
    }
  }
}
