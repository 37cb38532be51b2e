using Android.Runtime;
using Java.Interop;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// A listener for acknowledging a purchase. Implement the AcknowledgePurchaseResponseListener interface
    /// to receive the response.
    /// </summary>
    [Register("com/android/billingclient/api/AcknowledgePurchaseResponseListener", "", "Com.Android.Billingclient.Api.IAcknowledgePurchaseResponseListenerInvoker")]
    public interface IAcknowledgePurchaseResponseListener : IJavaObject
    {
        /// <summary>
        /// Invoked by the Google Play Billing system with the result of the acknowledgement request.
        /// </summary>
        /// <param name="p0">The result of the acknowledgement request.</param>
        [Register("onAcknowledgePurchaseResponse", "(Lcom/android/billingclient/api/BillingResult;)V", "GetOnAcknowledgePurchaseResponse_Lcom_android_billingclient_api_BillingResult_Handler:Com.Android.Billingclient.Api.IAcknowledgePurchaseResponseListenerInvoker, App.Android.Bindings")]
        void OnAcknowledgePurchaseResponse(BillingResult p0);
    }
}
