/*
 * Purchase tests cover buying one world, unlocking through a rewarded ad, buy-all, pony items,
 * removing ads and the billing wrapper calls. Each purchase first goes through the parental gate
 * (passGate) and then billing. A sku fails until it is added to OpenIAB.testPaidSkus, after which
 * the same flow succeeds. The restarted Game shows whether the result was saved.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using com.beltelor.LORVARELGame;
using Example;
using OnePF;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.Jobs {
  public class PurchaseTests {
    [Fact]
    public void Job05_BuyOneWorld() {
      using var g = new Game();
      g.start().clickAll("start", "Forest", "buyPack");
      // The question is kept so the test can check that a second tap does not produce a new gate.
      var question = g.text("parentalGate/question");
      // A second tap that reaches the button in the frame it is hidden.
      g.find("buyPack").GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
      Assert.Equal(question, g.text("parentalGate/question"));
      g.passGate();
      g.until(() => g.dialog != null);
      Assert.Equal("Purchase failed\nPlease try again later.", g.dialog);
      Assert.True(g.sent("World", "Buy World failed", "Forest"));
      // Even with the double tap, only one "Buy World clicked" hit is sent.
      lock (g.hits) Assert.Single(g.hits, h => h.Contains("&ea=Buy World clicked&"));
      g.click("button1");
      // With the sku marked as paid, the same flow now succeeds and lands on Car Select. After a
      // restart Forest stays unlocked.
      OpenIAB.testPaidSkus.Add("world_forest");
      g.click("buyPack");
      g.passGate();
      g.until(() => g.screen == "Car Select");
      using var again = g.restart();
      again.start().click("start");
      Assert.False(again.shown("Forest/locked"));
    }

    [Fact]
    public void Job06_RewardedAdUnlocksWorld() {
      // A one-second unlock lets the test see it expire with short sleeps.
      using var g = new Game(edit: c => c["game"]["world-unlock-duration-seconds"] = 1);
      g.start().clickAll("start", "Forest", "watchAds");
      g.until(() => g.screen == "Car Select");
      Assert.True(g.sent("World", "Watch Ad completed", "Forest"));
      g.click("backButtonImage");
      // While unlocked by an ad, Forest shows the timed mark instead of the lock.
      Assert.True(g.shown("Forest/timed") && !g.shown("Forest/locked"));
      g.clickAll("Forest", "backButtonImage");
      // Timed unlocks run on the wall clock; the world select's tick notices the end.
      Thread.Sleep(1100);
      g.frames(75);
      Assert.True(g.shown("Forest/locked"));
      g.clickAll("Forest", "watchAds");
      g.until(() => g.screen == "Car Select");
      g.toLevel("Forest");
      // The unlock runs out during play. The win then leads to WorldUnlockScreen with a "Time
      // over" dialog.
      Thread.Sleep(1100);
      g.win();
      Assert.Equal("WorldUnlockScreen", g.screen);
      Assert.Equal("Time over", g.dialog);
    }

    [Fact]
    public void Job06_RewardedAdClosedEarlyUnlocksNothing() {
      // Only this network serves rewarded ads here, and it is set to be closed after 2 seconds,
      // which is too early. The viewed event is logged but the world stays locked.
      using var g = new Game(edit: c => c["tlpgame"]["ads"]["incentivized"]["services"]["enabled"] = JsonNode.Parse("[{\"name\": \"vungle\", \"weight\": 1}]"));
      Vungle.watchedSeconds = 2;
      g.start().clickAll("start", "Forest", "watchAds");
      g.frames(3);
      Assert.True(g.logged("[Vungle] onAdViewedEvent"));
      Assert.Equal("WorldUnlockScreen", g.screen);
    }

    [Fact]
    public void Job07_BuyAll() {
      using var g = new Game();
      g.start().clickAll("start", "worldSelect/buyAll");
      g.passGate();
      g.until(() => g.dialog != null);
      // This failure text has a period after "failed", unlike the single-world message.
      Assert.Equal("Purchase failed.\nPlease try again later.", g.dialog);
      // The failure label names the screen the purchase came from.
      Assert.True(g.sent("World", "Buy All failed WorldSelectScreen", "Desert"));
      OpenIAB.testPaidSkus.Add("all_levels");
      g.click("worldSelect/buyAll");
      g.passGate();
      g.until(() => !g.shown("worldSelect/buyAll"));
      // A successful buy-all hides its button, unlocks both worlds and shuts ads down.
      Assert.False(g.shown("Forest/locked") || g.shown("Snow/locked"));
      Assert.True(g.logged("Ads suicided"));
    }

    [Fact]
    public void Job14_PonyDressUp() {
      using var g = new Game(GameKind.pony);
      g.start().clickAll("start", "Mane", "Mane 2");
      Assert.True(g.shown("Mane 2/equippedImage") && !g.shown("Mane 2/getFreeImage") && g.shown("Mane 3/getPremiumImage"));
      g.click("Color 2");
      // After switching to Color 2, Mane 2 shows as free to take instead of equipped.
      Assert.True(g.shown("Mane 2/getFreeImage") && !g.shown("Mane 2/equippedImage"));
      g.click("Mane 3");
      Assert.True(g.sent("Button", "Click", "Locked item"));
      g.passGate();
      g.until(() => g.dialog != null);
      g.clickAll("button1", "Pony Screen(Clone)/play");
      // With the pony kind, play leads to world select and Desert goes straight to level select.
      Assert.Equal("WorldSelectScreen", g.screen);
      g.click("Desert");
      Assert.Equal("LevelSelectScreen", g.screen);
      using var again = g.restart();
      again.start().clickAll("start", "Mane");
      Assert.True(again.shown("Mane 2/equippedImage") && !again.shown("Mane 2/getFreeImage"));
      // The all_levels sku also unlocks the premium Mane 3.
      OpenIAB.testPaidSkus.Add("all_levels");
      again.click("Mane 3");
      again.passGate();
      again.until(() => !again.shown("Mane 3/getPremiumImage"));
    }

    [Fact]
    public void Job16_RemoveAds() {
      using var g = new Game();
      g.start();
      // With the default config the no-ads button is hidden on StartScreen but shown on car
      // select.
      Assert.False(g.shown("Main/noAds"));
      g.clickAll("start", "Desert", "Main/noAds");
      Assert.Equal("NoAdsScreen", g.screen);
      g.click("buyAds");
      g.passGate();
      Assert.True(g.sent("no-ads-iap", "error", "menu"));
      // A failed no-ads purchase sends an error event and returns to Car Select with the button
      // still there.
      Assert.Equal("Car Select", g.screen);
      Assert.True(g.shown("Main/noAds"));
      OpenIAB.testPaidSkus.Add("no_ads");
      g.clickAll("Main/noAds", "buyAds");
      g.passGate();
      Assert.True(g.sent("no-ads-iap", "success", "menu"));
      g.frames(2);
      // After success the button is gone two frames later.
      Assert.False(g.shown("Main/noAds"));
      Assert.True(g.logged("Ads suicided"));
    }

    [Fact]
    public void Job25_BillingWrapper() {
      using var g = new Game();
      g.start();
      // This queued error is retried: the query is still pending at 60 frames and holds sku_a by
      // 130.
      OpenIAB.testQueryErrors.Enqueue("Error refreshing inventory (response: 6:Error)");
      var retried = TLPIAB.querySKUs("sku_a");
      g.frames(60);
      Assert.True(retried.value.isEmpty);
      g.frames(70);
      Assert.Equal("sku_a", retried.value.get.rightValue.get.Single().sku.Sku);
      // This queued error is not retried, and the query fails within two frames.
      OpenIAB.testQueryErrors.Enqueue("Error refreshing inventory (response: 5:Developer Error)");
      var failed = TLPIAB.querySKUs("sku_a");
      g.frames(2);
      Assert.False(failed.value.get.isRight);
      OpenIAB.testPaidSkus.Add("sku_b");
      var first = TLPIAB.purchaseProduct("sku_a");
      var second = TLPIAB.purchaseProduct("sku_b");
      g.frames(1);
      // Two purchases started in the same frame are handled one after another: the unpaid sku_a
      // finishes with no purchase while sku_b is still pending.
      Assert.True(first.value.get.isEmpty && second.value.isEmpty);
      g.frames(1);
      Assert.Equal("sku_b", second.value.get.get.Sku);
      TLPIAB.restorePurchases();
      g.frames(2);
      // Restoring does not mark the unpaid sku_a as owned. Ownership of sku_b survives the
      // restart.
      Assert.False(TLPIAB.purchaseState("sku_a").value);
      using var again = g.restart();
      again.start();
      Assert.True(TLPIAB.purchaseState("sku_b").value);
    }
  }
}
