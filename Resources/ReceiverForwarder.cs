/*
 * Forwards each Android broadcast to the intent receiver given at construction, swallowing any
 * exception that receiver throws.
 */
using Android.Content;

namespace App.Resources {
	class ReceiverForwarder : BroadcastReceiver {
		private IIntentReceiver receiver;
		public ReceiverForwarder(IIntentReceiver receiver) {
			this.receiver = receiver;
		}
		public override void OnReceive(Context context, Intent intent) {
			try {
				receiver.OnReceive(context, intent);
			}
			catch (System.Exception) {
			}
		}
	}
}
