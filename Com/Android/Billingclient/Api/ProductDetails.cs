/*
 * Wraps Java billing product objects for managed code, so each property or method here runs on the
 * Java instance the wrapper holds. Most members find a Java method through their class's static
 * JniPeerMembers table, using a "name.signature" id, and call it on that instance. The JNI local
 * reference that comes back becomes a managed string, a list or another wrapper, and that result
 * takes over the reference. Data flows from ProductDetails to OneTimePurchaseOfferDetails or to a
 * list of SubscriptionOfferDetails, then to PricingPhases, then to a list of PricingPhase items.
 * IRecurrenceModeInvoker instead looks up method IDs itself against a per-instance class
 * reference.
 */
namespace Com.Android.Billingclient.Api        {
	/// <java-name>
	/// com/android/billingclient/api/ProductDetails
	/// </java-name>
    [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails", DoNotGenerateAcw=true)]
	public sealed partial class ProductDetails : global::Java.Lang.Object {
		/// <summary>
		/// Peer table for the Java class at this path. Every ProductDetails member below resolves
		/// its Java method through this table by the string in its __id constant, so this path must
		/// match the Java class exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails", typeof (ProductDetails));

		/// <summary>
		/// Java class handle taken from the peer table. It is internal, so other code in the
		/// assembly can reach this class without creating an instance.
		/// </summary>
		internal static global::System.IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base Java.Lang.Object the Java class handle for this wrapper type. It is the
		/// same handle as class_ref.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass: the type the peer table was built for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only way to build this wrapper: over an existing Java reference. The transfer value
		/// decides whether the new object takes over that reference (for example TransferLocalRef,
		/// as the getters below pass) or leaves it with the caller (DoNotTransfer).
		/// </summary>
		internal ProductDetails (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public unsafe string Description {
			[global::Android.Runtime.Register ("getDescription", "()Ljava/lang/String;", "")]
			get {
				// The id is the Java method name, a dot, then the JNI signature:
				// "()Ljava/lang/String;" means no arguments and a java.lang.String result. If
				// either half disagrees with the Java class, the lookup fails at run time, not at
				// compile time.
				const string __id = "getDescription.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same call-and-convert path as Description, against getName().
		/// </summary>
		public unsafe string Name {
			[global::Android.Runtime.Register ("getName", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getName.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same path as Description, against getProductId().
		/// </summary>
		public unsafe string ProductId {
			[global::Android.Runtime.Register ("getProductId", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getProductId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Returns the product type string exactly as Java gives it. Nothing here maps it to a
		/// managed enum, so callers compare raw strings.
		/// </summary>
		public unsafe string ProductType {
			[global::Android.Runtime.Register ("getProductType", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getProductType.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same path as Description, against getTitle().
		/// </summary>
		public unsafe string Title {
			[global::Android.Runtime.Register ("getTitle", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getTitle.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Equality is decided on the Java side. Two managed wrappers around Java objects that
		/// Java's equals() calls equal therefore compare equal here, even if the wrappers are
		/// different managed objects.
		/// </summary>
		[global::Android.Runtime.Register ("equals", "(Ljava/lang/Object;)Z", "")]
		public sealed override unsafe bool Equals (global::Java.Lang.Object p0)
		{
			const string __id = "equals.(Ljava/lang/Object;)Z";
			try {
				// A one-slot argument buffer on the stack. It lives only for this call and is
				// never stored.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null p0 is sent to Java as a null reference (IntPtr.Zero) instead of throwing
				// on p0.Handle.
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? global::System.IntPtr.Zero : p0.Handle);
				// Nonvirtual invocation calls ProductDetails' own equals() directly, without
				// dispatching through the Java object's runtime class.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
			} finally {
				// After p0.Handle is read, nothing else refers to p0. KeepAlive keeps the
				// collector from finalizing p0, and releasing its Java reference, before the JNI
				// call above has returned.
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("getOneTimePurchaseOfferDetails", "()Lcom/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails;", "")]
		public unsafe global::Com.Android.Billingclient.Api.ProductDetails.OneTimePurchaseOfferDetails GetOneTimePurchaseOfferDetails ()
		{
			const string __id = "getOneTimePurchaseOfferDetails.()Lcom/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails;";
			// Calls getOneTimePurchaseOfferDetails() and gets back a local reference to the nested
			// Java object.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// GetObject wraps that reference in a OneTimePurchaseOfferDetails and takes over the
			// local reference through TransferLocalRef.
			return global::Java.Lang.Object.GetObject<global::Com.Android.Billingclient.Api.ProductDetails.OneTimePurchaseOfferDetails> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("getSubscriptionOfferDetails", "()Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Android.Billingclient.Api.ProductDetails.SubscriptionOfferDetails> GetSubscriptionOfferDetails ()
		{
			const string __id = "getSubscriptionOfferDetails.()Ljava/util/List;";
			// The JNI signature only says java.util.List. The element type
			// SubscriptionOfferDetails comes from the generic argument on the next line, not from
			// Java.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// FromJniHandle wraps the returned java.util.List handle as a managed IList of
			// SubscriptionOfferDetails and takes over its local reference.
			return global::Android.Runtime.JavaList<global::Com.Android.Billingclient.Api.ProductDetails.SubscriptionOfferDetails>.FromJniHandle (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Computed by Java's hashCode(), so it stays consistent with the Java-decided Equals
		/// above.
		/// </summary>
		[global::Android.Runtime.Register ("hashCode", "()I", "")]
		public sealed override unsafe int GetHashCode ()
		{
			const string __id = "hashCode.()I";
			return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
		}

		[global::Android.Runtime.Register ("toString", "()Ljava/lang/String;", "")]
		public sealed override unsafe string ToString ()
		{
			const string __id = "toString.()Ljava/lang/String;";
			// Java's toString() result, called nonvirtually and converted to a managed string that
			// takes over the local reference.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("zza", "()Ljava/lang/String;", "")]
		public unsafe string Zza ()
		{
			// Calls the Java method zza on this instance nonvirtually and returns its string
			// result. It uses the same conversion as ToString.
			const string __id = "zza.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails", DoNotGenerateAcw=true)]
		public sealed partial class OneTimePurchaseOfferDetails : global::Java.Lang.Object {
			/// <summary>
			/// Own peer table for the nested Java class. The '$' in the path is how JNI names a
			/// nested class, so ProductDetails.OneTimePurchaseOfferDetails must be spelled with
			/// '$', not '.'.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails$OneTimePurchaseOfferDetails", typeof (OneTimePurchaseOfferDetails));

			internal static global::System.IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Like the outer constructor, this only wraps an existing Java reference. Instances
			/// come from ProductDetails.GetOneTimePurchaseOfferDetails.
			/// </summary>
			internal OneTimePurchaseOfferDetails (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Calls getFormattedPrice() on the wrapped offer and converts the returned string,
			/// taking over its local reference.
			/// </summary>
			public unsafe string FormattedPrice {
				[global::Android.Runtime.Register ("getFormattedPrice", "()Ljava/lang/String;", "")]
				get {
					const string __id = "getFormattedPrice.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// The signature "()J" is a Java long. It maps to a 64-bit C# long, so the value passes
			/// through without narrowing.
			/// </summary>
			public unsafe long PriceAmountMicros {
				[global::Android.Runtime.Register ("getPriceAmountMicros", "()J", "")]
				get {
					const string __id = "getPriceAmountMicros.()J";
					return _members.InstanceMethods.InvokeAbstractInt64Method (__id, this, null);
				}
			}

			/// <summary>
			/// Calls getPriceCurrencyCode() and converts the returned Java string the same way as
			/// FormattedPrice.
			/// </summary>
			public unsafe string PriceCurrencyCode {
				[global::Android.Runtime.Register ("getPriceCurrencyCode", "()Ljava/lang/String;", "")]
				get {
					const string __id = "getPriceCurrencyCode.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("zza", "()Ljava/lang/String;", "")]
			public unsafe string Zza ()
			{
				const string __id = "zza.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$PricingPhase
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$PricingPhase", DoNotGenerateAcw=true)]
		public sealed partial class PricingPhase : global::Java.Lang.Object {
			/// <summary>
			/// Peer table for PricingPhase. Items of this type come out of
			/// PricingPhases.PricingPhaseList.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails$PricingPhase", typeof (PricingPhase));

			internal static global::System.IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal PricingPhase (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// "()I" is a Java int read through the abstract-method call path. It is returned as
			/// is, with no range check here.
			/// </summary>
			public unsafe int BillingCycleCount {
				[global::Android.Runtime.Register ("getBillingCycleCount", "()I", "")]
				get {
					const string __id = "getBillingCycleCount.()I";
					return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				}
			}

			/// <summary>
			/// Calls getBillingPeriod() and returns the Java string without parsing it.
			/// </summary>
			public unsafe string BillingPeriod {
				[global::Android.Runtime.Register ("getBillingPeriod", "()Ljava/lang/String;", "")]
				get {
					const string __id = "getBillingPeriod.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			public unsafe string FormattedPrice {
				[global::Android.Runtime.Register ("getFormattedPrice", "()Ljava/lang/String;", "")]
				get {
					const string __id = "getFormattedPrice.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Java long ("()J") read as a 64-bit value, the same as
			/// OneTimePurchaseOfferDetails.PriceAmountMicros.
			/// </summary>
			public unsafe long PriceAmountMicros {
				[global::Android.Runtime.Register ("getPriceAmountMicros", "()J", "")]
				get {
					const string __id = "getPriceAmountMicros.()J";
					return _members.InstanceMethods.InvokeAbstractInt64Method (__id, this, null);
				}
			}

			public unsafe string PriceCurrencyCode {
				[global::Android.Runtime.Register ("getPriceCurrencyCode", "()Ljava/lang/String;", "")]
				get {
					const string __id = "getPriceCurrencyCode.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// A raw int with no mapping. The RecurrenceMode nested type below holds int constants
			/// of the same Java annotation (1, 2 and 3) for comparing it.
			/// </summary>
			public unsafe int RecurrenceMode {
				[global::Android.Runtime.Register ("getRecurrenceMode", "()I", "")]
				get {
					const string __id = "getRecurrenceMode.()I";
					return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				}
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$PricingPhases
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$PricingPhases", DoNotGenerateAcw=true)]
		public partial class PricingPhases : global::Java.Lang.Object {
			/// <summary>
			/// Unlike its sealed siblings, this class is open: the constructor is protected and
			/// PricingPhaseList is virtual, so a managed subclass can override the list and have
			/// Java calls reach that override.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails$PricingPhases", typeof (PricingPhases));

			/// <summary>
			/// Cached callback delegate for Java-to-managed calls of getPricingPhaseList(). It
			/// stays null until the handler below is first asked for.
			/// </summary>
			static global::System.Delegate cb_getPricingPhaseList;

			internal static global::System.IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Protected, so subclasses can chain to it. Like the other wrappers, it adopts or
			/// borrows an existing Java reference depending on transfer.
			/// </summary>
			protected PricingPhases (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Named in the third argument of the Register attribute on PricingPhaseList. The
			/// delegate it returns routes Java calls into n_GetPricingPhaseList. It is created once
			/// and then reused from the static field.
			/// </summary>
			static global::System.Delegate GetGetPricingPhaseListHandler ()
			{
				if (cb_getPricingPhaseList == null)
					cb_getPricingPhaseList = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetPricingPhaseList));
				return cb_getPricingPhaseList;
			}

			/// <summary>
			/// Entry point for a call that starts in Java.
			/// </summary>
			static global::System.IntPtr n_GetPricingPhaseList (global::System.IntPtr jnienv, global::System.IntPtr native__this)
			{
				// DoNotTransfer because Java still owns native__this. This finds or creates the
				// managed peer without taking over the reference.
				var __this = global::Java.Lang.Object.GetObject<PricingPhases> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				// Reads the (possibly overridden) managed PricingPhaseList. ToLocalJniHandle turns
				// it back into a Java local reference to return to the Java caller.
				return global::Android.Runtime.JavaList<global::Com.Android.Billingclient.Api.ProductDetails.PricingPhase>.ToLocalJniHandle (__this.PricingPhaseList);
			}

			public virtual unsafe global::System.Collections.Generic.IList<global::Com.Android.Billingclient.Api.ProductDetails.PricingPhase> PricingPhaseList {
				[global::Android.Runtime.Register ("getPricingPhaseList", "()Ljava/util/List;", "GetGetPricingPhaseListHandler")]
				get {
					const string __id = "getPricingPhaseList.()Ljava/util/List;";
					// Virtual invocation, unlike the abstract calls elsewhere, so the call
					// dispatches on the wrapped Java object's runtime class.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the returned java.util.List as an IList of PricingPhase and takes over
					// its local reference.
					return global::Android.Runtime.JavaList<global::Com.Android.Billingclient.Api.ProductDetails.PricingPhase>.FromJniHandle (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$RecurrenceMode
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$RecurrenceMode", DoNotGenerateAcw=true)]
		public abstract partial class RecurrenceMode : global::Java.Lang.Object {
			/// <summary>
			/// Int values of the Java RecurrenceMode constants, for comparing against
			/// PricingPhase.RecurrenceMode. Here FINITE_RECURRING is 2.
			/// </summary>
			[global::Android.Runtime.Register ("FINITE_RECURRING")]
			public const int FiniteRecurring = 2;
			/// <summary>
			/// INFINITE_RECURRING is 1.
			/// </summary>
			[global::Android.Runtime.Register ("INFINITE_RECURRING")]
			public const int InfiniteRecurring = 1;
			/// <summary>
			/// NON_RECURRING is 3.
			/// </summary>
			[global::Android.Runtime.Register ("NON_RECURRING")]
			public const int NonRecurring = 3;

			/// <summary>
			/// With the class abstract and this constructor internal, no code outside the assembly
			/// can create or derive from RecurrenceMode. It serves only as a holder of the
			/// constants.
			/// </summary>
			internal RecurrenceMode ()
			{
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$RecurrenceMode
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$RecurrenceMode", DoNotGenerateAcw=true)]
		[global::System.Obsolete("Use the 'RecurrenceMode' type. This type will be removed in a future release.", true)]
		public abstract partial class RecurrenceModeConsts : global::Com.Android.Billingclient.Api.ProductDetails.RecurrenceMode {
			/// <summary>
			/// The type is marked Obsolete with error set, so any use of it fails to compile. The
			/// private constructor also keeps anything from deriving from it.
			/// </summary>
			private RecurrenceModeConsts ()
			{
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$RecurrenceMode
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$RecurrenceMode", DoNotGenerateAcw=true)]
		internal partial class IRecurrenceModeInvoker : global::Java.Lang.Object, IRecurrenceMode {
			/// <summary>
			/// Peer table keyed by the same Java path as RecurrenceMode, but with
			/// IRecurrenceModeInvoker as the managed type. Java objects reached as IRecurrenceMode
			/// are wrapped by this class.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails$RecurrenceMode", typeof (IRecurrenceModeInvoker));

			/// <summary>
			/// Per-instance global reference to the runtime class of the wrapped Java object.
			/// Method IDs below are looked up against it. It is created in the constructor and
			/// deleted in Dispose.
			/// </summary>
			global::System.IntPtr class_ref;

			/// <summary>
			/// The cb_ fields are static callback delegates shared by all instances, each created
			/// on first request. The id_ fields are per-instance method IDs, cached on first call,
			/// because they are resolved against each instance's own class_ref.
			/// </summary>
			static global::System.Delegate cb_annotationType;
			global::System.IntPtr id_annotationType;
			static global::System.Delegate cb_equals_Ljava_lang_Object_;
			global::System.IntPtr id_equals_Ljava_lang_Object_;
			static global::System.Delegate cb_hashCode;
			global::System.IntPtr id_hashCode;
			static global::System.Delegate cb_toString;
			global::System.IntPtr id_toString;

			/// <summary>
			/// Class handle of the RecurrenceMode Java type itself. Validate uses it to check
			/// handles before any wrapper is built.
			/// </summary>
			static global::System.IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.IntPtr ThresholdClass {
				// Returns the per-instance runtime class, not the static RecurrenceMode class that
				// the other wrappers in this file report.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing handle as IRecurrenceMode. The transfer value decides whether the
			/// result takes over the reference.
			/// </summary>
			public static IRecurrenceMode GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IRecurrenceMode> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the constructor's base(...) argument, so a handle whose object is not an
			/// instance of RecurrenceMode throws InvalidCastException before the base object is
			/// built. The message names the object's actual Java class.
			/// </summary>
			static global::System.IntPtr Validate (global::System.IntPtr handle)
			{
				if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new global::System.InvalidCastException ("Unable to convert instance of type '" + global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.android.billingclient.api.ProductDetails.RecurrenceMode'.");
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// Deletes the global class reference only if one is held, then zeroes the field. A
				// second Dispose call therefore does not delete the same global reference twice.
				if (class_ref != global::System.IntPtr.Zero)
					global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = global::System.IntPtr.Zero;
				// The base call comes after class_ref is freed, and it releases the wrapped
				// instance's own handle.
				base.Dispose (disposing);
			}

			public IRecurrenceModeInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which is only valid for the current
				// JNI frame.
				global::System.IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
				// Promoted to a global reference so class_ref stays valid for later method-ID
				// lookups on any thread.
				class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
				// The local copy is no longer needed once the global exists. Deleting it frees its
				// slot in the local reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached delegate factory routing Java annotationType() calls into n_AnnotationType.
			/// The same create-once-then-reuse pattern applies to the Equals, GetHashCode and
			/// ToString handlers below.
			/// </summary>
			static global::System.Delegate GetAnnotationTypeHandler ()
			{
				if (cb_annotationType == null)
					cb_annotationType = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_AnnotationType));
				return cb_annotationType;
			}

			static global::System.IntPtr n_AnnotationType (global::System.IntPtr jnienv, global::System.IntPtr native__this)
			{
				// Borrows native__this with DoNotTransfer, because the reference stays owned by
				// the Java caller.
				var __this = global::Java.Lang.Object.GetObject<IRecurrenceMode> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				// The cast to IAnnotation throws InvalidCastException if the peer does not
				// implement it. The returned Class becomes a new local reference for Java.
				return global::Android.Runtime.JNIEnv.ToLocalJniHandle (((global::Java.Lang.Annotation.IAnnotation) __this).AnnotationType ());
			}

			public global::Java.Lang.Class AnnotationType ()
			{
				// The method ID is resolved on first use against this instance's class_ref and
				// reused afterwards.
				if (id_annotationType == global::System.IntPtr.Zero)
					id_annotationType = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "annotationType", "()Ljava/lang/Class;");
				// CallObjectMethod returns a local reference, which the Java.Lang.Class wrapper
				// takes over through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (global::Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_annotationType), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}

			static global::System.Delegate GetEquals_Ljava_lang_Object_Handler ()
			{
				if (cb_equals_Ljava_lang_Object_ == null)
					cb_equals_Ljava_lang_Object_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_Equals_Ljava_lang_Object_));
				return cb_equals_Ljava_lang_Object_;
			}

			static bool n_Equals_Ljava_lang_Object_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_obj)
			{
				var __this = global::Java.Lang.Object.GetObject<IRecurrenceMode> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				// Both handles are borrowed with DoNotTransfer. Java keeps ownership of the
				// receiver and of the argument for the duration of the call.
				var obj = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_obj, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return ((global::Java.Lang.Annotation.IAnnotation) __this).Equals (obj);
			}

			public unsafe bool Equals (global::Java.Lang.Object obj)
			{
				if (id_equals_Ljava_lang_Object_ == global::System.IntPtr.Zero)
					id_equals_Ljava_lang_Object_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "equals", "(Ljava/lang/Object;)Z");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				// This path uses the Android.Runtime JValue buffer instead of JniArgumentValue. A
				// null obj becomes a null Java reference here as well.
				__args [0] = new global::Android.Runtime.JValue (obj == null ? global::System.IntPtr.Zero : obj.Handle);
				// Calls Java equals() through the cached method ID, which dispatches on the
				// wrapped object's runtime class.
				return global::Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_equals_Ljava_lang_Object_, __args);
			}

			static global::System.Delegate GetGetHashCodeHandler ()
			{
				if (cb_hashCode == null)
					cb_hashCode = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_I (n_GetHashCode));
				return cb_hashCode;
			}

			static int n_GetHashCode (global::System.IntPtr jnienv, global::System.IntPtr native__this)
			{
				// Borrows native__this with DoNotTransfer, then the hash comes from the managed
				// IAnnotation view of the peer.
				var __this = global::Java.Lang.Object.GetObject<IRecurrenceMode> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				return ((global::Java.Lang.Annotation.IAnnotation) __this).GetHashCode ();
			}

			public int GetHashCode ()
			{
				// Resolved once per instance against class_ref, as with the other id_ fields.
				if (id_hashCode == global::System.IntPtr.Zero)
					id_hashCode = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "hashCode", "()I");
				return global::Android.Runtime.JNIEnv.CallIntMethod (Handle, id_hashCode);
			}

			static global::System.Delegate GetToStringHandler ()
			{
				if (cb_toString == null)
					cb_toString = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_ToString));
				return cb_toString;
			}

			static global::System.IntPtr n_ToString (global::System.IntPtr jnienv, global::System.IntPtr native__this)
			{
				var __this = global::Java.Lang.Object.GetObject<IRecurrenceMode> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				// NewString creates a Java string from the managed result and returns it to the
				// Java caller as a new local reference.
				return global::Android.Runtime.JNIEnv.NewString (((global::Java.Lang.Annotation.IAnnotation) __this).ToString ());
			}

			public string ToString ()
			{
				// Lazily looked up against this instance's class, like the other method IDs.
				if (id_toString == global::System.IntPtr.Zero)
					id_toString = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "toString", "()Ljava/lang/String;");
				// The Java string's local reference is taken over and released by GetString after
				// conversion.
				return global::Android.Runtime.JNIEnv.GetString (global::Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_toString), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <java-name>
		/// com/android/billingclient/api/ProductDetails$SubscriptionOfferDetails
		/// </java-name>
        [global::Android.Runtime.Register ("com/android/billingclient/api/ProductDetails$SubscriptionOfferDetails", DoNotGenerateAcw=true)]
		public sealed partial class SubscriptionOfferDetails : global::Java.Lang.Object {
			/// <summary>
			/// Peer table for one subscription offer. Instances come from the list returned by
			/// ProductDetails.GetSubscriptionOfferDetails.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/android/billingclient/api/ProductDetails$SubscriptionOfferDetails", typeof (SubscriptionOfferDetails));

			internal static global::System.IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal SubscriptionOfferDetails (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Calls getOfferTags() on the wrapped offer.
			/// </summary>
			public unsafe global::System.Collections.Generic.IList<string> OfferTags {
				[global::Android.Runtime.Register ("getOfferTags", "()Ljava/util/List;", "")]
				get {
					const string __id = "getOfferTags.()Ljava/util/List;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// JavaList<string> wraps the returned java.util.List and takes over its local
					// reference. Its items come back as managed strings.
					return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			public unsafe string OfferToken {
				[global::Android.Runtime.Register ("getOfferToken", "()Ljava/lang/String;", "")]
				get {
					// The returned Java string is converted and its local reference taken over,
					// the same as the other string getters.
					const string __id = "getOfferToken.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// The link from an offer to its phases: the returned PricingPhases exposes
			/// PricingPhaseList, whose items are PricingPhase wrappers.
			/// </summary>
			public unsafe global::Com.Android.Billingclient.Api.ProductDetails.PricingPhases PricingPhases {
				[global::Android.Runtime.Register ("getPricingPhases", "()Lcom/android/billingclient/api/ProductDetails$PricingPhases;", "")]
				get {
					const string __id = "getPricingPhases.()Lcom/android/billingclient/api/ProductDetails$PricingPhases;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// GetObject wraps the returned reference as a PricingPhases and takes over the
					// local reference through TransferLocalRef.
					return global::Java.Lang.Object.GetObject<global::Com.Android.Billingclient.Api.ProductDetails.PricingPhases> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
		}
	}
}
