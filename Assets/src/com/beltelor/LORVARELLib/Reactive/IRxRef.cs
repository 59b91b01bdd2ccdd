/*
 * A reactive value whose value can also be set; the new property hides IRxVal's getter-only one.
 */
namespace com.beltelor.LORVARELLib.Reactive {
  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }
}
