using Assets.Code.Screens;

namespace Assets.Code.Models {
  /// <summary>
  /// A game with advanced cars: a level info screen comes before each level.
  /// </summary>
  public class DataForGameTypeAdvanced : DataForGameType {
    public AdvancedLevelInfoScreen advancedLevelInfoScreenPrefab;
  }
}
