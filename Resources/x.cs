using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Companion;
using Android.Content;
using Android.OS;
using Com.Android.Billingclient.Api;
using Newtonsoft.Json.Linq;

namespace App.Resources {
    class BillingManager : Java.Lang.Object, IPurchasesResponseListener, IPurchasesUpdatedListener, IBillingClientStateListener, IProductDetailsResponseListener, IAcknowledgePurchaseResponseListener {
        public bool IsConnected = false;
        private BillingClient billingClient;
        private PV activity;
        private ProductDetails[] productDetails;
        private Newtonsoft.Json.Linq.JArray productEntries = new Newtonsoft.Json.Linq.JArray();
        const string KeyboardProductId = "hid.keyboard";
        const string MouseProductId = "hid.mouse";
        const string AirMouseProductId = "hid.airmouse";
        const string DesignProductId = "hid.design";
        
        public BillingManager(PV a) {
            activity = a;
            billingClient = BillingClient.NewBuilder(activity).SetListener(this).EnablePendingPurchases().Build();
            billingClient.StartConnection(this);
        }

        public Task<string> PurchaseAsync(ImageFormat a) {
            LaunchPurchaseFlow(a);

            return Task.FromResult("");
        }

        public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                purchases.ToList().ForEach(purchase => {
                    if(purchase.PurchaseState != PurchaseState.Purchased) return;
                    foreach(string productId in purchase.Products) {
                        int id = ProductIdToIndex(productId);
                        var entry = (JObject)productEntries.Where(token => token.Value<int>(PropertyNames.ts(o7Property.Item1)) == id).FirstOrDefault();
                        if(entry == null) continue;
                        entry[PropertyNames.ts(o7Property.Item5)] = true;
                        AccessChecker.Sc(new JsonRecord(entry));

                        var acknowledgePurchaseParams = AcknowledgePurchaseParams.NewBuilder().SetPurchaseToken(purchase.PurchaseToken).Build();
                        billingClient.AcknowledgePurchase(acknowledgePurchaseParams, this);
                    }
                });
            }
        }

        public void OnAcknowledgePurchaseResponse(BillingResult result) { }

        public void OnBillingServiceDisconnected() {
            IsConnected = false;
        }
    
        public void OnBillingSetupFinished(BillingResult result) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                IsConnected = true;

                RetrieveSkResult();
            }
        }

        public void OnProductDetailsResponse(BillingResult result, IList<ProductDetails> detailsList) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                productDetails = detailsList.ToArray();
                productEntries = new Newtonsoft.Json.Linq.JArray();
                productDetails.ToArray().ToList().ForEach(details => {
                    var offer = details.GetOneTimePurchaseOfferDetails();
                    var entry = new Newtonsoft.Json.Linq.JObject();
                    entry.Add(PropertyNames.ts(o7Property.Item2), details.Name);
                    entry.Add(PropertyNames.ts(o7Property.Item3), details.Description);
                    entry.Add(PropertyNames.ts(o7Property.Item4), offer.FormattedPrice);
                    entry.Add(PropertyNames.ts(o7Property.Item5), false);

                    entry.Add(PropertyNames.ts(o7Property.Item1), ProductIdToIndex(details.ProductId));
                    productEntries.Add(entry);

                    AccessChecker.Sc(new JsonRecord(entry));
                });
                RetrievePurchaseResult();
            }
        }

        private int ProductIdToIndex(string productid) {
            switch (productid) {
            case KeyboardProductId: return 2;
            case MouseProductId: return 3;
            case DesignProductId: return 4;
            case AirMouseProductId: return 6;
            default: return 0;
            }
        }

        private string IndexToProductid(ImageFormat a) {
            switch (a) {
            case ImageFormat.Item2: return KeyboardProductId;
            case ImageFormat.Item3: return MouseProductId;
            case ImageFormat.Item4: return DesignProductId;
            case ImageFormat.Item6: return AirMouseProductId;
            default: return "";
            }
        }

        public void OnQueryPurchasesResponse(BillingResult result, IList<Purchase> purchases) {
            if(result.ResponseCode == BillingResponseCode.Ok) {
                purchases.ToList().ForEach(purchase => {
                    if(purchase.PurchaseState != PurchaseState.Purchased) return;
                    foreach(string productId in purchase.Products) {
                        int id = ProductIdToIndex(productId);
                        var entry = (JObject)productEntries.Where(token => token.Value<int>(PropertyNames.ts(o7Property.Item1)) == id).FirstOrDefault();
                        if(entry == null) continue;
                        entry[PropertyNames.ts(o7Property.Item5)] = true;
                        AccessChecker.Sc(new JsonRecord(entry));
                    }
                });
            }
        }

        private void RetrieveSkResult() {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }

            var products = new List<QueryProductDetailsParams.Product> {
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(KeyboardProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(MouseProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(DesignProductId).SetProductType(BillingClient.ProductType.Inapp).Build(),
                QueryProductDetailsParams.Product.NewBuilder().SetProductId(AirMouseProductId).SetProductType(BillingClient.ProductType.Inapp).Build()
            };

            var queryProductDetailsParams = QueryProductDetailsParams.NewBuilder().SetProductList(products).Build();
            billingClient.QueryProductDetailsAsync(queryProductDetailsParams, this);
        }

        private void RetrievePurchaseResult() {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }

            QueryPurchasesParams.Builder queryPurchasesParams = QueryPurchasesParams.NewBuilder().SetProductType(EmbeddedStringTable.Instance[30]);
            billingClient.QueryPurchasesAsync(queryPurchasesParams.Build(), this);
        }

        public void LaunchPurchaseFlow(ImageFormat a) {
            if(!IsConnected) {
                activity.ShowDialog(EmbeddedStringTable.Instance[2], Direction.ItemMinus1, "OK", ViewState.Item2);
                return;
            }
            
            var productId = IndexToProductid(a);
            var selected = productDetails.Where(details => details.ProductId == productId).First();
            List<BillingFlowParams.ProductDetailsParams> detailsParams = new List<BillingFlowParams.ProductDetailsParams> {
                BillingFlowParams.ProductDetailsParams.NewBuilder().SetProductDetails(selected).Build()
            };
            BillingFlowParams flowParams = BillingFlowParams.NewBuilder().SetProductDetailsParamsList(detailsParams).Build();
            billingClient.LaunchBillingFlow(activity, flowParams);
        }
    }
	class ReceiverForwarder : BroadcastReceiver {
		private IIntentReceiver receiver;
		public ReceiverForwarder(IIntentReceiver a) {
			receiver = a;
		}
		public override void OnReceive(Context context, Intent intent) {
			try {
				receiver.OnReceive(context, intent);
			}
			catch (System.Exception) {
			}
		}
	}

	class CompanionCallback : CompanionDeviceManager.Callback {
		private IDialogHandler handler;
		public CompanionCallback(IDialogHandler a) {
			handler = a;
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
	class GattServerCallback : BluetoothGattServerCallback {
		private HidHost Host { get; set; }

		internal GattPeer Peer { get; set; }
		public GattServerCallback(GattPeer a, HidHost host) {
			this.Host = host;
			this.Peer = a;
		}
		public override void OnConnectionStateChange(BluetoothDevice device, ProfileState status, ProfileState newState) {
			base.OnConnectionStateChange(device, status, newState);

			switch (newState) {
			case ProfileState.Connecting:
			case ProfileState.Connected:
				Peer.c6(device);
				break;
			case ProfileState.Disconnected:
				Peer.Rj(device);
				break;
			}
		}
		public override void OnCharacteristicReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattCharacteristic characteristic) {
			Peer.c6(device);

			if (Peer.C9 != null) {
				string uuid = characteristic.Uuid.ToString().ToLowerInvariant();
				if ("00002a4d-0000-1000-8000-00805f9b34fb" == uuid) {
					Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
				}
				else if ("00002a4b-0000-1000-8000-00805f9b34fb" == uuid) {
					if (offset == 0) {
						Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, HidConfiguration.HidReportDescriptor);
						return;
					}

					int remaining = HidConfiguration.HidReportDescriptor.Length - offset;
					if (remaining > 0) {
						byte[] chunk = new byte[remaining];
						Array.Copy(HidConfiguration.HidReportDescriptor, offset, chunk, 0, remaining);
						Peer.C9.SendResponse(device, requestId, GattStatus.Success, offset, chunk);
						return;
					}

					Peer.C9.SendResponse(device, requestId, GattStatus.Success, offset, null);
				}
				else if ("00002a4a-0000-1000-8000-00805f9b34fb" == uuid) {
					Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, new byte[]{
						(byte) 0x11, (byte) 0x01, (byte) 0x00, (byte) 0x03
					});
				}
				else {
					base.OnCharacteristicReadRequest(device, requestId, offset, characteristic);
				}
			}
			else {
				base.OnCharacteristicReadRequest(device, requestId, offset, characteristic);
			}
		}
		public override void OnDescriptorReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattDescriptor descriptor) {
			if (Peer.C9 != null) {
				string uuid = descriptor.Uuid.ToString();

				var characteristicUuid = descriptor.Characteristic.Uuid.ToString();
				if (characteristicUuid == "00002a4d-0000-1000-8000-00805f9b34fb") {
					if ("00002908-0000-1000-8000-00805f9b34fb" == uuid) {
						Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, new byte[]{
							(byte) 0x00, (byte)0x01
						});
					}
					else if (uuid == "00002902-0000-1000-8000-00805f9b34fb") {
						if (Peer.Bq(device)) {
							Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, BluetoothGattDescriptor.EnableNotificationValue.ToArray());
						}
						else {
							Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
						}
					}
					else {
						Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, descriptor.GetValue());
					}
				}
				else {
					Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, descriptor.GetValue());
				}
			}
			else {
				base.OnDescriptorReadRequest(device, requestId, offset, descriptor);
			}
		}
		public override void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value) {
			base.OnCharacteristicWriteRequest(device, requestId, characteristic, preparedWrite, responseNeeded, offset, value);
		}

		public override void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value) {
			if (Peer.C9 != null) {
				string uuid = descriptor.Uuid.ToString();
				descriptor.SetValue(value);

				if (responseNeeded && uuid == "00002902-0000-1000-8000-00805f9b34fb") {
					Peer.C9.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
				}

				if (descriptor.Characteristic.Uuid.ToString() == "00002a4d-0000-1000-8000-00805f9b34fb") {
					if (value.SequenceEqual(BluetoothGattDescriptor.EnableNotificationValue)) {
						Peer.Ja(device);
					}
					else if (value.SequenceEqual(BluetoothGattDescriptor.DisableNotificationValue)) {
						Peer.hB(device);
					}
				}
			}
			else {
				base.OnDescriptorWriteRequest(device, requestId, descriptor, preparedWrite, responseNeeded, offset, value);
			}
		}
	}
	partial class HidDeviceManager {
        BluetoothHidDevice hidDevice;
        ProfileListener profileListener;
		private HidHost Host { get; set; }
		private BluetoothAdapter Adapter {
			get { return PV.Instance.b2; }
		}
		private BluetoothDevice CurrentDevice {
			get { return (this.Host.SelectedDevice as DeviceWrapper)?.sj; }
		}
        public bool IsAppRegistered { get; set; } = true;
        bool registrationRequested = true;
        byte[] keyboardReport = new byte[8];
        byte[] mouseReport = new byte[4];

		public HidDeviceManager(HidHost B5) {
			this.Host = B5;
            if(Build.VERSION.SdkInt >= BuildVersionCodes.P) {
                profileListener = new ProfileListener(this);
                Adapter.GetProfileProxy(PV.Instance, profileListener, ProfileType.HidDevice);

                IsAppRegistered = true;
            }
            else {
                IsAppRegistered = false;
            }
		}

        public bool RegisterHidApp() {
            if (hidDevice != null) {
                BluetoothHidDeviceAppSdpSettings sdpSettings = new BluetoothHidDeviceAppSdpSettings(
                    Adapter.Name,
                    EmbeddedStringTable.Instance[53],
                    EmbeddedStringTable.Instance[54],
                    (sbyte) (-0x40),
                    HidConfiguration.HidReportDescriptor);

                BluetoothHidDeviceAppQosSettings qosSettings = new BluetoothHidDeviceAppQosSettings(
                    HidDeviceAppQosSettingsServiceType.BestEffort,
                    800,
                    9,
                    0,
                    11250,
                    -1);

                hidDevice.RegisterApp(sdpSettings, null, qosSettings, Java.Util.Concurrent.Executors.NewSingleThreadExecutor(), new HidDeviceCallback(this));

                IsAppRegistered = true;
            }
            else {
                IsAppRegistered = false;
            }

            return true;
        }

        public void UnregisterHidApp() {
            if (hidDevice != null) {
                hidDevice.UnregisterApp();
            }
        }

        public bool PairDevice(BluetoothDevice device) {
            if (device.BondState == Bond.Bonded) {
                EnsureRegistered();
            }
            else {
                device.CreateBond();
            }
            return true;
        }

        public void DisconnectDevice(BluetoothDevice device) {
            hidDevice.Disconnect(device);
            if (this.Host.IsVisible) {
                hidDevice.UnregisterApp();
            }
            this.Host.IsVisible = false;
        }

        public void EnsureRegistered() {
            if (!registrationRequested && !this.Host.IsVisible) {
                registrationRequested = true;
                RegisterHidApp();
            }

            if (!this.Host.IsVisible) {
                return;
            }

            nU();
        }

        public void SendKeyboardReport(BluetoothDevice device, byte[] byteBuffer) {
            if(!this.Host.IsVisible && !registrationRequested) {
                RegisterHidApp();
                return;
            }

            keyboardReport[0] = byteBuffer[0];
            keyboardReport[1] = byteBuffer[1];
            keyboardReport[2] = byteBuffer[2];
            keyboardReport[3] = byteBuffer[3];
            keyboardReport[4] = byteBuffer[4];
            keyboardReport[5] = byteBuffer[5];
            keyboardReport[6] = byteBuffer[6];
            keyboardReport[7] = byteBuffer[7];

            if(hidDevice != null) {
                if(byteBuffer[1] == 1) {
                    byte[] reportCopy = new byte[2];
                    reportCopy[0] = byteBuffer[2];
                    reportCopy[1] = byteBuffer[3];
                    hidDevice.SendReport(device, 3, reportCopy);
                }
                else if(byteBuffer[1] == 2) {
                    byte[] reportCopy = new byte[1];
                    reportCopy[0] = byteBuffer[2];
                    hidDevice.SendReport(device, 4, reportCopy);
                }
                else {
                    hidDevice.SendReport(device, 1, keyboardReport);
                }
            }
        }

        public void SendMouseReport(BluetoothDevice device, byte[] byteBuffer) {
            if(!this.Host.IsVisible && !registrationRequested) {
                RegisterHidApp();
                return;
            }

            mouseReport[0] = byteBuffer[0];
            mouseReport[1] = byteBuffer[1];
            mouseReport[2] = byteBuffer[2];
            mouseReport[3] = byteBuffer[3];

            if(hidDevice != null) {
                hidDevice.SendReport(device, 2, mouseReport);
            }
        }

        public void OnHidProxyConnected(BluetoothHidDevice proxy) {
            if(proxy != null) {
                hidDevice = proxy;
                RegisterHidApp();
            }
        }

        public void OnProxyDisconnected(ProfileType profile) {
            UnregisterHidApp();
        }

        public void HandleConnectionState(BluetoothDevice device, ProfileState state) {
            try {
                this.Host.hn(device, null);
                DiscoveredDevice discovered = this.Host.FindDeviceByName(device.Address);

                if(discovered != null) {
                    switch(state) {
                    case ProfileState.Connecting:
                        discovered.j0 = Alignment.Item1;
                        break;
                    case ProfileState.Connected:
                        discovered.zt |= Quality.Item1;
                        discovered.j0 = Alignment.Item2;
                        break;
                    case ProfileState.Disconnecting:
                        discovered.zt &= ~Quality.Item1;
                        discovered.j0 = Alignment.Item3;
                        break;
                    case ProfileState.Disconnected:
                        discovered.zt &= ~Quality.Item1;
                        discovered.j0 = Alignment.Item0;
                        break;
                    }
                }

                nU();
            }
            catch (System.Exception) {
            }
        }

        public void HandleAppStatus(bool enabled) {
            if(this.Host.IsVisible == enabled) {
                return;
            }
            this.Host.IsVisible = enabled;

            if(enabled && CurrentDevice != null) {
                EnsureRegistered();
            }

            registrationRequested = false;
        }

        public void HandleGetReport(BluetoothDevice device, sbyte type, sbyte reportId, int bufferSize) {
            if(hidDevice != null) {
                if(type != 1) {
                    hidDevice.ReportError(device, 3);
                    return;
                }

                if(!TryReplyReport(device, type, reportId)) {
                    hidDevice.ReportError(device, 2);
                }
            }
        }

        private bool TryReplyReport(BluetoothDevice device, sbyte type, sbyte reportid) {
            byte[] report = GetReportData(reportid);
            if(report == null) {
                return false;
            }

            if(hidDevice != null) {
                hidDevice.ReplyReport(device, type, reportid, report);
            }

            return true;
        }

        private byte[] GetReportData(sbyte reportid) {
            switch(reportid) {
            case 1: return keyboardReport;
            case 2: return mouseReport;
            default: return null;
            }
        }

        private class ProfileListener : Java.Lang.Object, IBluetoothProfileServiceListener {
            HidDeviceManager manager;
            public ProfileListener(HidDeviceManager managerIn) {
                this.manager = managerIn;
            }
            public void OnServiceConnected(ProfileType profile, IBluetoothProfile bluetoothprofile) {
                if(profile == ProfileType.HidDevice) {
                    manager.OnHidProxyConnected(bluetoothprofile as BluetoothHidDevice);
                }
            }
            public void OnServiceDisconnected(ProfileType profile) {
                manager.OnProxyDisconnected(profile);
            }
        }
        public class HidDeviceCallback : BluetoothHidDevice.Callback {
            public HidDeviceManager Manager { get; set; }
            public HidDeviceCallback(HidDeviceManager a) {
                this.Manager = a;
            }
            public override void OnConnectionStateChanged(BluetoothDevice device, ProfileState state) {
                base.OnConnectionStateChanged(device, state);
                Manager.HandleConnectionState(device, state);
            }
            public override void OnAppStatusChanged(BluetoothDevice device, bool enabled) {
                base.OnAppStatusChanged(device, enabled);
                Manager.HandleAppStatus(enabled);
            }
            public override void OnGetReport(BluetoothDevice device, sbyte type, sbyte reportId, int bufferSize) {
                base.OnGetReport(device, type, reportId, bufferSize);
                Manager.HandleGetReport(device, type, reportId, bufferSize);
            }
        }
    }
}
