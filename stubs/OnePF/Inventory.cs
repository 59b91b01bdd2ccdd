// Stand-in for the OpenIAB plug-in's inventory: details for the asked SKUs, no purchases.
using System.Collections.Generic;
using System.Linq;

namespace OnePF {
  public class Inventory {
    readonly Dictionary<string, SkuDetails> details;

    public Inventory(IEnumerable<string> skus) {
      // Every SKU is priced $0.99 here, not at the store's price.
      details = skus.Distinct().ToDictionary(sku => sku, sku => new SkuDetails(sku, "$0.99"));
    }

    public bool HasDetails(string sku) => details.ContainsKey(sku);
    public SkuDetails GetSkuDetails(string sku) => details[sku];
    public Purchase GetPurchase(string sku) => null;
    public List<SkuDetails> GetAllAvailableSkus() => details.Values.ToList();
    public List<Purchase> GetAllPurchases() => new List<Purchase>();

    public override string ToString() => $"Inventory[skus: {string.Join(", ", details.Keys)}, purchases: none]";
  }

  public class SkuDetails {
    public string Sku { get; }
    public string Price { get; }

    public SkuDetails(string sku, string price) {
      Sku = sku;
      Price = price;
    }
  }

  public class Purchase {
    public string Sku { get; private set; }
    /// <summary>0 = purchased.</summary>
    public int PurchaseState { get; }

    /// <summary>
    /// PurchaseState stays 0, meaning purchased, on every Purchase made here.
    /// </summary>
    public static Purchase CreateFromSku(string sku) => new Purchase { Sku = sku };
  }
}
