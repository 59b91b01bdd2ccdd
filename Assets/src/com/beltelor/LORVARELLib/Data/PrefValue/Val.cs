using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Data.PrefValue {
  public class Val<A> {
    readonly Fn<A> reader;
    readonly Act<A> writer;

    public Val(Fn<A> reader, Act<A> writer) {
      this.reader = reader;
      this.writer = writer;
    }

    public A read => reader();
    public void write(A a) { writer(a); }

    /// <summary>Starts with the stored value; every change of the ref is written back.</summary>
    public IRxRef<A> toRxRef() {
      var rx = new RxRef<A>(read);
      rx.subscribe(write);
      return rx;
    }
  }
}
