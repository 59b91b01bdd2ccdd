/*
 * Base for screens: init stores the selected-world reference shared with other screens, then runs
 * the subclass hook, so world reads the current value each time it is used. The name properties
 * feed analytics, and disable, which by default returns recordInHistory, tells ScreenController
 * whether to push this screen on its back stack.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
  public class Screen : MonoBehaviour {
    protected RxRef<WorldModel> selectedWorld;
    protected string nameSuffix;

    protected WorldModel world { get { return selectedWorld.value; } }

    public void init(RxRef<WorldModel> selectedWorld) {
      this.selectedWorld = selectedWorld;
      init();
    }

    protected virtual void init() {}

    /// <summary>
    /// SetParent with false keeps the copy's local position and scale, and activation is needed
    /// because templates such as the level button are deactivated.
    /// </summary>
    protected static T clone<T>(T template, GameObject grid) where T : Component {
      var c = Instantiate(template);
      c.transform.SetParent(grid.transform, false);
      c.gameObject.SetActive(true);
      return c;
    }

    protected virtual string screenName { get { return GetType().Name; } }

    public string baseScreenName { get { return screenName; } }

    public string analyticsScreenName {
      get { return nameSuffix == null ? screenName : screenName + " " + nameSuffix; }
    }

    public virtual bool useBackground { get { return true; } }

    public virtual bool recordInHistory { get { return true; } }

    /// <summary>
    /// Called when newScreen replaces this one. True puts this screen on the back stack.
    /// </summary>
    public virtual bool disable(Screen newScreen) {
      return recordInHistory;
    }

    /// <summary>
    /// Called every second while this screen is active.
    /// </summary>
    public virtual void tick() {}
  }
}
