/*
 * Runs coroutines without needing a caller's scene object. init creates one persistent helper
 * behaviour that StartCoroutine, StopCoroutine and the behaviour-less WithDelay use, so init must
 * run first. It also offers next-frame and delayed callbacks and a Future for a WWW request.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Net;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public static class ASync {
    static ASyncHelperBehaviour behaviour;
    internal static readonly Subject<bool> appPause = new Subject<bool>();

    public static IObservable<bool> onAppPause => appPause;

    public static void init() {
      // Unity's bool check also treats a destroyed helper as missing, so init then makes a new
      // one.
      if (behaviour) return;
      var go = new GameObject("ASync helper");
      // Kept across scene loads, so coroutines started on it survive them.
      UnityEngine.Object.DontDestroyOnLoad(go);
      behaviour = go.AddComponent<ASyncHelperBehaviour>();
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine) =>
      behaviour.StartCoroutine(coroutine);

    internal static void StopCoroutine(Coroutine coroutine) { behaviour.StopCoroutine(coroutine); }

    public static Coroutine NextFrame(MonoBehaviour b, System.Action act) =>
      b.StartCoroutine(nextFrameEnum(act));

    public static Coroutine WithDelay(float seconds, MonoBehaviour b, System.Action act) =>
      b.StartCoroutine(delayEnum(seconds, act));

    public static Coroutine WithDelay(float seconds, System.Action act) =>
      WithDelay(seconds, behaviour, act);

    static IEnumerator nextFrameEnum(System.Action act) {
      // Waits one frame before running the action.
      yield return null;
      act();
    }

    static IEnumerator delayEnum(float seconds, System.Action act) {
      yield return new WaitForSeconds(seconds);
      act();
    }

    public static Future<Either<WWWError, WWW>> wwwFuture(WWW www) =>
      Future<Either<WWWError, WWW>>.async(p => StartCoroutine(wwwEnum(www, p)));

    /// <summary>
    /// Polls once per frame until the request is done; a non-null error gives Left, otherwise Right
    /// with the request.
    /// </summary>
    static IEnumerator wwwEnum(WWW www, Promise<Either<WWWError, WWW>> p) {
      while (!www.isDone) yield return null;
      p.complete(
        www.error != null
          ? Either<WWWError, WWW>.Left(new WWWError(www))
          : Either<WWWError, WWW>.Right(www)
      );
    }
  }
}
