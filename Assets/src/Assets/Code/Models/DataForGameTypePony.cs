namespace Assets.Code.Models {
  /// <summary>
  /// A pony game: the pony dress-up screen comes before world select.
  /// </summary>
  public class DataForGameTypePony : DataForGameType {
    public PonyCustomizeScreen ponyScreenPrefab;
  }
}
