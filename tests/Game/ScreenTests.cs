using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Screen = Assets.Code.Screen;

namespace Tests.Game {
  public class ScreenTests : GameTest {
    readonly GameObject canvas;
    readonly ScreensBinding binding;
    readonly ScreenController sc;
    readonly Screen a, b, c;
    readonly ParentalGateScreen gate;

    public ScreenTests() {
      canvas = new GameObject("Canvas");
      binding = canvas.AddComponent<ScreensBinding>();
      binding.loading = screen<Screen>("Loading");
      binding.backButtonImage = child(canvas, "Back").AddComponent<Image>();
      sc = new ScreenController(binding);
      (a, b, c, gate) = (screen<Screen>("A"), screen<Screen>("B"), screen<Screen>("C"), screen<ParentalGateScreen>("Gate"));
    }

    T screen<T>(string name) where T : Screen {
      var g = child(canvas, name);
      g.SetActive(false);
      return g.AddComponent<T>();
    }

    void shown(Screen s) {
      Assert.Same(s, sc.active.value);
      Assert.Equal(new[] { s.name }, canvas.GetComponentsInChildren<Screen>(true).Where(x => x.gameObject.activeSelf).Select(x => x.name));
    }

    [Fact]
    public void backWalksTheHistoryOfRecordedScreens() {
      sc.changeScreen(a);
      sc.changeScreen(b);
      sc.changeScreen(gate);
      sc.changeScreen(c);
      shown(c);
      sc.back();
      shown(b);
      sc.back();
      shown(a);
      sc.back();
      shown(a);
    }

    [Fact]
    public void backToDropsTheScreensAboveIt() {
      sc.changeScreen(a);
      sc.changeScreen(b);
      sc.backTo(c);
      shown(b);
      sc.changeScreen(c);
      sc.changeScreen(gate);
      sc.backTo(a);
      shown(a);
      sc.back();
      shown(a);
    }

    [Fact]
    public void backClosesAnOpenDialogFirst() {
      Dialog.init(dialogPrefab(), canvas.transform);
      var backs = 0;
      sc.backClicked.subscribe(_ => backs++);
      sc.changeScreen(a);
      sc.changeScreen(b);
      var d = Dialog.create("Quit?");
      Host.click(binding.backButtonImage.gameObject);
      Assert.False(d.overlay.activeSelf);
      Host.runFrames(30);
      Assert.False(d.gameObject.activeSelf);
      shown(b);
      Host.keyDown(KeyCode.Escape);
      Host.frame();
      shown(a);
      Assert.Equal(2, backs);
    }

    static Dialog dialogPrefab() {
      var g = Host.prefab("Dialog");
      g.AddComponent<RectTransform>();
      var d = g.AddComponent<Dialog>();
      d.text = child(g, "Text").AddComponent<Text>();
      (d.closeButton, d.button1, d.button2, d.overlay) = (child(g, "Close"), child(g, "1"), child(g, "2"), child(g, "Overlay"));
      d.input = child(g, "Input").AddComponent<InputField>();
      return d;
    }

    [Theory]
    [InlineData(3, 2, 2, true)]
    [InlineData(3, 4, 3, false)]
    public void carSelectShowsTheFirstPage(int count, int pageSize, int shownCars, bool next) {
      var css = screen<CarSelectScreen>("Car Select");
      var grid = child(css.gameObject, "Grid");
      var button = child(grid, "Car").AddComponent<CarButton>();
      button.label = child(button.gameObject, "Name").AddComponent<Text>();
      var nextButton = child(css.gameObject, "Next").AddComponent<UIClickForwarder>();
      var prevButton = child(css.gameObject, "Prev").AddComponent<UIClickForwarder>();
      foreach (var (f, v) in new (string, object)[] { ("pageSize", pageSize), ("grid", grid), ("button", button), ("nextButton", nextButton), ("prevButton", prevButton) })
        typeof(CarSelectScreen).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(css, v);
      var w = Host.prefab("World").AddComponent<WorldBinding>();
      w.prefix = "World";
      w.cars = Enumerable.Range(1, count).Select(i => Host.prefab("Car " + i).AddComponent<CarSprites>()).ToArray();
      css.init(new RxRef<WorldModel>(new WorldModel(w)));
      CarSprites clicked = null;
      css.carClick.subscribe(car => clicked = car);

      var buttons = grid.GetComponentsInChildren<CarButton>(true).Where(x => x.gameObject.activeSelf).ToArray();
      Assert.Equal(w.cars.Take(shownCars).Select(x => x.name), buttons.Select(x => x.label.text));
      Assert.False(prevButton.gameObject.activeSelf);
      Assert.Equal(next, nextButton.gameObject.activeSelf);
      sc.changeScreen(css);
      Host.click(buttons[1].gameObject);
      Assert.Same(w.cars[1], clicked);
    }
  }
}
