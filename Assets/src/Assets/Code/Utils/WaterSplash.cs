using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Water, mud or a smoking spot in a level: whatever falls in makes the matching effect there.
  /// The effect prefabs are the game's, given once by init.
  /// </summary>
  public class WaterSplash : MonoBehaviour {
    public enum Kind { WATER, MUD, SMOKE }

    static GameObject splash, mudSplash, smoke;

    public static void init(GameObject splash, GameObject mudSplash, GameObject smoke) {
      WaterSplash.splash = splash;
      WaterSplash.mudSplash = mudSplash;
      WaterSplash.smoke = smoke;
    }

    public Kind kind;
    public float effectSeconds = 3;

    void OnTriggerEnter2D(Collider2D other) {
      var effect = Instantiate(kind == Kind.WATER ? splash : kind == Kind.MUD ? mudSplash : smoke);
      effect.transform.position = other.transform.position;
      Destroy(effect, effectSeconds);
    }
  }
}
