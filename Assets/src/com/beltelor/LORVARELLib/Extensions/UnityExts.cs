using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class UnityExts {
    public static T EnsureComponent<T>(this GameObject go) where T : Component {
      var c = go.GetComponent<T>();
      return c ? c : go.AddComponent<T>();
    }

    public static IObservable<Unit> uiClick(this GameObject go) =>
      go.EnsureComponent<UIClickForwarder>().onClick;

    /// <summary>
    /// Calls back while the component is alive; the first event after its destruction unsubscribes.
    /// </summary>
    public static Subscription subscribeWhileAlive<A>(
      this IObservable<A> o, Component component, System.Action<A> onEvent
    ) {
      Subscription sub = null;
      sub = o.subscribe(a => {
        if (component) onEvent(a);
        else sub?.unsubscribe();
      });
      return sub;
    }

    public static Vector3 with3(this Vector3 v, float? x = null, float? y = null, float? z = null) =>
      new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);

    /// <summary>Components of type T on every object of the scene, active or not.</summary>
    public static IEnumerable<T> findObjectsOfTypeAll<T>(this Scene scene) =>
      scene.GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<T>(true));
  }
}
