/*
 * Checks how TLPIAB settles purchases and SKU queries. The OpenIAB test queues inject errors, and
 * a recording Events client captures reported failures. The constructor prepares static state in a
 * fixed order and Dispose restores it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Concurrent;
using OnePF;
using UnityEngine;
using UnityStandIn;
using Xunit;
using LGame = com.beltelor.LORVARELGame.LORVARELGame;

namespace Tests.Lib {
  /// <summary>
  /// TLPIAB reports failures through LORVARELGame.instance.analytics: each test puts a game holding only a
  /// recording analytics client in its place, says billing is supported (also to
  /// queries left waiting by earlier tests), and gives both back after.
  /// </summary>
  public class TLPIABTests : IDisposable {
    /// <summary>
    /// Static field read and written with null as the target.
    /// </summary>
    static readonly FieldInfo instance = typeof(LGame).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
    readonly object savedGame = instance.GetValue(null);
    readonly Future<bool> savedBilling = TLPIAB.billingSupported;
    readonly Events events = new Events();
    readonly string sku = "sku-" + Guid.NewGuid().ToString("N");

    public TLPIABTests() {
      Lib.reset();
      // Creates the game without running its constructor, so only the analytics field is set.
      var game = RuntimeHelpers.GetUninitializedObject(typeof(LGame));
      typeof(LGame).GetField("analytics").SetValue(game, events);
      instance.SetValue(null, game);
      OpenIABEventManager.billingSupportedEvent?.Invoke();
      TLPIAB.billingSupported = Future.successful(true);
      new GameObject("billing").AddComponent<OpenIABEventManager>();
      // Runs a settling query and three frames, then clears events, so only what this test
      // triggers is counted.
      Lib.await(TLPIAB.querySKUs("settle"));
      Host.runFrames(3);
      events.sent.Clear();
    }

    public void Dispose() {
      instance.SetValue(null, savedGame);
      TLPIAB.billingSupported = savedBilling;
      OpenIAB.testQueryErrors.Clear();
      OpenIAB.testPaidSkus.Clear();
    }

    [Fact]
    public void ownedItemCountsAsBought() {
      var owned = TLPIAB.purchaseProduct(sku);
      // The already-owned response counts as a successful purchase of the requested SKU.
      OpenIABEventManager.purchaseFailedEvent(OnePF_OpenIAB_Consts.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "owned");
      Assert.Equal(sku, owned.value.get.get.Sku);
      Host.runFrames(2);
    }

    [Fact]
    public void skuQueryGivesUpAfterFiveRetries() {
      // Six queued errors cover the first try plus five retries; all six are consumed, and the
      // reported message names the last one, "try 5".
      for (var i = 0; i < 6; i++) OpenIAB.testQueryErrors.Enqueue($"try {i} (response: 6:Error)");
      Assert.Empty(Lib.await(TLPIAB.querySKUs(sku)).rightValue.get);
      Assert.Empty(OpenIAB.testQueryErrors);
      Assert.StartsWith("TLPIAB|querySKUs error|Querying for skus", Assert.Single(events.sent));
      Assert.Contains("failed with try 5", events.sent[0]);
      // After the failed query, the SKU is reported as not purchased.
      Assert.False(Lib.await(TLPIAB.querySKUpurchased(sku)));
    }
  }
}
