namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>
  /// Runs its function on the first call only; later calls return the first result.
  /// </summary>
  public class Once<A, B> {
    readonly Fn<A, B> f;
    Option<B> result;

    public Once(Fn<A, B> f) { this.f = f; }

    public B run(A a) {
      if (result.isEmpty) result = F.some(f(a));
      return result.get;
    }
  }

  public static class Once {
    public static Builder<A> from<A>() => new Builder<A>();

    public struct Builder<A> {
      public Once<A, B> to<B>(Fn<A, B> f) => new Once<A, B>(f);
    }
  }
}
