using Android.Runtime;
using Java.Interop;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// This listener is used for incoming intent for in-app messaging.
    /// </summary>
    [Register("com/android/billingclient/api/InAppMessageResponseListener", "", "Com.Android.Billingclient.Api.IInAppMessageResponseListenerInvoker")]
    public interface IInAppMessageResponseListener : IJavaObject
    {
        /// <summary>
        /// Invoked when the response from the launched in-app message comes through.
        /// </summary>
        /// <param name="p0">The response for the in-app message.</param>
        [Register("onInAppMessageResponse", "(Lcom/android/billingclient/api/InAppMessageResult;)V", "GetOnInAppMessageResponse_Lcom_android_billingclient_api_InAppMessageResult_Handler:Com.Android.Billingclient.Api.IInAppMessageResponseListenerInvoker, App.Android.Bindings")]
        void OnInAppMessageResponse(InAppMessageResult p0);
    }
}
