// Stand-in for the Google Play billing plugin: it answers unpaid; only a test's own call (paid) makes it answer paid.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
    public string productId;
}

public class GoogleSkuInfo
{
    public string price;
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

    internal static void BillingSupported() => billingSupportedEvent?.Invoke();
    internal static void PurchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
    internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
    internal static void Inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(purchases, skus);
}

public static class GoogleIAB
{
    internal static bool paid;

    public static void init(string publicKey)
    {
        Console.WriteLine("[GoogleIAB] init");
        GoogleIABManager.BillingSupported();
    }

    public static void enableLogging(bool on) { }
    public static void setAutoVerifySignatures(bool on) { }
    public static void unbindService() => Console.WriteLine("[GoogleIAB] unbound");

    public static void queryInventory(string[] skus)
    {
        Console.WriteLine("[GoogleIAB] inventory of " + string.Join(",", skus) + (paid ? ": purchased" : ": no purchases"));
        var purchases = paid ? skus.Select(s => new GooglePurchase { productId = s }).ToList() : new List<GooglePurchase>();
        // Every SKU gets the same fixed price here, whereas the Google Play billing service
        // reports each product's own store price.
        GoogleIABManager.Inventory(purchases, skus.Select(s => new GoogleSkuInfo { price = "$1.99" }).ToList());
    }

    public static void purchaseProduct(string sku)
    {
        Console.WriteLine("[GoogleIAB] purchase " + sku + (paid ? ": paid" : ": not paid"));
        if (paid) GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
        else GoogleIABManager.PurchaseFailed("the payment was not made");
    }
}
