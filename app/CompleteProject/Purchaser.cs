/*
 * Sets up Unity IAP with a single non-consumable product that removes ads, and switches the app to
 * its pro state once that product is owned. Start finds the main_ads component and then starts
 * initialization, which finishes in OnInitialized or OnInitializeFailed. The store controller and
 * extension provider are static, so they are shared by all instances, and IsInitialized needs both
 * of them. OnInitialized (for a product bought earlier) and ProcessPurchase (for a new purchase)
 * set versionPro, hide adButton and show "PRO". QuitarAds starts a purchase, and RestorePurchases
 * asks Apple stores to replay past transactions.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

using UnityEngine.UI;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static, so a Purchaser created later, for example after a scene reload, sees the store
        /// already initialized and does not initialize it again.
        /// </summary>
        private static IStoreController m_StoreController;          
        private static IExtensionProvider m_StoreExtensionProvider; 

        /// <summary>
        /// Cross-store product ID used everywhere in code; InitializePurchasing maps it to the
        /// store-specific IDs below.
        /// </summary>
        static string QuitarAdsIDNonConsumable = "quitarads";

        static string QuitarAdsGoogleNonConsumable = "com.obnetia.xfitr.quitarads";
        static string QuitarAdsIosNonConsumable = "com.obnetia.xfitr.quitarads";

        /// <summary>
        /// Found in Start, before initialization begins, so it is set by the time OnInitialized or
        /// ProcessPurchase writes its versionPro flag.
        /// </summary>
        private main_ads script_ads;

        /// <summary>
        /// Assigned in the Inspector; hidden, with adText set to "PRO", once the ads product is
        /// owned.
        /// </summary>
        public GameObject adButton = null;
        public Text adText = null;

        void Start()
        {
            // The scene must contain a GameObject named ads_bravanix with a main_ads component, or
            // this line throws and initialization never starts.
            script_ads = GameObject.Find("ads_bravanix").GetComponent<main_ads>();

            Debug.Log("WeldelixR -> Inicio de Script Purchaser -> " + IsInitialized());

            if (!IsInitialized())
            {
                InitializePurchasing();
            }

        }


        /// <summary>
        /// Public so it can also be retried from outside; the guard stops a second initialization
        /// once both store objects are stored.
        /// </summary>
        public void InitializePurchasing() 
        {
      
            if (IsInitialized())
            {
                return;
            }

            Debug.Log("WeldelixR -> Inicio de Script Purchaser -> 1");

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            Debug.Log("WeldelixR -> Inicio de Script Purchaser -> 2");

            // Declared non-consumable so the store keeps its receipt; Apple and Google use the
            // same store-specific ID.
            builder.AddProduct(QuitarAdsIDNonConsumable, ProductType.NonConsumable, new IDs(){{ QuitarAdsIosNonConsumable, AppleAppStore.Name },{ QuitarAdsGoogleNonConsumable, GooglePlay.Name },});

            Debug.Log("WeldelixR -> Inicio de Script Purchaser -> 3");

            // Asynchronous: the outcome arrives later in OnInitialized or OnInitializeFailed on
            // this object.
            UnityPurchasing.Initialize(this, builder);

            Debug.Log("WeldelixR -> Inicio de Script Purchaser -> 4");
        }


        private bool IsInitialized()
        {       
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void QuitarAds()
        {
            BuyProductID(QuitarAdsIDNonConsumable);
        }

        /// <summary>
        /// Starts a purchase only when the store is initialized and the product exists and is
        /// purchasable. The result then arrives in ProcessPurchase or OnPurchaseFailed, and any
        /// exception is only logged.
        /// </summary>
        void BuyProductID(string productId)
        {
           
            try
            {

                if (IsInitialized())
                {

                    Product product = m_StoreController.products.WithID(productId);

                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        Debug.Log("WeldelixR -> BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                else
                {
                    Debug.Log("WeldelixR -> BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception e)
            {
                Debug.Log("WeldelixR -> BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }

        public void RestorePurchases()
        {
    
            if (!IsInitialized())
            {

                Debug.Log("WeldelixR -> RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring is only requested on Apple platforms; on Google Play, owned
            // non-consumables already show a receipt at initialization.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("WeldelixR -> RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

                // The callback only reports whether the restore request succeeded; each restored
                // purchase is delivered through ProcessPurchase.
                apple.RestoreTransactions((result) => {

                    Debug.Log("WeldelixR -> RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("WeldelixR -> RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {

            Debug.Log("WeldelixR -> OnInitialized: PASS");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            Product product = m_StoreController.products.WithID(QuitarAdsIDNonConsumable);

            // A non-consumable bought earlier carries a receipt here, so the pro state comes back
            // at every launch without a new purchase.
            if (product != null && product.hasReceipt)
            {
                script_ads.versionPro = true;

                adButton.SetActive(false);
                adText.text = "PRO";

            }

            Debug.Log("WeldelixR ->  OnInitialized: PASS 2 -> " + product.hasReceipt);
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {

            Debug.Log("WeldelixR -> OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Only the ads product unlocks the pro state, but Complete is returned for every product,
        /// so the store does not deliver any of them again on the next launch.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
         
            if (String.Equals(args.purchasedProduct.definition.id, QuitarAdsIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("WeldelixR -> ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                script_ads.versionPro = true;

                adButton.SetActive(false);
                adText.text = "PRO";

            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
     
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("WeldelixR -> OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
