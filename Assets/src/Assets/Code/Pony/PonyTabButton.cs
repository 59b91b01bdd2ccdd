/*
 * Switches a tab's background between its active and inactive sprites and sets its icon sprite.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Code.Pony
{

  public class PonyTabButton : MonoBehaviour
  {
    public Image icon, back;
    public Sprite active, inactive;

    public void setActive(bool isActive) {
      back.sprite = isActive ? active : inactive;
    }

    public void setIcon(Sprite iconSprite) {
      icon.sprite = iconSprite;
    }
  }
}
