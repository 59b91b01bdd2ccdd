/*
 * Service tests check config-driven behaviour: when ads are enabled, banners, interstitials,
 * remote configuration values, bad config sections, the daily free world, analytics, error
 * reporting, A/B assignment and the debug console. Each test edits the served config JSON through
 * the edit callback before the game starts and reads the outcome from logs, analytics events,
 * request hits, visibility and reflection.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.ABTest;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using Assets.Code.Models;
using OnePF;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests.Jobs {
  public class ServiceTests {
    [Theory]
    [InlineData("never", false)]
    [InlineData("if-not-purchased", true)]
    [InlineData("unlicensed", true)]
    public void Job18_AdsEnabledWhen(string when, bool ads) {
      using var g = new Game(edit: c => c["tlpgame"]["ads"]["enabled-when"]["value"] = when);
      g.start().clickAll("start", "Forest");
      g.frames(2);
      // Only "never" keeps ad networks from starting and hides the watch-ads button, since nothing
      // has been bought here.
      Assert.Equal(ads, g.logged("Ad networks started"));
      Assert.Equal(ads, g.shown("watchAds"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Job18_BannerOnConfiguredScreensOnly(bool worldSelectListed) {
      using var g = new Game(edit: c => {
        if (worldSelectListed) c["game"]["show-banner-screens"] = JsonNode.Parse("[\"WorldSelectScreen\"]");
      });
      // The log is cleared before each step, so logged only sees that one screen change.
      g.start().log.Clear();
      g.click("start");
      Assert.Equal(worldSelectListed, g.logged("banner 320x50 shown for 127.0.0.1"));
      g.log.Clear();
      g.click("Desert");
      // By default the banner appears on car select rather than world select. Listing
      // WorldSelectScreen shows it there instead and hides it on the next screen.
      Assert.Equal(!worldSelectListed, g.logged("banner 320x50 shown for 127.0.0.1"));
      Assert.Equal(worldSelectListed, g.logged("banner hidden"));
    }

    [Fact]
    public void Job18_InterstitialOnLevelEnd() {
      using var g = new Game(edit: c => {
        var i = c["tlpgame"]["ads"]["interstitials"];
        // Zero delay and zero cooldown make an interstitial show right after the first win. While
        // it runs, UI input and game sound are disabled.
        i["first-interstitial-delay"] = 0;
        i["cooldown-between-interstitials"] = 0;
        i["services"]["enabled"] = JsonNode.Parse("[{\"name\": \"vungle\", \"weight\": 1}]");
      });
      g.start().toLevel();
      g.win();
      g.frames(2);
      Assert.True(g.logged("[Vungle] onAdStartedEvent"));
      Assert.True(g.logged("Disable UI Input change: disabled=Some"));
      Assert.True(g.logged("Disable Game Sound change: disabled=True"));
      OpenIAB.testPaidSkus.Add("no_ads");
      g.clickAll("Main/noAds", "buyAds");
      g.passGate();
      g.until(() => g.logged("Ads suicided"));
      g.log.Clear();
      g.toLevel();
      g.win();
      g.frames(2);
      // After no_ads has been bought, a later win shows no interstitial.
      Assert.False(g.logged("onAdStartedEvent"));
    }

    [Fact]
    public void Job19_RemoteConfiguration() {
      using var g = new Game(geocoded: false, edit: c => {
        c["tlpgame"]["ads"]["vungle"]["app-id"] = "vungle-test";
        c["game"]["show-no-ads-screens"] = JsonNode.Parse("[\"StartScreen\"]");
        c["game"]["play-button-pos-new"]["right"] = 0.2;
      });
      g.start();
      var cfg = LORVARELGame.instance.configuration.value.get;
      Assert.Equal("vungle-test", cfg.vungle.appId);
      Assert.Equal("no_ads", cfg.iapData.noAdsSku);
      Assert.True(g.sent("errors", "geocoding", "expired"));
      // Without geocoding, an expired-geocoding error is sent and the config request carries the
      // URL-encoded country "??".
      lock (g.hits) Assert.Contains(g.hits, h => h.StartsWith("/config?") && h.Contains("&country=%3F%3F&"));
      Assert.True(g.shown("Main/noAds"));
      g.toLevel();
      // The no-ads screen list now names only StartScreen, so the button shows there but not in
      // play.
      Assert.False(g.shown("Main/noAds"));
      // With the button's right offset at 0.2, it sits at x = -180 instead of the default -90.
      Assert.Equal(-180, g.find("goButtonImage").GetComponent<RectTransform>().anchoredPosition.x, 3);
    }

    [Fact]
    public void Job19_BadSection() {
      using var g = new Game(edit: c => c["tlpgame"]["ads"]["startapp"]["banner-type"] = "huge");
      g.until(() => g.logged("InitError"));
      Assert.True(g.logged("Unknown startapp banner type: huge"));
      Assert.True(g.sent("errors", "config", ""));
      // An unknown banner type fails setup with a logged error and a config error event, yet the
      // game still reaches StartScreen.
      g.until(() => g.screen == "StartScreen");
    }

    [Fact]
    public void Job20_FreeDailyWorld() {
      using var g = new Game(edit: c => c["game"]["day-unlocks"] = true);
      var worlds = g.main.gameData.worlds.ToList();
      // Worlds are added until today's day-of-year modulo the world count is non-zero, because
      // world 0 is skipped below. For example, day 42 with 3 worlds gives 0, so a fourth world is
      // added and 42 % 4 = 2 picks world 2.
      while (DateTime.Now.DayOfYear % worlds.Count == 0) {
        var w = Host.prefab("World " + worlds.Count).AddComponent<WorldBinding>();
        w.prefix = w.name;
        worlds.Add(w);
      }
      g.main.gameData.worlds = worlds.ToArray();
      g.start().click("start");
      var free = worlds[DateTime.Now.DayOfYear % worlds.Count].prefix;
      // Only the day's world shows as timed and unlocked. Every other world after the first does
      // not.
      foreach (var w in worlds.Skip(1))
        Assert.Equal(w.prefix == free, g.shown(w.prefix + "/timed") && !g.shown(w.prefix + "/locked"));
    }

    [Fact]
    public void Job23_Analytics() {
      using var g = new Game();
      g.start().toLevel();
      g.win();
      Assert.True(g.sent("Button", "Click", "Start") && g.sent("World", "Selected", "Desert") && g.sent("Car", "Selected", "Jeep"));
      Assert.True(g.sent("Level-v2", "Started", "Desert 1") && g.sent("Level-v2", "Won", "Desert 1"));
      // Every collect hit carries the same tracking id and a client id from PlayerPrefs, and the
      // restarted Game keeps that client id.
      var client = $"tid=UA-00000000-0&cid={PlayerPrefs.GetString("google-analytics-client-id")}&";
      lock (g.hits) Assert.All(g.hits.Where(h => h.StartsWith("/collect")), h => Assert.Contains(client, h));
      using var again = g.restart();
      again.start().click("start");
      Assert.True(again.sent("Button", "Click", "Start"));
      lock (again.hits) Assert.Contains(client, again.hits.Last(h => h.StartsWith("/collect")));
    }

    [Fact]
    public void Job24_ErrorReporting() {
      using (var g = new Game()) {
        g.start();
        Log.error("boom");
        // An error log produces an error report containing the message.
        Assert.True(g.logged("Sentry report for http://127.0.0.1:9/api/1/store/: {") && g.logged("\"message\":\"boom\""));
      }
      using var bare = new Game(menu: false);
      var dsn = SentryAPI.DSN.fromDSN("http://no-key-here/1");
      // A DSN without a key does not parse, so setup gets no DSN and a later error produces no
      // report.
      Assert.False(dsn.isRight);
      LORVARELGame.setup(true, -1, LORVARELSettings.configurationUrls,
        F.some(new LORVARELGame.ErrorReportingData(LORVARELSettings.appInfo, dsn.toOpt())),
        F.none<LORVARELGame.AnalyticsData>(), F.none<BatchCfg>());
      Log.error("boom");
      Assert.False(bare.logged("Sentry report"));
    }

    [Fact]
    public void Job26_ABTest() {
      using var g = new Game(edit: c => {
        // Weights 0 and 1 always pick "b". The second test uses equal weights.
        c["ab"] = JsonNode.Parse("{\"analytics-name\": \"Colors\", \"variants\": [{\"name\": \"a\", \"weight\": 0}, {\"name\": \"b\", \"weight\": 1}]}");
        c["split"] = JsonNode.Parse("{\"variants\": [{\"name\": \"a\", \"weight\": 1}, {\"name\": \"b\", \"weight\": 1}]}");
      });
      g.start();
      var cfg = LORVARELGame.instance.configuration.value.get.underlying;
      var type = typeof(LORVARELGame).Assembly.GetType("com.beltelor.LORVARELGame.Extensions.ABTestWithGA");
      // The A/B helper is reached by reflection. Its view and action calls send events labelled
      // with the test's analytics name and the variant.
      var ab = type.GetMethod("a").Invoke(null, new object[] { "ab", cfg.getSubConfig("ab") });
      Assert.Equal("b", ((ABTestVariant)type.GetField("variant").GetValue(ab)).name);
      type.GetMethod("registerView").Invoke(ab, null);
      type.GetMethod("registerAction").Invoke(ab, new object[] { "tap" });
      Assert.True(g.sent("AB Colors", "b", "AB View") && g.sent("AB Colors", "b", "tap"));
      var split = ABTest.fromConfig("split", cfg.getSubConfig("split"));
      var names = Enumerable.Range(0, 20).Select(i => split.getAssignedVariant("client " + i).name).ToList();
      Assert.Equal(new[] { "a", "b" }, names.Distinct().OrderBy(n => n));
      // Across 20 client ids both variants are assigned, and asking again gives each client the
      // same variant.
      Assert.Equal(names, Enumerable.Range(0, 20).Select(i => split.getAssignedVariant("client " + i).name));
    }

    [Fact]
    public void Job29_DebugConsole() {
      using var g = new Game();
      g.start();
      // Taps BackQuote for one frame to toggle the debug console.
      void backQuote() {
        Host.keyDown(KeyCode.BackQuote);
        g.frames(1);
        Host.keyUp(KeyCode.BackQuote);
      }
      backQuote();
      // The console lists its commands, clicking an entry runs it and logs the result, and a
      // second toggle closes it.
      Assert.Contains("LORVARELGame/Analytics ID", g.lines.Last(l => l.Contains("DConsole commands:\n")));
      g.click("LORVARELGame/App Version");
      Assert.True(g.logged("LORVARELGame/App Version: 1.0"));
      g.click("LORVARELGame/ui input=False");
      Assert.True(g.logged("Disable UI Input change: disabled=Some"));
      Assert.True(g.shown("Vungle/Show Incentivized"));
      backQuote();
      g.frames(1);
      Assert.False(g.shown("Vungle/Show Incentivized"));
    }
  }
}
