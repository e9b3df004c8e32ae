// Stand-in for the OnePF store billing plug-in: the store always answers that nothing was bought.
// init reports billing as supported, queryInventory answers with an inventory holding no purchase,
// and purchaseProduct only logs that no purchase was made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string Sku;
        public string DeveloperPayload;
    }

    public class Inventory
    {
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        public Purchase GetPurchase(string sku)
        {
            Purchase purchase;
            return purchases.TryGetValue(sku, out purchase) ? purchase : null;
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;

        internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void OnQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
    }

    public static class OpenIAB
    {
        /// <summary>
        /// An empty body in this stub; the real call maps the game's SKU to the store's own SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            Debug.Log("billing: store connected");
            OpenIABEventManager.OnBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            Debug.Log("billing: inventory of " + string.Join(", ", skus) + " holds no purchase");
            OpenIABEventManager.OnQueryInventorySucceeded(new Inventory());
        }

        /// <summary>
        /// Only logs here and raises no event; the real plug-in opens the store's purchase flow and
        /// reports its outcome through OpenIABEventManager.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("billing: no purchase made for " + sku);
        }

        public static void unbindService() { }
    }
}
