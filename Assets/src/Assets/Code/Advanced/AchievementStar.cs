using UnityEngine;

namespace Assets.Code.Advanced {
  /// <summary>
  /// Marks a "coin" pickup as an achievement star: counted apart from coins, with no coin sound.
  /// </summary>
  public class AchievementStar : MonoBehaviour { }
}
