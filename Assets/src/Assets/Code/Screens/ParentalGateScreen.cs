using System;
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// Asks a sum; answers[n] is the button for the answer n.
  /// </summary>
  public class ParentalGateScreen : Screen {
    public Text question;
    public UIClickForwarder[] answers;

    private static readonly Random random = new Random();
    private ScreenController sc;
    private Action onPassed;
    private int answer;

    public override bool recordInHistory { get { return false; } }

    public void firstInit(ScreenController sc) {
      this.sc = sc;
      for (var i = 0; i < answers.Length; i++) {
        var n = i;
        answers[i].onClick.subscribe(_ => answered(n));
      }
    }

    public ParentalGateScreen init(Action onPassed) {
      this.onPassed = onPassed;
      var a = random.Next(1, answers.Length / 2);
      var b = random.Next(1, answers.Length - a);
      answer = a + b;
      question.text = a + " + " + b + " = ?";
      return this;
    }

    /// <summary>
    /// Any answer leaves the gate; only the right one runs onPassed, after leaving.
    /// </summary>
    private void answered(int n) {
      sc.back();
      if (n == answer) onPassed();
    }
  }
}
