/*
 * Wraps OpenIAB in-app billing behind futures and keeps a cached, reactive purchase state for each
 * SKU. The static constructor creates the billingSupported future, a queue for SKU queries and a
 * queue for purchases, global listeners that feed every purchase, inventory and restore into the
 * SimplePurchase cache, and an OpenIABEventManager GameObject. init or initIOS must then run once
 * to start OpenIAB. Both queues wait for billingSupported before they contact the store. Each
 * queued request subscribes its own success and failure handlers and removes them when either
 * handler fires. getPurchase is the only way into the cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data.PrefValue;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Retry;
using com.beltelor.LORVARELLib.Utilities;
using OnePF;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  public static class TLPIAB {
    /** Whether billing is supported. */
    public static Future<bool> billingSupported;
    /// <summary>
    /// Captured in the static constructor and completed by whichever billing event initListeners
    /// receives first.
    /// </summary>
    static Promise<bool> billingSupportedPromise;

    /// <summary>
    /// Set by init, and a second call to init throws IllegalStateException.
    /// </summary>
    public static bool initialized { get; private set; }

    public struct SKUWithPurchase {
      public readonly SkuDetails sku;
      public readonly Option<Purchase> purchase;

      public SKUWithPurchase(SkuDetails sku, Option<Purchase> purchase) {
        this.sku = sku;
        this.purchase = purchase;
      }

      /// <summary>
      /// Only PurchaseState 0 counts as purchased. A missing purchase gives false.
      /// </summary>
      public bool isPurchased => purchase.map(p => p.PurchaseState == 0).getOrElse(false);
    }

    /// <summary>
    /// The Left branch carries an error message and the Right branch carries the found SKUs.
    /// Unsupported billing and exhausted retries both yield an empty Right, not a Left.
    /// </summary>
    static readonly ASyncOneAtATimeQueue<string[], Either<string, ReadOnlyCollection<SKUWithPurchase>>> 
      querySKUsQueue;
    static readonly ASyncOneAtATimeQueue<string, Option<Purchase>> purchaseProductQueue;

    public class SimplePurchase {
      public readonly string sku;
      public IRxVal<bool> purchadedVal => purchasedRef;
      public IRxRef<Option<SkuDetails>> details 
      = RxRef.a(F.none<SkuDetails>()); 

      readonly Val<bool> perfVal;
      readonly RxRef<bool> purchasedRef;

      public SimplePurchase(string sku) {
        this.sku = sku;
        // The pref key is "purchase|" followed by the SKU, so sku coins100 is stored under
        // purchase|coins100. The stored flag seeds purchasedRef, so the last known state is
        // available before any query returns.
        perfVal = PrefValue.boolean($"purchase|{sku}", false);
        purchasedRef = new RxRef<bool>(perfVal.read);
      }

      public void applyPurchased(bool purchased) {
        // Updates both the stored flag and the reactive value so that they stay equal.
        perfVal.write(purchased);
        purchasedRef.value = purchased;
      }
    }

    /// <summary>
    /// Maps each SKU to its SimplePurchase. Only getPurchase adds entries, and nothing removes
    /// them.
    /// </summary>
    static readonly Dictionary<string, SimplePurchase> purchases 
      = new Dictionary<string, SimplePurchase>();

    /** Perform any initialization of settings here. */
    public static void init(string publicKey, Action<Options> modifyOptions = null) {
      if (initialized) throw new IllegalStateException($"[TLPIAB] already inited");
      initialized = true;
      OpenIAB.enableDebugLogging(Log.isDebug, "[TLPIAB]");
      // Google Play is the only preferred and available store, with full verification, and the
      // installer is searched first.
      Options options = new Options {
        prefferedStoreNames = new[]{OpenIAB_Android.STORE_GOOGLE},
        availableStoreNames = new[]{OpenIAB_Android.STORE_GOOGLE},
        verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
        storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
      };
      options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, publicKey);
      // The callback runs after the defaults are set, so it can override any of them, as initIOS
      // does.
      if (modifyOptions != null) {
        modifyOptions(options);
      }
      OpenIAB.init(options);
    }

    public static void initIOS() {
      // Replaces both Google store lists with the iOS store. The Google entry stays in storeKeys.
      init("", o => {
        o.prefferedStoreNames = new[] { OpenIAB_iOS.STORE };
        o.availableStoreNames = new[] { OpenIAB_iOS.STORE };
      });
    }

    static TLPIAB() {
      // The promise is stored so that initListeners can complete it when billing support is
      // reported.
      billingSupported = Future.a<bool>(promise => billingSupportedPromise = promise);
      querySKUsQueue = new ASyncOneAtATimeQueue<string[], Either<string, ReadOnlyCollection<SKUWithPurchase>>>(
        "[TLPIAB] querySKUs", (skus, promise) => {
        // If billing is unsupported, the query succeeds with an empty list instead of failing.
        billingSupported.onComplete(supported => {
          if (!supported) {
            promise.completeSuccess(new ReadOnlyCollection<SKUWithPurchase>(new List<SKUWithPurchase>()));
          }
          else {
            Action unsubscribe = null;
            Act onInventory = () => OpenIAB.queryInventory(skus);

            // Declared before onFailure because that closure calls retry.failure. It is assigned
            // before any handler is subscribed.
            Retry<string> retry = null;
            Action<Inventory> onSuccess = inventory => {
              // Removing this request's handlers first keeps later inventory events away from an
              // already completed promise.
              unsubscribe();

              if (Log.isDebug) {
                Log.rdebug("[TLPIAB] querySKUs: " + skus.asString(convertToJSON: false));
                Log.rdebug("[TLPIAB] inventory: " + inventory);
              }

              // Updates the SimplePurchase cache before the filtering below.
              registerInventory(inventory);
              // Keeps the requested order and drops SKUs without store details. For example,
              // asking for a, b and c when only a and c have details yields a then c. F.opt wraps
              // the purchase, which may be missing.
              var skusList =
                skus.Where(inventory.HasDetails)
                    .Select(sku => new SKUWithPurchase(
                      sku: inventory.GetSkuDetails(sku),
                      purchase: F.opt(inventory.GetPurchase(sku))
                    ))
                    .ToList();

              promise.completeSuccess(new ReadOnlyCollection<SKUWithPurchase>(skusList));
            };

            // Allows up to 5 retries, 2 seconds apart, and each one reruns queryInventory. After
            // giving up, the request still completes successfully, with an empty list.
            retry = new Retry<string>(
              maxRetries: 5, delayInSecs: 2, run: onInventory,
              onGaveUp: msg => {
                unsubscribe();
                // The analytics message is cut to 500 characters.
                LORVARELGame.instance.analytics.Event("TLPIAB", "querySKUs error", msg.trimTo(500));
                Log.info(msg);
                promise.completeSuccess(F.emptyList<SKUWithPurchase>().AsReadOnly());
              }
            );

            // This happens rarely at boot (once or so a week) and is
            // out of our control. Stop with sentry exceptions and just
            // retry silently.
            Action<string> onFailure = error => {
              Fn<string> formatError = 
                () => $"Querying for skus {skus.asString(false)} failed with {error}";
              // Only this response text goes to retry, with the message built lazily. Any other
              // failure completes the Left branch at once.
              if (error.Contains("(response: 6:Error)")) {
                retry.failure(formatError);
              } else {
                promise.completeError(formatError());
                unsubscribe();
              }
            };

            // Assigned before subscribing so that both handlers can always call it.
            unsubscribe = () => {
              OpenIABEventManager.queryInventorySucceededEvent -= onSuccess;
              OpenIABEventManager.queryInventoryFailedEvent -= onFailure;
            };

            // Handlers are subscribed before retry.start, so the first inventory answer cannot be
            // missed.
            OpenIABEventManager.queryInventorySucceededEvent += onSuccess;
            OpenIABEventManager.queryInventoryFailedEvent += onFailure;
            retry.start();
          }
        });
      });
      purchaseProductQueue = new ASyncOneAtATimeQueue<string, Option<Purchase>>(
        "[TLPIAB] purchaseProduct", (sku, promise) => {
          billingSupported.onComplete(supported => {
            // Without billing support, a purchase completes with none instead of failing.
            if (!supported) {
              if (Log.isInfo) Log.info($"Can't purchase '{sku}': billing not supported");
              promise.complete(F.none<Purchase>());
            }
            else {
              Action unsubscribe = null;

              Action<Purchase> onSuccess = purchase => {
                unsubscribe();
                LORVARELGame.instance.analytics.Event(
                  "TLPIAB", "purchaseProductQueue success", sku.trimTo(500)
                );
                promise.complete(F.some(purchase));
              };
              Action<int, string> onFailure = (errorNo, error) => {
                unsubscribe();
                Exception ex = new Exception($"Purchasing {sku} failed with {error} ({errorNo})");
                LORVARELGame.instance.analytics.Event(
                  "TLPIAB", "purchaseProductQueue error", ex.Message.trimTo(500)
                );
                // Cancellation, a bad response and a result error are treated as plain failures
                // and recorded only in analytics.
                if (errorNo == OnePF_OpenIAB_Consts.IABHELPER_USER_CANCELLED || 
                    errorNo == OnePF_OpenIAB_Consts.IABHELPER_BAD_RESPONSE ||
                    errorNo == OnePF_OpenIAB_Consts.BILLING_RESPONSE_RESULT_ERROR
                ) {
                  // Present to the user as a failure
                  promise.complete(F.none<Purchase>());
                }
                else if (errorNo == OnePF_OpenIAB_Consts.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED) {
                  // An already owned item counts as success. A Purchase is built from the SKU and
                  // the case is logged at info level.
                  Log.info(ex);
                  promise.complete(F.some(Purchase.CreateFromSku(sku)));
                }
                else {
                  // Any other code is logged as an error but still completes with none, so callers
                  // only ever see an Option.
                  Log.error(ex);
                  promise.complete(F.none<Purchase>());
                }
              };

              unsubscribe = () => {
                OpenIABEventManager.purchaseSucceededEvent -= onSuccess;
                OpenIABEventManager.purchaseFailedEvent -= onFailure;
              };

              OpenIABEventManager.purchaseSucceededEvent += onSuccess;
              OpenIABEventManager.purchaseFailedEvent += onFailure;

              // Starts the purchase only after both handlers are in place.
              OpenIAB.purchaseProduct(sku, "");
            }
          });
        });
      // These global listeners update the cache on every purchase, inventory and restore event,
      // including those raised by queued requests.
      OpenIABEventManager.purchaseSucceededEvent += registerPurchase;
      OpenIABEventManager.queryInventorySucceededEvent += registerInventory;
      OpenIABEventManager.transactionRestoredEvent += registerPurchaseRestored;
      // Runs after billingSupported exists, because its handlers complete billingSupportedPromise.
      initListeners();
    }

    /// <summary>
    /// Waits for the first billing-supported or billing-not-supported event, detaches both handlers
    /// and completes billingSupported with true or false.
    /// </summary>
    static void initListeners() {
      Action unsubscribe = null;

      Action onBillingSupported = () => {
        unsubscribe();
        if (Log.isInfo) Log.info("[TLPIAB] Billing is supported.");
        billingSupportedPromise.complete(true);
      };
      Action<string> onBillingNotSupported = error => {
        unsubscribe();
        if (Log.isInfo) Log.info("[TLPIAB] Billing is not supported: " + error);
        billingSupportedPromise.complete(false);
      };
      unsubscribe = () => {
        OpenIABEventManager.billingSupportedEvent -= onBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= onBillingNotSupported;
      };

      OpenIABEventManager.billingSupportedEvent += onBillingSupported;
      OpenIABEventManager.billingNotSupportedEvent += onBillingNotSupported;

      // Just need an object in the scene so that OnGUI and Awake/Start get called.
      new GameObject().AddComponent<OpenIABEventManager>();
    }

    /** Query whether this sku is purchased. */
    public static Future<bool> querySKUpurchased(string sku) {
      // An error result, or a SKU missing from the result, maps to false. Otherwise isPurchased
      // decides.
      return querySKUs(sku).map(skusE => skusE.fold(
        _ => false,
        skus => skus
          .find(a => a.sku.Sku == sku)
          .fold(false, a => a.isPurchased)
      ));
    }

    /** Query the specified SKUs. Returns them in the order their respective skus were requested. */
    public static Future<Either<string, ReadOnlyCollection<SKUWithPurchase>>> querySKUs(params string[] skus) {
      // Because of params, a single SKU can be passed directly.
      return querySKUsQueue.query(skus);
    }

    /** Purchases the specified product. */
    public static Future<Option<Purchase>> purchaseProduct(string sku) {
      return purchaseProductQueue.query(sku);
    }

    /// <summary>
    /// Turns any purchase whose state is not 0 into none, so only completed purchases remain.
    /// </summary>
    public static Future<Option<Purchase>> purchased(this Future<Option<Purchase>> fgp) =>
      fgp.map(opt => opt.filter(gp => gp.PurchaseState == 0));

    public static SimplePurchase getPurchase(string sku, bool queryIfNotFound = true) {
      if (string.IsNullOrEmpty(sku)) {
        throw new Exception("[TLPIAB] sku cannot be empty");
      }
      // The first call for a SKU creates its entry from the stored flag. Unless queryIfNotFound is
      // false, it also starts a query whose result reaches the entry through registerInventory.
      if (!purchases.ContainsKey(sku)) {
        purchases.Add(sku, new SimplePurchase(sku));
        if (queryIfNotFound) {
          querySKUs(sku);
        }
      }
      return purchases[sku];
    }

    static void registerPurchase(Purchase purchase) {
      // Uses getPurchase with its default, so a purchase event for an uncached SKU also triggers a
      // query.
      getPurchase(purchase.Sku).applyPurchased(purchase.PurchaseState == 0);
    }

    static void registerInventory(Inventory inventory) {
      // Details are stored for every SKU in the inventory, not only the requested ones.
      foreach (var details in inventory.GetAllAvailableSkus()) {
        getPurchase(details.Sku).details.value = F.some(details);
      }
      foreach (Purchase purchase in inventory.GetAllPurchases()) {
        registerPurchase(purchase);
      }
    }

    /// <summary>
    /// A restored transaction counts as purchased without its state being checked.
    /// </summary>
    static void registerPurchaseRestored(string sku) {
      getPurchase(sku).applyPurchased(true);
    }

    public static IRxVal<bool> purchaseState(string sku) {
      return getPurchase(sku).purchadedVal;
    }

    /** Query all SKUs for their purchase state immediately. */
    public static void queryAllPurchases() {
      // Queries only the SKUs already added through getPurchase.
      querySKUs(purchases.Keys.ToArray());
    }

    public static void restorePurchases() {
      // Results arrive through transactionRestoredEvent, which registerPurchaseRestored handles.
      OpenIAB.restoreTransactions();
    }
  }
}
