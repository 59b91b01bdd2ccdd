using System;
using UnityEngine;

namespace Assets.Code.Screens.PonyCustomizeScreen {
  [Serializable]
  public class PonyColor {
    public Color colorDark;
    public Color colorLight;
    public Material material;
    /// <summary>
    /// The position in PonyCustomizeScreen.colors, saved as PonyItemData.colorId.
    /// </summary>
    [NonSerialized] public int index;
  }
}
