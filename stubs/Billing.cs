// Stand-in for Google Play Billing: the binding classes that Com/Android/Billingclient/Api lacks,
// and a stand-in store. The store answers product details for the ids asked from its own small
// catalogue and answers unpaid: it holds no purchase, and its purchase flow never buys. Only a
// test's own call to PlayStore.RecordPurchase records a purchase.
using Android.Runtime;

namespace Com.Android.Billingclient.Api
{
    public enum BillingResponseCode { Ok = 0, UserCancelled = 1 }
    public enum PurchaseState { UnspecifiedState = 0, Purchased = 1 }

    public sealed class BillingResult : Java.Lang.Object
    {
        public BillingResult(BillingResponseCode code) { ResponseCode = code; }
        public BillingResponseCode ResponseCode { get; }
    }

    public sealed class InAppMessageResult : Java.Lang.Object { }

    public sealed class Purchase : Java.Lang.Object
    {
        internal Purchase(string productId) { Products = new List<string> { productId }; }
        public IList<string> Products { get; }
        public PurchaseState PurchaseState { get; } = PurchaseState.Purchased;
        /// <summary>
        /// A fresh random GUID for each purchase, not a token issued by the Play Store.
        /// </summary>
        public string PurchaseToken { get; } = Guid.NewGuid().ToString();
    }

    public interface IPurchasesResponseListener : IJavaObject
    {
        void OnQueryPurchasesResponse(BillingResult result, IList<Purchase> purchases);
    }

    public interface IPurchasesUpdatedListener : IJavaObject
    {
        void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases);
    }

    public sealed partial class ProductDetails
    {
        public interface IRecurrenceMode : Java.Lang.Annotation.IAnnotation { }
    }

    public sealed class QueryProductDetailsParams : Java.Lang.Object
    {
        internal IList<Product> Products { get; private set; }
        public static Builder NewBuilder() => new Builder();

        public sealed class Builder
        {
            readonly QueryProductDetailsParams value = new();
            public Builder SetProductList(IList<Product> products) { value.Products = products; return this; }
            public QueryProductDetailsParams Build() => value;
        }

        public sealed class Product : Java.Lang.Object
        {
            internal string Id { get; private set; }
            public static Builder NewBuilder() => new Builder();

            public sealed class Builder
            {
                readonly Product value = new();
                public Builder SetProductId(string id) { value.Id = id; return this; }
                /// <summary>
                /// The type is ignored; Details always describes an in-app product.
                /// </summary>
                public Builder SetProductType(string type) => this;
                public Product Build() => value;
            }
        }
    }

    public sealed class QueryPurchasesParams : Java.Lang.Object
    {
        public static Builder NewBuilder() => new Builder();

        public sealed class Builder
        {
            public Builder SetProductType(string type) => this;
            public QueryPurchasesParams Build() => new QueryPurchasesParams();
        }
    }

    public sealed class BillingFlowParams : Java.Lang.Object
    {
        internal IList<ProductDetailsParams> Details { get; private set; }
        public static Builder NewBuilder() => new Builder();

        public sealed class Builder
        {
            readonly BillingFlowParams value = new();
            public Builder SetProductDetailsParamsList(IList<ProductDetailsParams> details) { value.Details = details; return this; }
            public BillingFlowParams Build() => value;
        }

        public sealed class ProductDetailsParams : Java.Lang.Object
        {
            internal ProductDetails Details { get; private set; }
            public static Builder NewBuilder() => new Builder();

            public sealed class Builder
            {
                readonly ProductDetailsParams value = new();
                public Builder SetProductDetails(ProductDetails details) { value.Details = details; return this; }
                public ProductDetailsParams Build() => value;
            }
        }
    }

    public sealed class AcknowledgePurchaseParams : Java.Lang.Object
    {
        public static Builder NewBuilder() => new Builder();

        public sealed class Builder
        {
            /// <summary>
            /// The token is ignored, so AcknowledgePurchase answers Ok for any purchase or for
            /// none.
            /// </summary>
            public Builder SetPurchaseToken(string token) => this;
            public AcknowledgePurchaseParams Build() => new AcknowledgePurchaseParams();
        }
    }

    public sealed class BillingClient : Java.Lang.Object
    {
        IPurchasesUpdatedListener listener;

        public static class ProductType
        {
            public const string Inapp = "inapp";
        }

        public static Builder NewBuilder(global::Android.Content.Context context) => new Builder();

        public sealed class Builder
        {
            readonly BillingClient value = new();
            public Builder SetListener(IPurchasesUpdatedListener listener) { value.listener = listener; return this; }
            public Builder EnablePendingPurchases() => this;
            public BillingClient Build() => value;
        }

        public void StartConnection(IBillingClientStateListener listener)
        {
            PlayStore.Clients.Add(this);
            // Calls back at once on the caller's thread, always with Ok, where the library binds
            // to the Play Store service and reports later, possibly with an error.
            listener.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok));
        }

        public void QueryProductDetailsAsync(QueryProductDetailsParams query, IProductDetailsResponseListener listener) =>
            listener.OnProductDetailsResponse(new BillingResult(BillingResponseCode.Ok),
                query.Products.Select(p => PlayStore.Details(p.Id)).Where(d => d != null).ToList());

        public void QueryPurchasesAsync(QueryPurchasesParams query, IPurchasesResponseListener listener) =>
            listener.OnQueryPurchasesResponse(new BillingResult(BillingResponseCode.Ok), PlayStore.Purchases.ToList());

        /// <summary>The flow opens and the user leaves it: nothing is bought.</summary>
        public BillingResult LaunchBillingFlow(global::Android.App.Activity activity, BillingFlowParams flow)
        {
            PlayStore.FlowsLaunched.Add(flow.Details[0].Details.ProductId);
            listener?.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled), new List<Purchase>());
            return new BillingResult(BillingResponseCode.Ok);
        }

        public void AcknowledgePurchase(AcknowledgePurchaseParams acknowledge, IAcknowledgePurchaseResponseListener listener) =>
            listener.OnAcknowledgePurchaseResponse(new BillingResult(BillingResponseCode.Ok));

        internal void Updated(Purchase purchase) =>
            listener?.OnPurchasesUpdated(new BillingResult(BillingResponseCode.Ok), new List<Purchase> { purchase });
    }

    /// <summary>The stand-in store's catalogue, its purchases and the flows it was asked to open.</summary>
    public static class PlayStore
    {
        static readonly Dictionary<string, (string name, string description, string price)> catalogue = new()
        {
            ["hid.keyboard"] = ("Keyboard", "All keys of the keyboard and the layout tools", "$1.99"),
            ["hid.mouse"] = ("Mouse", "Wheel, middle button and speed levels", "$0.99"),
            ["hid.design"] = ("Design", "Key design", "$0.99"),
            ["hid.airmouse"] = ("Air mouse", "Move the pointer by moving the phone", "$1.49"),
        };

        internal static List<BillingClient> Clients { get; } = new();
        public static List<Purchase> Purchases { get; } = new();
        public static List<string> FlowsLaunched { get; } = new();

        internal static ProductDetails Details(string id)
        {
            // An id outside the four-entry catalogue gives null, which QueryProductDetailsAsync
            // drops from its answer; the library asks the Play Store instead.
            if (!catalogue.TryGetValue(id, out var entry)) return null;
            var offer = new JavaPeer { ClassName = "com/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails" };
            offer.Values["getFormattedPrice.()Ljava/lang/String;"] = entry.price;
            var peer = new JavaPeer { ClassName = "com/android/billingclient/api/ProductDetails" };
            peer.Values["getProductId.()Ljava/lang/String;"] = id;
            peer.Values["getName.()Ljava/lang/String;"] = entry.name;
            peer.Values["getTitle.()Ljava/lang/String;"] = entry.name;
            peer.Values["getDescription.()Ljava/lang/String;"] = entry.description;
            peer.Values["getProductType.()Ljava/lang/String;"] = BillingClient.ProductType.Inapp;
            peer.Values["getOneTimePurchaseOfferDetails.()Lcom/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails;"] = offer;
            return new ProductDetails(JNIEnv.Register(peer), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>For a test's own call only: records a purchase and tells each billing client.</summary>
        public static void RecordPurchase(string productId)
        {
            var purchase = new Purchase(productId);
            Purchases.Add(purchase);
            foreach (var client in Clients.ToList()) client.Updated(purchase);
        }

        /// <summary>Starts the store over: no client, no purchase.</summary>
        public static void Reset()
        {
            Clients.Clear();
            Purchases.Clear();
            FlowsLaunched.Clear();
        }
    }
}
