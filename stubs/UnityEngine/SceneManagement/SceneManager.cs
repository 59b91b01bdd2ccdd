// Stand-in for Unity: UnityEngine.SceneManagement.SceneManager; a load happens at the start of the next frame.
using UnityStandIn;

namespace UnityEngine.SceneManagement {
  public static class SceneManager {
    internal static Scene active = new Scene("");

    public static void LoadScene(string sceneName) => Host.nextScene = sceneName;
    public static Scene GetActiveScene() => active;
  }
}
