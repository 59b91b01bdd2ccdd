namespace com.beltelor.LORVARELLib.Functional.Matching {
  public static class MatchExts {
    public static Matcher<A> match<A>(this A a) => new Matcher<A>(a);
  }

  public struct Matcher<A> {
    readonly A value;

    public Matcher(A value) { this.value = value; }

    public Matcher<A, R> returning<R>() => new Matcher<A, R>(value, F.none<R>());
  }

  public struct Matcher<A, R> {
    readonly A value;
    readonly Option<R> result;

    public Matcher(A value, Option<R> result) {
      this.value = value;
      this.result = result;
    }

    public Matcher<A, R> when<B>(Fn<B, R> f) where B : A =>
      result.isEmpty && value is B b ? new Matcher<A, R>(value, F.some(f(b))) : this;

    public R getOrElse(Fn<R> orElse) => result.getOrElse(orElse);
  }
}
