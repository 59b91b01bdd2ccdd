namespace com.beltelor.LORVARELGame {
  /// <summary>UI input is blocked; the spinner shows when something is loading.</summary>
  public struct BlockUI {
    public readonly bool showSpinner;

    public BlockUI(bool showSpinner) { this.showSpinner = showSpinner; }

    public override string ToString() => $"{nameof(BlockUI)}[{nameof(showSpinner)}: {showSpinner}]";
  }
}
