namespace com.beltelor.LORVARELLib.Functional {
  public class Lazy<A> {
    readonly Fn<A> create;
    Option<A> value;

    public Lazy(Fn<A> create) { this.create = create; }

    public A getM() {
      if (value.isEmpty) value = F.some(create());
      return value.get;
    }
  }
}
