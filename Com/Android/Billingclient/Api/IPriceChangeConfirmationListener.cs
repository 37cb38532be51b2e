using Android.Runtime;
using Java.Interop;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// Listener for the result of launching the subscription price change confirmation flow.
    /// </summary>
    [Register("com/android/billingclient/api/PriceChangeConfirmationListener", "", "Com.Android.Billingclient.Api.IPriceChangeConfirmationListenerInvoker")]
    public interface IPriceChangeConfirmationListener : IJavaObject
    {
        /// <summary>
        /// Invoked when response from the subscription price change confirmation flow is received.
        /// </summary>
        /// <param name="p0">The result of the price change confirmation flow.</param>
        [Register("onPriceChangeConfirmationResult", "(Lcom/android/billingclient/api/BillingResult;)V", "GetOnPriceChangeConfirmationResult_Lcom_android_billingclient_api_BillingResult_Handler:Com.Android.Billingclient.Api.IPriceChangeConfirmationListenerInvoker, App.Android.Bindings")]
        void OnPriceChangeConfirmationResult(BillingResult p0);
    }
}
