/*
 * Lets a callback be registered for events, returning a Subscription for it.
 */
namespace com.beltelor.LORVARELLib.Reactive {
  public interface IObservable<A> {
    Subscription subscribe(System.Action<A> onEvent);
  }
}
