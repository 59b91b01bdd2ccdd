/*
 * Identifies one item by name plus colour index. Its "name:colorId" text form is what gets stored
 * and parsed back, and equality and hashing use both fields.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Screens.PonyCustomizeScreen;

namespace Assets.Code.Pony {
  public struct PonyItemData {
    public string name;
    public int colorId;

    public PonyItemData(string name, int colorId) {
      this.name = name;
      this.colorId = colorId;
    }

    /// <summary>
    /// Splits on every ':' and reads only the first two parts. Input with no ':' throws on the
    /// index, and a non-numeric colour throws from int.Parse.
    /// </summary>
    public PonyItemData(string serialized) {
      var parts = serialized.Split(':');

      name = parts[0];
      colorId = int.Parse(parts[1]);
    }

    public PonyItemData(ItemWithColor item) {
      name = item.item.name;
      colorId = item.colorData.index;
    }

    public string serialize() {
      return name + ":" + colorId;
    }

    public bool Equals(PonyItemData other) {
      return string.Equals(name, other.name) && colorId == other.colorId;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is PonyItemData && Equals((PonyItemData) obj);
    }

    public override int GetHashCode() {
      // Mixes both fields so equal values hash equally; a null name contributes 0.
      return ((name != null ? name.GetHashCode() : 0) * 397) ^ colorId;
    }
  }
}
