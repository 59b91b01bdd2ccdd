/*
 * Level-select button that shows the level number, one asterisk per star, and a lock overlay when
 * the level cannot be played.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class LevelButton : MonoBehaviour {
    public Text label;
    public Text stars;
    public GameObject locked;

    public void set(int level, int starCount, bool playable) {
      label.text = level.ToString();
      stars.text = new string('*', starCount);
      locked.SetActive(!playable);
    }
  }
}
