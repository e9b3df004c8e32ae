/*
 * Handles the single no-ads in-app product through OpenIAB. Start maps the SKU to the Google store
 * and initializes billing. A billing-supported event then triggers an inventory query. An owned
 * purchase found by that query, or a successful new purchase, sets GameData.AdsRemoved, saves it
 * and deactivates this object. Event handlers are attached in Awake and detached in OnDisable, and
 * the billing service is unbound on destroy.
 */
using UnityEngine;
using OnePF;
using System;
using UnityEngine.UI;
using Game;

public class InAppManager : MonoBehaviour {

    #region SKU Definitions
    public const string
		sku_no_ads = "no_ads";
    #endregion

    #region Google Public Key
    public const string googleKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";
    #endregion

    private static InAppManager instance = null;
    public static InAppManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType (typeof(InAppManager)) as InAppManager;
            }

            return instance;
        }
        private set {

        }
    }

    private GoogleAnalyticsV4 GA;

    void Awake() {
        DontDestroyOnLoad(this);
        // Keeps one instance across scenes; an extra copy destroys its GameObject.
        if (FindObjectsOfType(GetType()).Length > 1) {
            Destroy(gameObject);
        }

        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
    }

	void OnDisable() {
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
	}

	void OnDestroy() {
		OpenIAB.unbindService();
	}

	void Start() {
        // Any exception during setup is logged with this object as context and goes no further.
        try {
            GA = FindObjectOfType<GoogleAnalyticsV4>();
            
            OpenIAB.mapSku(sku_no_ads, OpenIAB_Android.STORE_GOOGLE, sku_no_ads);

            Options opt = new Options();
			opt.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleKey);	// Put your Google account public key here

            OpenIAB.init(opt);
        }
        catch (System.Exception ex) {
			Debug.LogException(ex, this);
		}
	}

    /// <summary>
    /// Starts the store purchase flow with an empty developer payload; the result arrives through
    /// OnPurchaseSucceded.
    /// </summary>
    public void NoAdsPurchase() {
        OpenIAB.purchaseProduct(sku_no_ads, string.Empty);
    }

    private bool VerifyDeveloperPayload (string developerPayload) {
		return true;
	}

    #region Events Handling

    /// <summary>
    /// Once billing is confirmed, queries whether the no-ads product is owned.
    /// </summary>
    private void OnBillingSupported() {
        OpenIAB.queryInventory(new string[]{sku_no_ads});
	}

	private void OnBillingNotSupported(string error) {
		Debug.Log("Billing not supported: " + error);
	}

	private void OnQueryInventorySucceeded (Inventory inventory) {
        Purchase premiumPurchase = inventory.GetPurchase(sku_no_ads);
        // AdsRemoved is overwritten with the query result and saved, so the store's answer
        // replaces the stored flag.
        GameData.Instance.AdsRemoved = ((premiumPurchase != null) && VerifyDeveloperPayload(premiumPurchase.DeveloperPayload));
        GameData.Instance.SaveGame();

        // Deactivating the object runs OnDisable, which detaches all billing handlers.
        if (GameData.Instance.AdsRemoved) {
            gameObject.SetActive(false);
        }
	}

	private void OnQueryInventoryFailed(string error) {
		Debug.Log("Query inventory failed: " + error);
	}

	private void OnPurchaseSucceded(Purchase purchase) {
		try {
			Debug.Log("Purchase succeded: " + purchase.Sku + "; Payload: " + purchase.DeveloperPayload);
			
			// Verify developer payload of a purchase
			if (!VerifyDeveloperPayload(purchase.DeveloperPayload)) {
				return;
			}

            // Only the no-ads SKU changes any state; other purchases are only logged.
            if (purchase.Sku == sku_no_ads) {

                if (GA != null) {
                    GA.LogEvent("Purchase", "NoAdsPurchased", "Игрок купил отключение рекламы", 0);
                }

                GameData.Instance.AdsRemoved = true;
                GameData.Instance.SaveGame();
                gameObject.SetActive(false);
            }  
		} catch (Exception ex) {
			Debug.LogException(ex, this);
		}
	}
    #endregion
}
