namespace com.beltelor.LORVARELLib.Functional {
  public struct Either<A, B> {
    readonly A left;
    readonly B right;
    public readonly bool isRight;

    Either(A left, B right, bool isRight) {
      this.left = left;
      this.right = right;
      this.isRight = isRight;
    }

    public static Either<A, B> Left(A value) => new Either<A, B>(value, default(B), false);
    public static Either<A, B> Right(B value) => new Either<A, B>(default(A), value, true);

    public Option<A> leftValue => isRight ? Option<A>.None : new Option<A>(left);
    public Option<B> rightValue => isRight ? new Option<B>(right) : Option<B>.None;
    public Option<B> toOpt() => rightValue;

    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isRight ? onRight(right) : onLeft(left);

    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isRight) onRight(right); else onLeft(left);
    }

    public Either<A, C> map<C>(Fn<B, C> f) =>
      isRight ? Either<A, C>.Right(f(right)) : Either<A, C>.Left(left);

    public Either<C, D> map<C, D>(Fn<A, C> onLeft, Fn<B, D> onRight) =>
      isRight ? Either<C, D>.Right(onRight(right)) : Either<C, D>.Left(onLeft(left));

    public Either<C, B> mapLeft<C>(Fn<A, C> f) =>
      isRight ? Either<C, B>.Right(right) : Either<C, B>.Left(f(left));
  }
}
