/*
 * Purchase screen that holds two price labels, an unlock-all text and two buy buttons; other code
 * fills and wires them.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class NoAdsScreen : Screen {
    public Text unlockAllText;
    public Text allPrice;
    public Text adsPrice;
    public UIClickForwarder buyAll;
    public UIClickForwarder buyAds;
  }
}
