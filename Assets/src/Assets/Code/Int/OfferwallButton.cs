using com.beltelor;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Int {
  /// <summary>
  /// The game's own offerwall button, for networks that leave drawing it to the game.
  /// </summary>
  public class OfferwallButton : MonoBehaviour {
    public void init(Act showOfferwall) {
      gameObject.uiClick().subscribe(_ => showOfferwall());
    }
  }
}
