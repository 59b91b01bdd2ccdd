/*
 * End-of-level screen filled by refresh from a LevelCompletedData and an optional advanced result;
 * its restart and next buttons are exposed as click streams for the caller to act on.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class LevelFinishedScreenForwardwer : Screen {
    public Text result;
    public Text coins;
    public Text stars;
    public Text advanced;
    public UIClickForwarder restart;
    public UIClickForwarder next;

    public IObservable<Unit> restartClick { get { return restart.onClick; } }
    public IObservable<Unit> nextClick { get { return next.onClick; } }

    // Restart and next replace this screen; back goes to the screen before the level.
    public override bool recordInHistory { get { return false; } }

    public void refresh(LevelCompletedData data, Option<AdvancedLevelResult> advancedResult) {
      result.text = data.won ? "Level complete" : "Level failed";
      coins.text = data.coins.ToString();
      // One asterisk per achievement, so 3 achievements show "***".
      stars.text = new string('*', data.achievements);
      // Next is offered only after a win, so after a failed level the player can only restart or
      // leave.
      next.gameObject.SetActive(data.won);
      // With no advanced result the line is blank; otherwise the time is shown to one decimal, so
      // 12.34 becomes "12.3", and " | Perfect run" is added for perfect runs.
      advanced.text = advancedResult.fold("", r =>
        $"Backflips {r.backflips} | Frontflips {r.frontflips} | Time {r.timeSec:0.0} s | Stars {r.bestStars}/{r.maxStars}" +
        (r.perfect ? " | Perfect run" : "")
      );
    }
  }
}
