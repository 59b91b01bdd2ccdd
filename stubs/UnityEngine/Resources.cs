// Stand-in for Unity: Resources; a path gives a new blank prefab carrying a T.
using UnityStandIn;

namespace UnityEngine {
  public static class Resources {
    public static T Load<T>(string path) where T : Component => Host.prefab(path).AddComponent<T>();
  }
}
