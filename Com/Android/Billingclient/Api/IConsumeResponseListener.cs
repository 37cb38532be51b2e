using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// A listener that is called when a consume operation is completed.
    /// </summary>
    [Register("com/android/billingclient/api/ConsumeResponseListener", "", "Com.Android.Billingclient.Api.IConsumeResponseListenerInvoker")]
    public interface IConsumeResponseListener : IJavaObject
    {
        /// <summary>
        /// Invoked by the Google Play Billing system with the result of the consume operation.
        /// </summary>
        /// <param name="p0">The result of the consume operation.</param>
        /// <param name="p1">The token that was consumed.</param>
        [Register("onConsumeResponse", "(Lcom/android/billingclient/api/BillingResult;Ljava/lang/String;)V", "GetOnConsumeResponse_Lcom_android_billingclient_api_BillingResult_Ljava_lang_String_Handler:Com.Android.Billingclient.Api.IConsumeResponseListenerInvoker, App.Android.Bindings")]
        void OnConsumeResponse(BillingResult p0, string? p1);
    }
}
