using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  public class ScreenController {
    private readonly ScreensBinding screens;
    private readonly RxRef<Screen> _active;
    private readonly Stack<Screen> history = new Stack<Screen>();
    private readonly Subject<Unit> _backClicked = new Subject<Unit>();

    public IRxVal<Screen> active { get { return _active; } }
    public IObservable<Unit> backClicked { get { return _backClicked; } }

    /// <summary>
    /// The loading screen is shown until the first changeScreen and is never kept in history.
    /// </summary>
    public ScreenController(ScreensBinding screens) {
      this.screens = screens;
      screens.loading.gameObject.SetActive(true);
      _active = new RxRef<Screen>(screens.loading);

      System.Action<Unit> onBack = u => {
        _backClicked.push(u);
        // An open dialog takes the back press before the screens do.
        if (!Dialog.handleBack()) back();
      };
      screens.backButtonImage.gameObject.uiClick().subscribe(onBack);
      screens.backKey.subscribe(onBack);
    }

    public void changeScreen(Screen screen) {
      var old = _active.value;
      if (old.disable(screen) && old != screens.loading) history.Push(old);
      show(screen);
    }

    public void back() {
      if (history.Count == 0) return;
      var screen = history.Pop();
      _active.value.disable(screen);
      show(screen);
    }

    /// <summary>
    /// Goes back to screen, dropping the screens above it. Does nothing when it is not in history.
    /// </summary>
    public void backTo(Screen screen) {
      if (!history.Contains(screen)) return;
      while (history.Peek() != screen) history.Pop();
      back();
    }

    private void show(Screen screen) {
      _active.value.gameObject.SetActive(false);
      screen.gameObject.SetActive(true);
      _active.value = screen;
    }
  }
}
