// Stand-in for the OpenIAB billing plug-in: billing supported; inventories list the asked SKUs at $0.99, nothing owned; every purchase fails as cancelled unless a test's own call (testPaidSkus) pays it; restore restores nothing; a test may make queries fail (testQueryErrors). Answers arrive on the next frame through OpenIABEventManager.
using System;
using System.Collections.Generic;

namespace OnePF {
  public static class OpenIAB {
    /// <summary>Purchases of these SKUs succeed; empty unless a test adds to it.</summary>
    public static readonly HashSet<string> testPaidSkus = new HashSet<string>();
    /// <summary>The next inventory queries fail with these errors, one each; empty unless a test adds to it.</summary>
    public static readonly Queue<string> testQueryErrors = new Queue<string>();

    static void later(Action message) => OpenIABEventManager.messages.Enqueue(message);

    public static void enableDebugLogging(bool enabled, string tag) {}

    public static void init(Options options) => later(() => OpenIABEventManager.billingSupportedEvent?.Invoke());

    public static void queryInventory(string[] skus) {
      var error = testQueryErrors.Count > 0 ? testQueryErrors.Dequeue() : null;
      later(() => {
        if (error != null) OpenIABEventManager.queryInventoryFailedEvent?.Invoke(error);
        else OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(skus));
      });
    }

    public static void purchaseProduct(string sku, string payload) => later(() => {
      if (testPaidSkus.Contains(sku)) OpenIABEventManager.purchaseSucceededEvent?.Invoke(Purchase.CreateFromSku(sku));
      else OpenIABEventManager.purchaseFailedEvent?.Invoke(
        OnePF_OpenIAB_Consts.IABHELPER_USER_CANCELLED, "User canceled. (response: -1005:User cancelled)"
      );
    });

    public static void restoreTransactions() {}
  }

  public class Options {
    public string[] prefferedStoreNames = new string[0];
    public string[] availableStoreNames = new string[0];
    public OptionsVerifyMode verifyMode;
    public SearchStrategy storeSearchStrategy;
    public readonly Dictionary<string, string> storeKeys = new Dictionary<string, string>();
  }

  public enum OptionsVerifyMode { VERIFY_EVERYTHING }

  public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

  public static class OpenIAB_Android {
    public const string STORE_GOOGLE = "com.google.play", STORE_APTOIDE = "cm.aptoide.pt";
  }

  public static class OpenIAB_iOS {
    public const string STORE = "com.apple.appstore";
  }

  public static class OnePF_OpenIAB_Consts {
    public const int
      IABHELPER_USER_CANCELLED = -1005, IABHELPER_BAD_RESPONSE = -1002,
      BILLING_RESPONSE_RESULT_ERROR = 6, BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
  }
}
