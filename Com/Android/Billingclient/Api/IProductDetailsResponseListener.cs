using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// A listener for product details query. Implement the ProductDetailsResponseListener interface
    /// to get the result of the query.
    /// </summary>
    [Register("com/android/billingclient/api/ProductDetailsResponseListener", "", "Com.Android.Billingclient.Api.IProductDetailsResponseListenerInvoker")]
    public interface IProductDetailsResponseListener : IJavaObject
    {
        /// <summary>
        /// Callback triggered when the product details query is completed.
        /// </summary>
        /// <param name="p0">The result of the product details query.</param>
        /// <param name="p1">The list of product details returned from the server.</param>
        [Register("onProductDetailsResponse", "(Lcom/android/billingclient/api/BillingResult;Ljava/util/List;)V", "GetOnProductDetailsResponse_Lcom_android_billingclient_api_BillingResult_Ljava_util_List_Handler:Com.Android.Billingclient.Api.IProductDetailsResponseListenerInvoker, App.Android.Bindings")]
        void OnProductDetailsResponse(BillingResult p0, IList<ProductDetails> p1);
    }
}
