using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// The sprite whose hit and drive sounds an object without a sprite renderer uses.
  /// </summary>
  public class SpriteSoundReference : MonoBehaviour {
    public Sprite sprite;
  }
}
