using System.Collections.Generic;
using Assets.Code.Models;

namespace Assets.Code.Screens {
  /// <summary>
  /// Shows, as its child, the screen that the selected world supplies. One instance per world.
  /// </summary>
  public abstract class ScreenForwarder<T> : Screen where T : Screen {
    protected T currentScreen;
    private readonly Dictionary<WorldModel, T> screens = new Dictionary<WorldModel, T>();

    protected abstract T getScreen(WorldModel world);

    /// <summary>
    /// Called once for every new currentScreen.
    /// </summary>
    protected abstract void initScreen();

    internal void OnEnable() {
      // Enabled before init, e.g. while the scene is being built.
      if (selectedWorld == null) return;

      if (currentScreen) currentScreen.gameObject.SetActive(false);
      if (!screens.TryGetValue(world, out currentScreen)) {
        currentScreen = Instantiate(getScreen(world));
        currentScreen.transform.SetParent(transform, false);
        screens[world] = currentScreen;
        currentScreen.init(selectedWorld);
        initScreen();
      }
      currentScreen.gameObject.SetActive(true);
    }
  }
}
