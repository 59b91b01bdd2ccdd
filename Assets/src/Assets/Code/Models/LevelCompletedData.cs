/*
 * Immutable result of one level run: whether it was won, the coins, the achievement count, the
 * go-click count and the elapsed seconds, plus advanced data that only some runs have.
 * LevelFinishedScreenForwardwer reads won, coins and achievements from it.
 */
using Assets.Code.Advanced;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Models {
  public class LevelCompletedData {
    public readonly bool won;
    public readonly int coins, achievements, goClickedTimes;
    public readonly float timeSec;
    /// <summary>
    /// None when the run produced no advanced data, so every reader must handle both cases.
    /// </summary>
    public readonly Option<LevelCompletedAdvancedData> advancedData;

    public LevelCompletedData(
      bool won, int coins, int achievements, int goClickedTimes, float timeSec,
      Option<LevelCompletedAdvancedData> advancedData
    ) {
      this.won = won;
      this.coins = coins;
      this.achievements = achievements;
      this.goClickedTimes = goClickedTimes;
      this.timeSec = timeSec;
      this.advancedData = advancedData;
    }
  }
}
