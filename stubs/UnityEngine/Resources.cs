// Stand-in for Unity: Resources, giving what the host registered (UnityStandIn.Host.registerResource), else a blank prefab carrying a T.
using System;
using UnityStandIn;

namespace UnityEngine {
  public static class Resources {
    public static T Load<T>(string path) where T : Object {
      if (!Host.resources.TryGetValue(path, out var o)) Host.resources[path] = o = blank(typeof(T), path);
      return o as T ?? (o as GameObject)?.GetComponent<T>();
    }

    static Object blank(Type type, string path) {
      if (type == typeof(GameObject)) return Host.prefab(path);
      if (!typeof(Component).IsAssignableFrom(type)) return (Object)Activator.CreateInstance(type, true);
      var go = Host.prefab(path);
      go.AddComponent(type);
      return go;
    }
  }
}
