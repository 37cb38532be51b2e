/*
 * Relays companion-device association results to an IDialogHandler: a found device's IntentSender
 * goes to Dispatch and a failure message goes to Show, while pending and created associations only
 * run the base behaviour.
 */
using Android.Companion;
using Android.Content;

namespace App.Resources {
	class CompanionCallback : CompanionDeviceManager.Callback {
		private IDialogHandler handler;
		public CompanionCallback(IDialogHandler handler) {
			this.handler = handler;
		}
		public override void OnAssociationPending(IntentSender intentSender) {
			base.OnAssociationPending(intentSender);
		}
		public override void OnAssociationCreated(Android.Companion.AssociationInfo associationInfo) {
			base.OnAssociationCreated(associationInfo);
		}
		public override void OnDeviceFound(IntentSender intentSender) {
			handler.Dispatch(intentSender);
		}
		public override void OnFailure(Java.Lang.ICharSequence error) {
			handler.Show(error);
		}
	}
}
