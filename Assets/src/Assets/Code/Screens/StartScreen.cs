/*
 * Start screen; init makes the rate button open the rate-us prompt with startClosed set to false.
 */
using Assets.Code.Int;
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class StartScreen : Screen {
    public Image startImage;
    public UIClickForwarder start;
    public UIClickForwarder rate;

    public void init(RateUs rateUs) {
      rate.onClick.subscribe(_ => rateUs.show(startClosed: false));
    }
  }
}
