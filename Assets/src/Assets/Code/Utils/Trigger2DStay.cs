using UnityEngine;

namespace Assets.Code.Utils {
  /** Tells whether anything is inside this trigger. */
  public class Trigger2DStay : MonoBehaviour {
    int inside;

    public bool triggerActive => inside > 0;

    void OnTriggerEnter2D(Collider2D other) { inside++; }

    void OnTriggerExit2D(Collider2D other) { inside--; }
  }
}
