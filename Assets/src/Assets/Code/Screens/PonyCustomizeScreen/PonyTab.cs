using System;
using Assets.Code.Spine;
using UnityEngine;

namespace Assets.Code.Screens.PonyCustomizeScreen {
  /// <summary>
  /// One kind of item; slot is the part of the pony that wears the equipped one.
  /// </summary>
  [Serializable]
  public class PonyTab {
    public string name;
    public Sprite icon;
    public PonyItem[] items;
    public SpineAtlasRenderer slot;
  }
}
