using Android.Runtime;
using Java.Interop;

namespace Com.Android.Billingclient.Api
{
    /// <summary>
    /// An interface for listening to the billing client connection events.
    /// </summary>
    [Register("com/android/billingclient/api/BillingClientStateListener", "", "Com.Android.Billingclient.Api.IBillingClientStateListenerInvoker")]
    public interface IBillingClientStateListener : IJavaObject
    {
        /// <summary>
        /// Invoked when the service is disconnected.
        /// </summary>
        [Register("onBillingServiceDisconnected", "()V", "GetOnBillingServiceDisconnectedHandler:Com.Android.Billingclient.Api.IBillingClientStateListenerInvoker, App.Android.Bindings")]
        void OnBillingServiceDisconnected();

        /// <summary>
        /// Invoked when the setup of the client is finished.
        /// </summary>
        /// <param name="p0">The billing result of the setup.</param>
        [Register("onBillingSetupFinished", "(Lcom/android/billingclient/api/BillingResult;)V", "GetOnBillingSetupFinished_Lcom_android_billingclient_api_BillingResult_Handler:Com.Android.Billingclient.Api.IBillingClientStateListenerInvoker, App.Android.Bindings")]
        void OnBillingSetupFinished(BillingResult p0);
    }
}
