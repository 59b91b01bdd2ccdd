using UnityEngine;

namespace com.beltelor.LORVARELGame {
  /// <summary>
  /// A screen-wide blocker of UI input (the "LORVARELGame BlockUI" resource) with a spinner child.
  /// </summary>
  public class LORVARELGameBlockUI : MonoBehaviour {
    public Transform spinner;

    void Awake() {
      // A blank resource has no spinner of its own.
      if (!spinner) {
        spinner = new GameObject("Spinner").transform;
        spinner.SetParent(transform);
      }
    }
  }
}
