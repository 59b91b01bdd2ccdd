namespace com.beltelor.LORVARELLib.Reactive {
  /// <summary>
  /// A value that calls a new subscriber at once with the current value and then on every change.
  /// </summary>
  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
  }
}
