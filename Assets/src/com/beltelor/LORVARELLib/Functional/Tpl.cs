namespace com.beltelor.LORVARELLib.Functional {
  public struct Tpl<A, B> {
    public readonly A _1;
    public readonly B _2;

    public Tpl(A _1, B _2) {
      this._1 = _1;
      this._2 = _2;
    }

    public R ua<R>(Fn<A, B, R> f) => f(_1, _2);

    public override string ToString() => $"({_1}, {_2})";
  }

  public struct Tpl<A, B, C> {
    public readonly A _1;
    public readonly B _2;
    public readonly C _3;

    public Tpl(A _1, B _2, C _3) {
      this._1 = _1;
      this._2 = _2;
      this._3 = _3;
    }

    public R ua<R>(Fn<A, B, C, R> f) => f(_1, _2, _3);

    public override string ToString() => $"({_1}, {_2}, {_3})";
  }
}
