/*
 * Shows a car's name on a button label and uses nothing else from the car.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class CarButton : MonoBehaviour {
    public Text label;

    public void setCar(CarSprites car) {
      label.text = car.name;
    }
  }
}
