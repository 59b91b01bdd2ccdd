/*
 * An Observable whose events anyone holding it can emit through push.
 */
namespace com.beltelor.LORVARELLib.Reactive {
  public class Subject<A> : Observable<A> {
    public void push(A a) { submit(a); }
  }
}
