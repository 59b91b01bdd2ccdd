/*
 * Builds a canvas of inactive screens with a loading screen and a back button image, drives a
 * ScreenController over it, and checks the history that back and backTo walk, in which the
 * parental gate is passed through but not recorded.
 */
using System.Linq;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Screen = Assets.Code.Screen;

namespace Tests.Game {
  public class ScreenTests : GameTest {
    readonly GameObject canvas;
    readonly ScreenController sc;
    readonly Screen a, b, c;
    readonly ParentalGateScreen gate;

    public ScreenTests() {
      canvas = new GameObject("Canvas");
      var binding = canvas.AddComponent<ScreensBinding>();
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
      // Inactive children count too, so the given screen must be the only one whose object is on.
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
      // Back at the bottom of the history keeps a.
      shown(a);
    }

    [Fact]
    public void backToDropsTheScreensAboveIt() {
      sc.changeScreen(a);
      sc.changeScreen(b);
      sc.backTo(c);
      // backTo a screen that is not in the history leaves b shown.
      shown(b);
      sc.changeScreen(c);
      sc.changeScreen(gate);
      sc.backTo(a);
      shown(a);
      sc.back();
      // backTo(a) dropped b, c and the gate, so nothing is left below a.
      shown(a);
    }
  }
}
