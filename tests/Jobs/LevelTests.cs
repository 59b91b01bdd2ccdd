/*
 * Level-play tests run a Game through its frame loop. Each test builds a Game of some GameKind,
 * reaches a level through clicks or toLevel, then moves time forward with frames or until and
 * checks screen names, visibility, texts and how many times a sound was played. Host injects
 * pointer, key, collision and trigger input that the game only reacts to on a later frame, so an
 * input call is usually followed by g.frames. g.restart hands back a new Game that still sees what
 * the first one saved, and that is how persistence is checked. Tests also set process-wide state
 * directly, such as Physics2D.gravity, Time.timeScale, Settings and Monkey.seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Screens;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Tests.Jobs {
  public class LevelTests {
    [Fact]
    public void Job09_PickLevel() {
      using var g = new Game();
      g.start().clickAll("start", "Desert", "Jeep", "Level 2");
      // On a fresh save only Level 1 is open, so tapping Level 2 keeps the player on
      // LevelSelectScreen even after two more frames.
      Assert.True(g.shown("Level 2/locked"));
      g.frames(2);
      Assert.Equal("LevelSelectScreen", g.screen);
      g.toLevel();
      Assert.Equal("PlayScreen Desert 1", g.screen);
      Assert.Equal("Desert 1", SceneManager.GetActiveScene().name);
      // The car starts at height 5. The go button sits at x = -90 with the default config, and
      // Job19 expects -180 after the config moves it.
      Assert.Equal(5, g.car.transform.position.y);
      Assert.Equal(-90, g.find("goButtonImage").GetComponent<RectTransform>().anchoredPosition.x, 3);
    }

    [Fact]
    public void Job09_AdvancedLevelInfo() {
      using var g = new Game(GameKind.advanced);
      g.start().clickAll("start", "Desert", "Jeep", "Level 1");
      Assert.Equal("AdvancedLevelInfoScreen", g.screen);
      // In advanced mode the info screen shows exactly one of the two controls buttons, and a
      // click swaps which one is visible.
      Assert.True(g.shown("controlsButtons") && !g.shown("controlsTilt"));
      g.click("controlsButtons");
      Assert.True(g.shown("controlsTilt") && !g.shown("controlsButtons"));
      g.click("playButton");
      // The play screen only appears some frames after the click, so until polls for it instead of
      // asserting at once.
      g.until(() => g.screen == "PlayScreen Desert 1");
    }

    [Fact]
    public void Job10_Drive() {
      using var g = new Game();
      g.start().toLevel();
      Host.pointerDown(g.find("rightButton"));
      g.frames(10);
      // Holding the right button for 10 frames must push the engine sound pitch above 0.8.
      Assert.True(g.find("carDriveAudio").GetComponent<AudioSource>().pitch > 0.8f);
      // Coin 2 is touched twice but the coin sound count stays at 2, so each coin counts once. The
      // Star touch adds no coin sound.
      foreach (var c in new[] { "Coin 1", "Coin 2", "Coin 2", "Star" }) g.touch(c);
      Assert.Equal(2, g.played("coin"));
      g.collide("Ground", 9);
      g.frames(2);
      Assert.True(g.played("hit") > 0 && g.played("rolling") > 0);
      Assert.True(g.find("camera").transform.position.x > 0.5f);
      g.touch("Finish");
      // Touching Finish alone does not end the level within 25 frames, so the result panel is
      // reached through g.win.
      g.frames(25);
      Assert.Equal("PlayScreen Desert 1", g.screen);
      g.win();
      Assert.Equal("Level complete", g.text("levelFinished/result"));
      Assert.Equal("2", g.text("levelFinished/coins"));
      // The panel shows the two coins and one star that were collected above.
      Assert.Equal("*", g.text("levelFinished/stars"));
    }

    [Fact]
    public void Job11_LevelResult() {
      using var g = new Game();
      g.start().toLevel();
      g.touch("Star");
      g.win();
      g.click("restart");
      g.until(() => g.screen == "PlayScreen Desert 1");
      // Each pass wins a level and presses next. For level 3 it waits for "PlayScreen Desert 4".
      // After level 12, next goes back to LevelSelectScreen, so the wait is skipped there.
      for (var level = 1; level <= 12; level++) {
        g.win();
        g.click("next");
        if (level < 12) g.until(() => g.screen == "PlayScreen Desert " + (level + 1));
      }
      Assert.Equal("LevelSelectScreen", g.screen);
      // The new Game sees the saved progress: the star from the first run on Level 1, and Level 12
      // unlocked.
      using var again = g.restart();
      again.start().clickAll("start", "Desert", "Jeep");
      Assert.Equal("*", again.text("Level 1/stars"));
      Assert.False(again.shown("Level 12/locked"));
      again.toLevel();
      // Left idle for 200 frames, the level fails, and the result panel offers no next button.
      again.frames(200);
      Assert.Equal("Level failed", again.text("levelFinished/result"));
      Assert.False(again.shown("levelFinished/next"));
    }

    [Fact]
    public void Job12_AdvancedCar() {
      using var g = new Game(GameKind.advanced);
      g.start().toLevel();
      // With gravity off the car keeps the set speed. Spinning at 720 for 45 frames counts as a
      // back flip, and no crash has happened yet, so perfectRun is still shown.
      Physics2D.gravity = Vector2.zero;
      g.car.body.velocity = new Vector2(4, 0);
      g.frames(20);
      g.car.body.angularVelocity = 720;
      g.frames(45);
      Assert.True(g.shown("backFlipText") && g.shown("perfectRun"));
      Assert.Contains("Air time", g.text("Advanced UI(Clone)/text"));
      g.car.body.angularVelocity = 0;
      g.car.body.rotation = 0;
      // Only the left wheel touches the ground, reported once per frame for 110 frames, which must
      // be enough to count as a wheelie.
      for (var i = 0; i < 110; i++) {
        Host.collide(g.car.leftWheel.gameObject, g.find("Ground"), Vector2.zero, true);
        g.frames(1);
      }
      Assert.True(g.shown("wheelieText"));
      g.win();
      // The summary line starts with the flip counts and ends with the perfect-run mark.
      Assert.StartsWith("Backflips 1 | Frontflips 0", g.text("levelFinished/advanced"));
      Assert.EndsWith("| Perfect run", g.text("levelFinished/advanced"));
    }

    [Fact]
    public void Job12_ReversesWithTheHighSpeedCutOff() {
      using var g = new Game(GameKind.advanced);
      g.start().toLevel();
      // Reflection turns on the private high-speed cut-off. The test then checks that the down
      // arrow still drives every hinge motor at a negative speed.
      typeof(AdvancedCar).GetField("disableMotorOnHighSpeed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g.car, true);
      Host.keyDown(KeyCode.DownArrow);
      g.frames(3);
      Assert.All(g.car.GetComponentsInChildren<HingeJoint2D>(), j => Assert.True(j.useMotor && j.motor.motorSpeed < 0));
    }

    [Fact]
    public void Job13_Boat() {
      using var g = new Game(GameKind.advanced);
      var worlds = g.main.gameData.worlds;
      // World 0 borrows world 1's custom car with advanced mode off, so Desert 1 is played with
      // that vehicle in the basic mode.
      worlds[0].customCar = worlds[1].customCar;
      worlds[0].advancedMode = false;
      g.start().toLevel();
      Physics2D.gravity = Vector2.zero;
      var wake = g.find("motorParticles").GetComponent<ParticleSystem>();
      Host.pointerDown(g.find("rightButton"));
      g.frames(3);
      var pushed = g.car.body.velocity.x;
      Assert.False(wake.enableEmission);
      Host.triggerEnter(g.find("motorTrigger"), g.find("Water"));
      g.frames(3);
      // The wake only emits after motorTrigger enters Water, and the speed gained in the water
      // must exceed the speed gained on land. For example, if pushed is 1, the velocity must end
      // above 2.
      Assert.True(wake.enableEmission && g.car.body.velocity.x - pushed > pushed);
      Host.pointerUp(g.find("rightButton"));
      g.car.body.velocity = Vector2.zero;
      g.car.body.angularVelocity = 0;
      // Upside down at 180 with no motion, the boat stays there for 200 frames and then rights
      // itself to 0 within 130 more. The % 360 ignores whole extra turns.
      g.car.body.rotation = 180;
      g.frames(200);
      Assert.Equal(180, g.car.body.rotation % 360, 0);
      g.frames(130);
      Assert.Equal(0, g.car.body.rotation % 360, 0);
    }

    [Fact]
    public void Job22_Sounds() {
      using var g = new Game();
      // Giving the first drive sound a preloop named "revving" makes it play before "rolling", as
      // checked below.
      g.main.gameData.worlds[0].driveSoundData[0].sound.optionalPreloop = new AudioClip { name = "revving", length = 1 };
      g.start().toLevel();
      for (var i = 0; i < 3; i++) g.collide("Ground", 9);
      // The hit count adds up over the test: 4 after this burst, 6 after the later weaker hit, and
      // still 6 once sounds are switched off.
      Assert.Equal(4, g.played("hit"));
      g.frames(15);
      g.collide("Ground", 4);
      Assert.Equal(6, g.played("hit"));
      Assert.Equal(0.5f, Object.FindObjectsOfType<AudioSource>().Last(a => a.clip?.name == "hit").volume);
      for (var i = 0; i < 5; i++) {
        Host.collide(g.car.leftWheel.gameObject, g.find("Ground"), Vector2.zero, true);
        g.frames(1);
      }
      Assert.Equal(new[] { "revving", "rolling" }, Host.played.Select(c => c.name).Where(n => n == "revving" || n == "rolling").Take(2));
      var rolling = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip?.name == "rolling");
      // The rolling source has a partial volume, strictly between 0.01 and 0.99.
      Assert.InRange(rolling.volume, 0.01f, 0.99f);
      Settings.soundsEnabled.value = false;
      g.frames(15);
      g.collide("Ground", 9);
      Assert.Equal(6, g.played("hit"));
    }

    [Fact]
    public void Job27_LevelTestMode() {
      using var g = new Game(GameKind.test);
      // Test mode skips the menus and opens a "Testing" play screen with the Jeep. Both restart
      // and next reload the Desert 1 scene.
      g.until(() => g.screen == "PlayScreen Testing");
      Assert.StartsWith("Jeep", g.car.carSprites.name);
      foreach (var button in new[] { "restart", "next" }) {
        g.win();
        g.click(button);
        g.until(() => g.screen == "PlayScreen Testing");
        Assert.Equal("Desert 1", SceneManager.GetActiveScene().name);
      }
    }

    [Fact]
    public void Job28_DebugKeys() {
      using var g = new Game();
      g.start().toLevel();
      press(g, KeyCode.A);
      g.frames(5);
      Assert.True(g.find("carDriveAudio").GetComponent<AudioSource>().pitch > 0.8f);
      // Holding S sets timeScale to 5, or to 10 with LeftShift held, and releasing S puts it back
      // to 1. LeftShift is never released, so it stays down for the second pass.
      foreach (var (shift, scale) in new[] { (false, 5), (true, 10) }) {
        if (shift) Host.keyDown(KeyCode.LeftShift);
        Host.keyDown(KeyCode.S);
        g.frames(1);
        Assert.Equal(scale, Time.timeScale);
        Host.keyUp(KeyCode.S);
        g.frames(1);
        Assert.Equal(1, Time.timeScale);
      }
      // Once the build is not a debug build, S leaves the time scale alone.
      Debug.isDebugBuild = false;
      press(g, KeyCode.S);
      Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// Holds the key for one frame, checks that the time scale did not change, then releases it for
    /// another frame.
    /// </summary>
    static void press(Game g, KeyCode key) {
      Host.keyDown(key);
      g.frames(1);
      Assert.Equal(1, Time.timeScale);
      Host.keyUp(key);
      g.frames(1);
    }

    [Fact]
    public void Job30_ParentalGateDuringPlay() {
      using var g = new Game(GameKind.one);
      g.start().toLevel();
      g.click("Main/noAds");
      Assert.Equal("ParentalGateScreen", g.screen);
      // While the parental gate is open, time is stopped: timeScale is 0 and the car stays in
      // place for 10 frames. Clicking "answer 0" returns to play at normal speed.
      Assert.Equal(0, Time.timeScale);
      var at = g.car.body.transform.position;
      g.frames(10);
      Assert.Equal(at, g.car.body.transform.position);
      g.click("answer 0");
      Assert.Equal("PlayScreen Desert 1", g.screen);
      Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job31_WorldSpecificUI() {
      using var g = new Game();
      // A world-specific UI prefab with both events is set as the car's custom UI, and the Monkey
      // plugin is attached to world 0.
      var ui = Host.prefab("Firefighter").AddComponent<FirefighterUIBinding>();
      ui.monkeyOn = new UnityEvent();
      ui.monkeyOff = new UnityEvent();
      g.main.car.customGameUIPrefab = ui;
      g.main.gameData.worlds[0].gameObject.AddComponent<Monkey>();
      g.start().click("start");
      Assert.Equal("0", g.text("Desert/totalStars"));
      g.toLevel();
      // Of the four calls true, false, false, true, only the changes fire: the first true and the
      // repeated false add nothing.
      Assert.Equal(new[] { "off", "on" }, Monkey.seen);
      Assert.True(g.shown("rightButton"));
      g.touch("Star");
      g.win();
      // Three back presses go from the result panel to world select, where Desert's total now
      // counts the star.
      g.click("backButtonImage");
      g.click("backButtonImage");
      g.click("backButtonImage");
      Assert.Equal("WorldSelectScreen", g.screen);
      Assert.Equal("1", g.text("Desert/totalStars"));
    }

    /// <summary>
    /// Hooks the custom UI's events when the play screen starts and records the order they fire in
    /// the static seen list.
    /// </summary>
    class Monkey : BaseGamePlugin {
      public static readonly List<string> seen = new List<string>();

      public override void init(WorldBinding world, PlayScreen play) {
        var ui = play.GetComponentInChildren<FirefighterUIBinding>();
        ui.monkeyOn.AddListener(() => seen.Add("on"));
        ui.monkeyOff.AddListener(() => seen.Add("off"));
        foreach (var on in new[] { true, false, false, true }) ui.setMonkeyActive(on);
      }
    }
  }
}
