using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Option<A> {
    public static Option<A> None => default(Option<A>);

    readonly A value;
    public readonly bool isSome;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isDefined => isSome;
    public bool isEmpty => !isSome;

    public A get {
      get {
        if (!isSome) throw new IllegalStateException("#get on None!");
        return value;
      }
    }

    public void each(Act<A> f) { if (isSome) f(value); }

    public Option<A> tap(Act<A> f) {
      each(f);
      return this;
    }

    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> predicate) => isSome && predicate(value) ? this : None;

    public IEnumerable<A> asEnum() => isSome ? new[] { value } : new A[0];

    public B fold<B>(B ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty;
    public B fold<B>(Fn<B> ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty();

    public void voidFold(System.Action ifEmpty, Act<A> ifSome) {
      if (isSome) ifSome(value); else ifEmpty();
    }

    public A getOrElse(A orElse) => isSome ? value : orElse;
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();

    public override string ToString() => isSome ? $"Some({value})" : "None";
  }
}
