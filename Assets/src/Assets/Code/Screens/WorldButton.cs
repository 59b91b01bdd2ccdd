/*
 * Button for one world: init sets its name, icon and label from the world's binding and passes the
 * world to every child screen element, inactive ones included.
 */
using Assets.Code.Models;
using Assets.Code.Screens.ScreenElements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class WorldButton : MonoBehaviour {
    public Image image;
    public Text label;
    public GameObject locked;
    public GameObject timed;

    private WorldModel world;

    public void init(WorldModel world) {
      this.world = world;
      name = world.binding.prefix;
      image.sprite = world.binding.playIcon;
      label.text = world.binding.prefix;
      foreach (var element in GetComponentsInChildren<IScreenElement>(true)) element.init(world);
      refresh();
    }

    public void refresh() {
      // Shows the lock when the world is neither permanently unlocked nor unlocked for a time, and
      // shows the timed badge only for a time unlock that is not permanent.
      locked.SetActive(!world.isUnlocked && !world.isUnlockedTimed);
      timed.SetActive(!world.isUnlocked && world.isUnlockedTimed);
    }
  }
}
