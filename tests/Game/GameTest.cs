using System;
using System.IO;
using UnityEngine;
using UnityStandIn;

namespace Tests.Game {
  public abstract class GameTest : IDisposable {
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "tests-game-" + Guid.NewGuid() + ".prefs");

    protected GameTest() => Host.reset(prefs);

    /// <summary>A new process: the world starts again and the prefs are read back from the file.</summary>
    protected void restart() {
      Host.reset(prefs + ".other");
      PlayerPrefs.HasKey("");
      Host.reset(prefs);
    }

    protected static GameObject child(GameObject parent, string name) {
      var g = new GameObject(name);
      g.transform.SetParent(parent.transform, false);
      return g;
    }

    public void Dispose() => File.Delete(prefs);
  }
}
