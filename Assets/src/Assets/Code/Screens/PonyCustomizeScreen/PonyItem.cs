using System;
using Assets.Code.Pony;

namespace Assets.Code.Screens.PonyCustomizeScreen {
  [Serializable]
  public class PonyItem {
    public string name;
    public string atlasRegion;
    public float iconScale = 1;
    /// <summary>
    /// UNLOCKED: worn from the start; GET_FREE: unlocked by a click; GET_PREMIUM: needs buy all.
    /// </summary>
    public PonyItemButton.LockType lockType;
  }
}
