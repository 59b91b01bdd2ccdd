using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// Runs the library's coroutines and forwards application pauses to ASync.onAppPause.
  /// </summary>
  public class ASyncHelperBehaviour : MonoBehaviour {
    void OnApplicationPause(bool paused) { ASync.appPause.push(paused); }
  }
}
