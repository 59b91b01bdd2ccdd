using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = new Unit();

    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> opt<A>(A a) => a == null ? Option<A>.None : new Option<A>(a);

    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C> t<A, B, C>(A a, B b, C c) => new Tpl<A, B, C>(a, b, c);

    public static List<A> list<A>(params A[] items) => new List<A>(items);
    public static List<A> emptyList<A>() => new List<A>();

    public static A[] arrayFill<A>(int size, Fn<int, A> create) {
      var arr = new A[size];
      for (var i = 0; i < size; i++) arr[i] = create(i);
      return arr;
    }

    public static Lazy<A> lazy<A>(Fn<A> create) => new Lazy<A>(create);

    public static A throws<A>(Exception e) { throw e; }

    public static Try doTry(Action body) {
      try {
        body();
        return new Try(none<Exception>());
      }
      catch (Exception e) {
        return new Try(some(e));
      }
    }
  }
}
