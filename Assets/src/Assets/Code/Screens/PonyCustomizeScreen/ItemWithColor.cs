/*
 * Immutable pairing of a pony item with the colour it is shown or worn in.
 */
namespace Assets.Code.Screens.PonyCustomizeScreen {
  public class ItemWithColor {
    public readonly PonyItem item;
    public readonly PonyColor colorData;

    public ItemWithColor(PonyItem item, PonyColor colorData) {
      this.item = item;
      this.colorData = colorData;
    }
  }
}
