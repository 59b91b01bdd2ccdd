/*
 * Generic delegate types: Act returns nothing and takes up to two arguments, while Fn returns R
 * and takes up to three.
 */
namespace com.beltelor {
  public delegate void Act();
  public delegate void Act<A>(A a);
  public delegate void Act<A, B>(A a, B b);
  public delegate R Fn<R>();
  public delegate R Fn<A, R>(A a);
  public delegate R Fn<A, B, R>(A a, B b);
  public delegate R Fn<A, B, C, R>(A a, B b, C c);
}
