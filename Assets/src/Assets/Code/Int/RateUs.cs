/*
 * Wires the open, close and rate buttons once in init and leaves the object hidden; show later
 * makes it visible only while no rating is stored, with the panel open or closed as asked.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Int {
  /// <summary>
  /// A rate-us panel; closed, only its open button shows. Once the player rated, it stays hidden.
  /// </summary>
  public class RateUs : MonoBehaviour {
    public GameObject panel;
    public UIClickForwarder open;
    public UIClickForwarder rate;
    public UIClickForwarder close;
    public string url;

    private const string ratedKey = "rate-us-rated";

    public void init() {
      open.onClick.subscribe(_ => panel.SetActive(true));
      close.onClick.subscribe(_ => panel.SetActive(false));
      rate.onClick.subscribe(_ => {
        // Saved before the url opens, so every later show finds the flag and keeps the object
        // inactive.
        PlayerPrefs.SetInt(ratedKey, 1);
        PlayerPrefs.Save();
        Application.OpenURL(url);
        hide();
      });
      hide();
    }

    public void show(bool startClosed) {
      gameObject.SetActive(PlayerPrefs.GetInt(ratedKey, 0) == 0);
      panel.SetActive(!startClosed);
    }

    public void hide() {
      gameObject.SetActive(false);
    }
  }
}
