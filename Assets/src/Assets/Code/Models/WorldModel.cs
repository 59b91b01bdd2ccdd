using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's locks and level progress. Everything but the temporary unlock is kept in PlayerPrefs
  /// under the world's prefix, so every model of one world sees the same state.
  /// </summary>
  public class WorldModel {
    public const int LEVEL_COUNT = 12;

    public interface LoadCallback {
      void run();
    }

    public readonly WorldBinding binding;
    /** Run after each level of this world has loaded. */
    public readonly List<LoadCallback> onLoadCallbacks = new List<LoadCallback>();

    readonly string key;
    readonly RxRef<int> _totalStars;
    public IRxVal<int> totalStars => _totalStars;

    bool unlockedTemporary;

    public WorldModel(WorldBinding binding) {
      this.binding = binding;
      key = "world|" + binding.prefix + "|";
      _totalStars = new RxRef<int>(countStars());
    }

    /** Unlocked for this session, for good, or bought in the store. */
    public bool isUnlocked =>
      unlockedTemporary || PlayerPrefs.GetInt(key + "unlocked", 0) == 1 ||
      (!string.IsNullOrEmpty(binding.androidSKU) && TLPIAB.purchaseState(binding.androidSKU).value);

    public bool isUnlockedTimed => DateTime.Now < unlockedUntil;

    DateTime unlockedUntil => new DateTime(long.Parse(PlayerPrefs.GetString(key + "unlocked-until", "0")));

    public void unlockTemporary() {
      unlockedTemporary = true;
    }

    public void unlockPermanently() {
      PlayerPrefs.SetInt(key + "unlocked", 1);
      PlayerPrefs.Save();
    }

    /** A shorter unlock than the one running is ignored. */
    public void unlockTimed(DateTime until) {
      if (until <= unlockedUntil) return;
      PlayerPrefs.SetString(key + "unlocked-until", until.Ticks.ToString());
      PlayerPrefs.Save();
    }

    public void unlockTimed(double seconds) {
      unlockTimed(DateTime.Now.AddSeconds(seconds));
    }

    string levelKey(int level) => key + "level-" + level;

    /** -1 until the level is won, then the most achievement stars collected in one run. */
    int bestStars(int level) => PlayerPrefs.GetInt(levelKey(level), -1);

    public int getAchievements(int level) => Math.Max(0, bestStars(level));

    public bool canPlayLevel(int level) => level == 1 || bestStars(level - 1) >= 0;

    /** Progress is recorded only when a level is won. */
    public void levelStarted(int level) { }

    public Option<AdvancedLevelResult> levelCompleted(int level, LevelCompletedData data) {
      if (data.achievements > bestStars(level)) {
        PlayerPrefs.SetInt(levelKey(level), data.achievements);
        PlayerPrefs.Save();
        _totalStars.value = countStars();
      }
      if (!binding.advancedMode) return F.none<AdvancedLevelResult>();
      return data.advancedData.map(a => new AdvancedLevelResult(
        a.backflips, a.frontflips, a.perfect, data.timeSec,
        data.achievements, getAchievements(level), binding.achievements[level - 1]
      ));
    }

    public string getLevelLabel(int level) => binding.prefix + " " + level;

    int countStars() => Enumerable.Range(1, LEVEL_COUNT).Sum(l => getAchievements(l));
  }
}
