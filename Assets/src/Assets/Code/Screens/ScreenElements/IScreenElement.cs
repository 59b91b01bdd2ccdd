using Assets.Code.Models;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>
  /// A part of a world button that shows something of its world.
  /// </summary>
  public interface IScreenElement {
    void init(WorldModel world);
  }
}
