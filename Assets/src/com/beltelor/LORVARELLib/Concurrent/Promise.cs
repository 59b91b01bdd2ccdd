namespace com.beltelor.LORVARELLib.Concurrent {
  public class Promise<A> {
    public readonly Future<A> future;

    public Promise(Future<A> future) { this.future = future; }

    public void complete(A a) { future.complete(a); }
  }
}
