/*
 * Checks WorldModel's three kinds of unlock, level progress with best stars, and an advanced
 * world's run report, building each model on a fresh WorldBinding whose prefix names the world.
 * Models built again after restart() with the same prefix are expected to see what earlier ones
 * saved.
 */
using System;
using System.Linq;
using Assets.Code.Advanced;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using UnityStandIn;
using Xunit;

namespace Tests.Game {
  public class WorldModelTests : GameTest {
    static WorldModel world(string prefix, bool advanced = false) {
      var w = Host.prefab(prefix).AddComponent<WorldBinding>();
      w.prefix = prefix;
      w.advancedMode = advanced;
      // Every level can give 3 stars, which the advanced report shows as maxStars.
      w.achievements = Enumerable.Repeat(3, WorldModel.LEVEL_COUNT).ToArray();
      return new WorldModel(w);
    }

    static LevelCompletedData won(int stars, LevelCompletedAdvancedData advanced = null) =>
      new LevelCompletedData(true, 3, stars, 1, 20, F.opt(advanced));

    [Fact]
    public void onlyTemporaryUnlockEndsWithTheSession() {
      var temp = world("Temp");
      temp.unlockTemporary();
      world("Perm").unlockPermanently();
      world("Timed").unlockTimed(3600);
      Assert.True(temp.isUnlocked);
      restart();
      Assert.False(world("Temp").isUnlocked);
      Assert.True(world("Perm").isUnlocked);
      // A timed unlock shows in isUnlockedTimed, not in isUnlocked.
      Assert.False(world("Timed").isUnlocked);
      Assert.True(world("Timed").isUnlockedTimed);
    }

    [Fact]
    public void timedUnlockIsNeverShortened() {
      var byDate = world("Date");
      byDate.unlockTimed(DateTime.Now.AddHours(1));
      // A past date must not cut short the hour already granted.
      byDate.unlockTimed(DateTime.Now.AddSeconds(-1));
      Assert.True(byDate.isUnlockedTimed);
    }

    [Fact]
    public void wonLevelsOpenTheNextAndKeepTheBestStars() {
      var m = world("Desert");
      Assert.True(m.canPlayLevel(1));
      Assert.False(m.canPlayLevel(2));
      // A plain world's result is empty, and even a zero-star win opens the next level.
      Assert.True(m.levelCompleted(1, won(0)).isEmpty);
      m.levelCompleted(2, won(2));
      // A worse second run must not lower the 2 stars already won.
      m.levelCompleted(2, won(1));
      Assert.True(m.canPlayLevel(3));
      Assert.False(m.canPlayLevel(4));
      Assert.Equal(2, m.totalStars.value);
      restart();
      var again = world("Desert");
      // Per level: 0 from the zero-star win, 2 as the best for level 2, and 0 for the unplayed
      // level 3.
      Assert.Equal(new[] { 0, 2, 0 }, new[] { 1, 2, 3 }.Select(again.getAchievements));
      Assert.Equal(2, again.totalStars.value);
      Assert.True(again.canPlayLevel(3));
      // The label is the prefix followed by the level number.
      Assert.Equal("Desert 3", again.getLevelLabel(3));
    }

    [Fact]
    public void advancedWorldReportsTheRunAgainstTheBest() {
      var m = world("Hills", advanced: true);
      m.levelCompleted(1, won(2, new LevelCompletedAdvancedData(0, 0, false)));
      var r = m.levelCompleted(1, won(1, new LevelCompletedAdvancedData(1, 2, true))).get;
      // The report gives this run's flips, time and 1 star beside the best of 2 and the maximum of
      // 3.
      Assert.Equal((1, 2, true, 20f, 1, 2, 3), (r.backflips, r.frontflips, r.perfect, r.timeSec, r.stars, r.bestStars, r.maxStars));
    }
  }
}
