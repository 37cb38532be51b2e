/*
 * Connects to Google Play Billing and keeps AccessChecker told which of four one-time products
 * exist and which are bought. The constructor starts the connection. OnBillingSetupFinished then
 * queries the product details. OnProductDetailsResponse builds one JSON entry per product and
 * queries past purchases, and OnQueryPurchasesResponse marks the bought ones, so entries exist
 * before any purchase is matched to them. Later purchases arrive in OnPurchasesUpdated, which
 * marks and acknowledges them. productDetails and productEntries are the state these callbacks
 * share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Android.Billingclient.Api;
using Newtonsoft.Json.Linq;

namespace App.Resources {
    /// <summary>
    /// Serves as its own listener for every billing client callback, so all results come back into
    /// these methods.
    /// </summary>
    class BillingManager : Java.Lang.Object, IPurchasesResponseListener, IPurchasesUpdatedListener, IBillingClientStateListener, IProductDetailsResponseListener, IAcknowledgePurchaseResponseListener {
        /// <summary>
        /// Set true only by a successful setup and false on disconnect; while false, the query and
        /// purchase methods show a dialog and return instead of calling the client.
        /// </summary>
        public bool IsConnected = false;
        private BillingClient billingClient;
        private PV activity;
        private ProductDetails[] productDetails;
        /// <summary>
        /// The JsonRecords given to AccessChecker wrap these same JObjects, so marking one bought
        /// here changes what that record reports.
        /// </summary>
        private Newtonsoft.Json.Linq.JArray productEntries = new Newtonsoft.Json.Linq.JArray();
        const string KeyboardProductId = "hid.keyboard";
        const string MouseProductId = "hid.mouse";
        const string AirMouseProductId = "hid.airmouse";
        const string DesignProductId = "hid.design";
        
        public BillingManager(PV a) {
            activity = a;
            // The client reports purchases to OnPurchasesUpdated because this object is its
            // listener; StartConnection answers later through OnBillingSetupFinished.
            billingClient = BillingClient.NewBuilder(activity).SetListener(this).EnablePendingPurchases().Build();
            billingClient.StartConnection(this);
        }

        /// <summary>
        /// Returns "" at once; the outcome of the purchase arrives later in OnPurchasesUpdated, not
        /// through this task.
        /// </summary>
        public Task<string> PurchaseAsync(ImageFormat a) {
            LaunchPurchaseFlow(a);

            return Task.FromResult("");
        }

        public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                purchases.ToList().ForEach(purchase => {
                    // Purchases not in the Purchased state are skipped.
                    if(purchase.PurchaseState != PurchaseState.Purchased) return;
                    foreach(string productId in purchase.Products) {
                        int id = ProductIdToIndex(productId);
                        // Example: a purchase of "hid.mouse" maps to index 3 and finds the entry
                        // whose Item1 is 3; a product with no entry is skipped.
                        var entry = (JObject)productEntries.Where(token => token.Value<int>(PropertyNames.ts(o7Property.Item1)) == id).FirstOrDefault();
                        if(entry == null) continue;
                        entry[PropertyNames.ts(o7Property.Item5)] = true;
                        // Storing the record again makes AccessChecker raise Changed, so
                        // AddOnsPage reloads its list.
                        AccessChecker.Sc(new JsonRecord(entry));

                        var acknowledgePurchaseParams = AcknowledgePurchaseParams.NewBuilder().SetPurchaseToken(purchase.PurchaseToken).Build();
                        // Acknowledged only after its entry is marked bought.
                        billingClient.AcknowledgePurchase(acknowledgePurchaseParams, this);
                    }
                });
            }
        }

        public void OnAcknowledgePurchaseResponse(BillingResult result) { }

        public void OnBillingServiceDisconnected() {
            IsConnected = false;
        }
    
        public void OnBillingSetupFinished(BillingResult result) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                IsConnected = true;

                // Product details are queried only after a successful setup; any other result
                // leaves IsConnected false.
                RetrieveSkResult();
            }
        }

        public void OnProductDetailsResponse(BillingResult result, IList<ProductDetails> detailsList) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                productDetails = detailsList.ToArray();
                // A fresh array replaces earlier entries, so a repeated response adds no
                // duplicates; AccessChecker overwrites records by index.
                productEntries = new Newtonsoft.Json.Linq.JArray();
                productDetails.ToArray().ToList().ForEach(details => {
                    var offer = details.GetOneTimePurchaseOfferDetails();
                    var entry = new Newtonsoft.Json.Linq.JObject();
                    entry.Add(PropertyNames.ts(o7Property.Item2), details.Name);
                    entry.Add(PropertyNames.ts(o7Property.Item3), details.Description);
                    entry.Add(PropertyNames.ts(o7Property.Item4), offer.FormattedPrice);
                    // Every product starts as not bought; the purchase query that follows sets the
                    // bought ones.
                    entry.Add(PropertyNames.ts(o7Property.Item5), false);

                    // Item1 must be present before the record is made, since JsonRecord.Index and
                    // the purchase lookups read it.
                    entry.Add(PropertyNames.ts(o7Property.Item1), ProductIdToIndex(details.ProductId));
                    productEntries.Add(entry);

                    AccessChecker.Sc(new JsonRecord(entry));
                });
                // Purchases are queried only after the entries exist, because a purchase can mark
                // only a product that has an entry.
                RetrievePurchaseResult();
            }
        }

        /// <summary>
        /// Maps a Play product id to the index its entry is stored under and AccessChecker keys it
        /// by; an unknown id gives 0.
        /// </summary>
        private int ProductIdToIndex(string productid) {
            switch (productid) {
            case KeyboardProductId: return 2;
            case MouseProductId: return 3;
            case DesignProductId: return 4;
            case AirMouseProductId: return 6;
            default: return 0;
            }
        }

        private string IndexToProductid(ImageFormat a) {
            switch (a) {
            case ImageFormat.Item2: return KeyboardProductId;
            case ImageFormat.Item3: return MouseProductId;
            case ImageFormat.Item4: return DesignProductId;
            case ImageFormat.Item6: return AirMouseProductId;
            default: return "";
            }
        }

        /// <summary>
        /// Restores the bought state of earlier purchases, matched to entries as in
        /// OnPurchasesUpdated, but without acknowledging them.
        /// </summary>
        public void OnQueryPurchasesResponse(BillingResult result, IList<Purchase> purchases) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                purchases.ToList().ForEach(purchase => {
                    if(purchase.PurchaseState != PurchaseState.Purchased) return;
                    foreach(string productId in purchase.Products) {
                        int id = ProductIdToIndex(productId);
                        var entry = (JObject)productEntries.Where(token => token.Value<int>(PropertyNames.ts(o7Property.Item1)) == id).FirstOrDefault();
                        if(entry == null) continue;
                        entry[PropertyNames.ts(o7Property.Item5)] = true;
                        AccessChecker.Sc(new JsonRecord(entry));
                    }
                });
            }
        }

        /// <summary>
        /// Asks for all four products as in-app products in one request; the answer comes to
        /// OnProductDetailsResponse.
        /// </summary>
        private void RetrieveSkResult() {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }

            var products = new List<QueryProductDetailsParams.Product> {
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(KeyboardProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(MouseProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(DesignProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(AirMouseProductId).SetProductType(BillingClient.ProductType.Inapp).Build()
            };

            var queryProductDetailsParams = QueryProductDetailsParams.NewBuilder().SetProductList(products).Build();
            billingClient.QueryProductDetailsAsync(queryProductDetailsParams, this);
        }

        private void RetrievePurchaseResult() {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }

            // The product type comes from EmbeddedStringTable; the answer arrives in
            // OnQueryPurchasesResponse.
            QueryPurchasesParams.Builder queryPurchasesParams = QueryPurchasesParams.NewBuilder().SetProductType(EmbeddedStringTable.Instance[30]);
            billingClient.QueryPurchasesAsync(queryPurchasesParams.Build(), this);
        }

        public void LaunchPurchaseFlow(ImageFormat a) {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }
            
            // Matched against productDetails by product id, so only products returned by the
            // details query can be bought.
            var productId = IndexToProductid(a);
            var selected = productDetails.Where(details => details.ProductId == productId).First();
            List<BillingFlowParams.ProductDetailsParams> detailsParams = new List<BillingFlowParams.ProductDetailsParams> {
                BillingFlowParams.ProductDetailsParams.NewBuilder().SetProductDetails(selected).Build()
            };
            BillingFlowParams flowParams = BillingFlowParams.NewBuilder().SetProductDetailsParamsList(detailsParams).Build();
            billingClient.LaunchBillingFlow(activity, flowParams);
        }
    }
}
