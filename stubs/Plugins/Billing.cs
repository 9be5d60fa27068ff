// Stand-in for the in-app purchase (IAP) plug-in: a billing stand-in that always answers unpaid; nothing here can complete a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class IAPProduct { public string productId; public string title; public string price; public string description; }

public static class IAP
{
    const string NotPaid = "Payment not completed: billing is unavailable on this device";
    public static bool Initialized { get; private set; }

    /// <summary>
    /// The key is ignored and no Google Play billing is set up, unlike the real plug-in.
    /// </summary>
    public static void init(string androidPublicKey)
    {
        Initialized = true;
        Debug.Log("IAP: billing set up (no billing service on this device)");
    }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completion)
    {
        // Each product just repeats its SKU as the title, with price "unavailable", instead of the
        // title and price the store would return.
        var products = new List<IAPProduct>();
        if (!Initialized) Debug.LogError("IAP: product data requested before init");
        else if (androidSkus != null)
            foreach (var sku in androidSkus)
                products.Add(new IAPProduct { productId = sku, title = sku, price = "unavailable", description = "" });
        Engine.NextFrame(() => completion?.Invoke(products));
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completion)
    {
        Debug.Log("IAP: purchase of " + productId + " asked for");
        Engine.AwayFromApp(() => completion?.Invoke(false, NotPaid));
    }
}

namespace Prime31
{
    public static class Utils
    {
        // Logs the object; for a collection, one line per element with its public fields as name=value.
        public static void logObject(object obj)
        {
            var items = obj as IEnumerable;
            if (items == null || obj is string) { Debug.Log(obj ?? "null"); return; }
            foreach (var item in items) Debug.Log(Describe(item));
        }

        static string Describe(object o)
        {
            if (o == null) return "null";
            var fields = o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            if (fields.Length == 0) return o.ToString();
            return string.Join(", ", fields.Select(f => f.Name + "=" + f.GetValue(o)));
        }
    }
}
