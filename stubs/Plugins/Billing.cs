// Stand-in for the Google Play billing plugin (GoogleIAB, GoogleIABManager, IAP): nothing is paid unless a test marks it.
#pragma warning disable 67 // events the device raises but this stand-in never does
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
}

public class GoogleSkuInfo
{
    public string productId;
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
    internal static void Purchased(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
    internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
    internal static void Consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
    internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
    static readonly List<string> owned = new List<string>();

    // Tests only: the product counts as paid (owned) until it is consumed.
    public static void MarkPaidForTests(string productId)
    {
        if (!owned.Contains(productId)) owned.Add(productId);
    }

    public static void init(string publicKey)
    {
        // The key is ignored and support is always reported, whereas the plugin raises
        // billingNotSupportedEvent when Google Play billing is unavailable.
        Engine.Post(GoogleIABManager.BillingSupported);
    }

    /// <summary>
    /// Empty here, whereas the plugin turns its native logging on or off.
    /// </summary>
    public static void enableLogging(bool shouldEnable) { }

    public static void queryInventory(string[] skus)
    {
        Engine.Post(() =>
        {
            List<GooglePurchase> purchases = new List<GooglePurchase>();
            foreach (string id in owned) purchases.Add(new GooglePurchase { productId = id });
            GoogleIABManager.Inventory(purchases, Skus(skus));
        });
    }

    public static void purchaseProduct(string sku)
    {
        Engine.Log("billing: buy " + sku);
        Engine.Post(() =>
        {
            if (owned.Contains(sku)) GoogleIABManager.Purchased(new GooglePurchase { productId = sku });
            else GoogleIABManager.PurchaseFailed("not paid: " + sku);
        });
    }

    public static void consumeProduct(string sku)
    {
        Engine.Log("billing: consume " + sku);
        Engine.Post(() =>
        {
            if (owned.Remove(sku)) GoogleIABManager.Consumed(new GooglePurchase { productId = sku });
            else GoogleIABManager.ConsumeFailed("not owned: " + sku);
        });
    }

    internal static List<GoogleSkuInfo> Skus(string[] ids)
    {
        List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
        // Only productId is set, whereas the plugin's sku info also carries store details such as
        // title and price.
        foreach (string id in ids) infos.Add(new GoogleSkuInfo { productId = id });
        return infos;
    }

    public static void consumeProducts(string[] skus)
    {
        foreach (string sku in skus) consumeProduct(sku);
    }
}

public static class IAP
{
    // Queries the inventory (its answer restores owned products), then hands over the product list.
    public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<GoogleSkuInfo>> completionHandler)
    {
        GoogleIAB.queryInventory(androidSkus);
        Engine.Post(() => completionHandler(GoogleIAB.Skus(androidSkus)));
    }
}
