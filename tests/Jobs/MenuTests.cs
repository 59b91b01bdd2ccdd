/*
 * Menu tests cover launch timing, where the start button leads for each kind, world and car
 * selection, back handling, settings, dialogs and the rate prompt. Side effects are checked
 * through g.sent (analytics events given as category, action and label), g.logged (log lines) and
 * g.hits (request paths the game sent). g.hits is read while locking on itself.
 */
using System.Linq;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame;
using Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests.Jobs {
  public class MenuTests {
    [Fact]
    public void Job02_Launch() {
      using var g = new Game();
      g.frames(3);
      // StartScreen appears on exactly the fourth frame: it is not there after three frames and is
      // there after one more.
      Assert.NotEqual("StartScreen", g.screen);
      g.frames(1);
      Assert.Equal("StartScreen", g.screen);
      g.start();
      // The config request names the game's short name and the android platform.
      lock (g.hits) Assert.Contains(g.hits, h => h.StartsWith($"/config?game={GeneratedBuildInfo.productShortName}&platform=android&"));
      Assert.True(g.logged("Ad networks started: SupersonicVideo, Supersonic, Vungle, UnityAds, WapStart, WapStart2, SuperAwesomeVideo"));
    }

    [Theory]
    [InlineData(GameKind.plain, "WorldSelectScreen")]
    [InlineData(GameKind.one, "Car Select")]
    [InlineData(GameKind.pony, "PonyCustomizeScreen")]
    public void Job03_StartButton(GameKind kind, string next) {
      using var g = new Game(kind);
      g.start().click("start");
      Assert.Equal(next, g.screen);
      if (kind == GameKind.plain) Assert.True(g.shown("Desert") && g.shown("Forest") && g.shown("Snow"));
    }

    [Fact]
    public void Job04_PickWorld() {
      using var g = new Game();
      g.start().clickAll("start", "Desert");
      Assert.Equal("Car Select", g.screen);
      g.click("backButtonImage");
      Assert.True(g.shown("Forest/locked"));
      // Going back from car select reaches world select, where tapping the locked Forest opens the
      // unlock screen.
      g.click("Forest");
      Assert.Equal("WorldUnlockScreen", g.screen);
    }

    [Fact]
    public void Job04_LockedWorldWithNoActiveButton() {
      // With ads never enabled and billing reported as unsupported, the buy-all button is hidden.
      // Tapping a locked world then only shows the no-connection dialog on world select.
      using var g = new Game(edit: c => c["tlpgame"]["ads"]["enabled-when"]["value"] = "never");
      TLPIAB.billingSupported = com.beltelor.LORVARELLib.Concurrent.Future.successful(false);
      g.start().click("start");
      Assert.False(g.shown("worldSelect/buyAll"));
      g.click("Forest");
      Assert.Equal("WorldSelectScreen", g.screen);
      Assert.Equal("No connection to the Internet", g.dialog);
    }

    [Fact]
    public void Job08_PickCar() {
      using var g = new Game();
      g.start().clickAll("start", "Desert");
      // The first car page shows Tractor with no prev button. The next page shows Bus and Monster
      // and hides next and Jeep.
      Assert.True(g.shown("Tractor") && g.shown("nextButton") && !g.shown("prevButton") && !g.shown("Bus"));
      g.click("nextButton");
      Assert.True(g.shown("Bus") && g.shown("Monster") && !g.shown("nextButton") && g.shown("prevButton") && !g.shown("Jeep"));
      g.click("Monster");
      Assert.Equal("LevelSelectScreen", g.screen);
      Assert.True(g.sent("Car", "Selected", "Monster"));
    }

    [Fact]
    public void Job15_Back() {
      using var g = new Game();
      g.start().clickAll("start", "Forest", "buyPack");
      // The gate is passed and the purchase fails, so a dialog opens.
      g.passGate();
      g.until(() => g.dialog != null);
      // The first Escape closes the dialog and sends a Back click, but stays on WorldUnlockScreen.
      escape(g);
      Assert.Null(g.dialog);
      Assert.True(g.sent("Button", "Click", "Back"));
      Assert.Equal("WorldUnlockScreen", g.screen);
      // A second back during the dialog's slide-out goes to the screen behind.
      escape(g);
      Assert.Equal("WorldSelectScreen", g.screen);
      // The test waits for the transition to settle before pressing the on-screen back button.
      g.frames(30);
      g.click("backButtonImage");
      Assert.Equal("StartScreen", g.screen);
      // Two dialogs created one after the other are distinct objects, while Job21 shows a closed
      // dialog being reused.
      Assert.NotSame(Dialog.create("a"), Dialog.create("b"));
    }

    /// <summary>
    /// Holds Escape for one frame. The release is not followed by a frame, so it only takes effect
    /// on the caller's next frame.
    /// </summary>
    static void escape(Game g) {
      Host.keyDown(KeyCode.Escape);
      g.frames(1);
      Host.keyUp(KeyCode.Escape);
    }

    [Fact]
    public void Job17_Settings() {
      using var g = new Game(GameKind.advanced);
      g.start().click("Main/settings");
      Assert.Equal("SettingsScreen", g.screen);
      Assert.Equal("Controls: buttons", g.text("controlsLabel"));
      g.click("settings/controls");
      Assert.Equal("Controls: tilt", g.text("controlsLabel"));
      Assert.Equal("Music: on", g.text("musicLabel"));
      g.click("settings/music");
      Assert.Equal("Music: off", g.text("musicLabel"));
      // Turning music off also stops the background audio source.
      Assert.False(g.find("backgroundAudio").GetComponent<AudioSource>().isPlaying);
      g.clickAll("restorePurchases", "redeemCode");
      g.frames(5);
      Assert.True(g.logged("Batch not initialized"));
      g.click("settings/close");
      Assert.Equal("StartScreen", g.screen);
      g.click("start");
      // Restoring purchases did not unlock Forest.
      Assert.True(g.shown("Forest/locked"));
      // The music setting survives the restart.
      using var again = g.restart();
      again.start().click("Main/settings");
      Assert.Equal("Music: off", again.text("musicLabel"));
    }

    [Fact]
    public void Job21_Dialogs() {
      using var g = new Game();
      g.start();
      var d = Dialog.create("Sure?", "Yes", button2Text: "No");
      Dialog.Button? pressed = null;
      d.onButton.subscribe(b => pressed = b);
      Assert.Equal("Sure?", g.dialog);
      Assert.True(g.shown("closeButton") && g.shown("button1") && g.shown("button2"));
      Assert.Equal("No", g.text("button2/label"));
      g.click("button2");
      // Pressing button2 publishes BUTTON2 to subscribers and closes the dialog.
      Assert.Equal(Dialog.Button.BUTTON2, pressed);
      Assert.Null(g.dialog);
      g.frames(30);
      var info = Dialog.createShortInfo("Saved");
      // Once the first dialog has closed, createShortInfo hands back the same object, now with
      // only button1.
      Assert.Same(d, info);
      Assert.True(g.shown("button1") && !g.shown("closeButton") && !g.shown("button2"));
      g.click("button1");
      // The old subscriber is not called for the reused dialog, so pressed still holds BUTTON2.
      Assert.Equal(Dialog.Button.BUTTON2, pressed);
      Dialog.createShortInfo("Again");
      // Escape closes the info dialog without leaving StartScreen.
      escape(g);
      Assert.Null(g.dialog);
      Assert.Equal("StartScreen", g.screen);
    }

    [Fact]
    public void Job33_RateTheGame() {
      using var g = new Game();
      g.start().click("start/rate");
      Assert.True(g.shown("rateUs/panel"));
      g.click("rateUs/close");
      // Closing the panel leaves only the open button. Rating opens the store page and removes the
      // widget.
      Assert.True(g.shown("rateUs/open") && !g.shown("rateUs/panel"));
      g.clickAll("rateUs/open", "rateUs/rate");
      Assert.True(g.logged("OpenURL market://details?id=com.example.kidracing"));
      Assert.False(g.shown("rateUs"));
      using var again = g.restart();
      again.start().toLevel();
      again.win();
      // Once the player has rated, a later launch does not show the prompt after a win.
      Assert.False(again.shown("rateUs"));
    }
  }
}
