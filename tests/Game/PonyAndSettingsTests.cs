/*
 * Checks that pony items unlocked under one prefs key come back after restart() and stay apart
 * from other keys, and that a malformed saved entry is logged and ends the load, keeping the
 * entries before it.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Pony;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests.Game {
  public class PonyAndSettingsTests : GameTest {
    [Fact]
    public void unlockedItemsSurviveARestart() {
      var u = new PonyUnlockables("pony");
      u.unlock(new PonyItemData("Hat 1", 2));
      u.unlock(new PonyItemData("Mane 3", 0));
      u.unlock(new PonyItemData("Hat 1", 2));
      restart();
      var again = new PonyUnlockables("pony");
      // The "name:number" string is expected to name the same item as the pair.
      Assert.True(again.isUnlocked(new PonyItemData("Hat 1:2")));
      Assert.True(again.isUnlocked(new PonyItemData("Mane 3", 0)));
      Assert.False(again.isUnlocked(new PonyItemData("Hat 1", 0)));
      Assert.False(new PonyUnlockables("other").isUnlocked(new PonyItemData("Hat 1", 2)));
    }

    [Fact]
    public void badSavedItemIsLoggedAndEndsTheLoad() {
      Assert.ThrowsAny<Exception>(() => new PonyItemData("Hat"));
      Assert.ThrowsAny<Exception>(() => new PonyItemData("Hat:x"));
      // The bare "Mane" is malformed like "Hat" above, so the entry before it loads and the one
      // after it does not.
      PlayerPrefs.SetString("pony", "Hat 1:2|Mane|Tail 1:0");
      var log = Host.log;
      var lines = new List<string>();
      // The previous sink is put back in finally so that later tests log as before.
      Host.log = lines.Add;
      try {
        var u = new PonyUnlockables("pony");
        Assert.True(u.isUnlocked(new PonyItemData("Hat 1", 2)));
        Assert.False(u.isUnlocked(new PonyItemData("Tail 1", 0)));
      } finally {
        Host.log = log;
      }
      Assert.Contains(lines, l => l.Contains("Failed parsing PonyUnlockables"));
    }
  }
}
