/*
 * Serves the phone to a computer as a Bluetooth HID device over the classic profile, on Android P
 * or later. The constructor asks the adapter for the profile proxy. ProfileListener hands the
 * proxy to OnHidProxyConnected, which registers the app with a HidDeviceCallback. That callback
 * feeds HandleConnectionState, which updates the DiscoveredDevice flags and LinkState;
 * HandleAppStatus, which stores the registration status in Host.IsVisible; and HandleGetReport.
 * The send methods copy each report into keyboardReport or mouseReport, and GetReport replies from
 * those buffers. registrationRequested stops the send methods and EnsureRegistered from
 * registering again until an app status change clears it.
 */
using Android.Bluetooth;
using Android.OS;
using CommunityToolkit.Mvvm.Messaging;

namespace App.Resources {
	partial class HidDeviceManager {
        /// <summary>
        /// Null until the proxy connects. Every send checks it, so reports made before then are
        /// dropped.
        /// </summary>
        BluetoothHidDevice hidDevice;
        ProfileListener profileListener;
		private HidHost Host { get; set; }
		private BluetoothAdapter Adapter {
			get { return PV.Instance.Adapter; }
		}
		private BluetoothDevice CurrentDevice {
			get { return this.Host.SelectedDevice?.Device; }
		}
        public bool IsAppRegistered { get; set; } = true;
        /// <summary>
        /// This starts true, so no send re-registers before the first app status callback.
        /// </summary>
        bool registrationRequested = true;
        /// <summary>
        /// These buffers hold the last report sent for ids 1 and 2, and GetReportData returns them
        /// on a GetReport.
        /// </summary>
        byte[] keyboardReport = new byte[8];
        byte[] mouseReport = new byte[4];

		public HidDeviceManager(HidHost host) {
			this.Host = host;
            // Below P no proxy is requested, so hidDevice stays null and no report is ever sent.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.P) {
                profileListener = new ProfileListener(this);
                Adapter.GetProfileProxy(PV.Instance, profileListener, ProfileType.HidDevice);

                IsAppRegistered = true;
            }
            else {
                IsAppRegistered = false;
            }
		}

        /// <summary>
        /// The result is true in both branches. Whether registration happened shows in
        /// IsAppRegistered and later in HandleAppStatus.
        /// </summary>
        public bool RegisterHidApp() {
            if (hidDevice != null) {
                // The descriptor is the same one the GATT path serves, so both connections
                // describe the same reports.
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

                // The callbacks run on a new single-thread executor rather than the UI thread.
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

        /// <summary>
        /// A bonded device only makes sure the app is registered. An unbonded one starts bonding,
        /// and DiscoveredDevice.Connect connects only after the bond exists. The result is always
        /// true.
        /// </summary>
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
            // IsVisible is cleared right away, without waiting for the app status callback.
            this.Host.IsVisible = false;
        }

        public void EnsureRegistered() {
            // Registration is retried only when no request is pending and the app is not
            // registered. Pages are notified only while it is registered.
            if (!registrationRequested && !this.Host.IsVisible) {
                registrationRequested = true;
                RegisterHidApp();
            }

            if (!this.Host.IsVisible) {
                return;
            }

            NotifyStatusChanged();
        }

        public void SendKeyboardReport(BluetoothDevice device, byte[] byteBuffer) {
            // If the app is not registered and no request is pending, this call only starts
            // registration and drops the report.
            if(!this.Host.IsVisible && !registrationRequested) {
                RegisterHidApp();
                return;
            }

            // byteBuffer must hold at least 8 bytes. The copy happens even for the short reports
            // below, so a later GetReport for id 1 returns these bytes.
            keyboardReport[0] = byteBuffer[0];
            keyboardReport[1] = byteBuffer[1];
            keyboardReport[2] = byteBuffer[2];
            keyboardReport[3] = byteBuffer[3];
            keyboardReport[4] = byteBuffer[4];
            keyboardReport[5] = byteBuffer[5];
            keyboardReport[6] = byteBuffer[6];
            keyboardReport[7] = byteBuffer[7];

            if(hidDevice != null) {
                // byteBuffer[1] picks the report. With 1, bytes 2–3 go as id 3; for example
                // {0,1,0xE9,0,…} sends {0xE9,0}. With 2, byte 2 goes alone as id 4. Anything else
                // sends all 8 bytes as id 1.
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

            // byteBuffer must hold at least 4 bytes. They are sent as report id 2.
            mouseReport[0] = byteBuffer[0];
            mouseReport[1] = byteBuffer[1];
            mouseReport[2] = byteBuffer[2];
            mouseReport[3] = byteBuffer[3];

            if(hidDevice != null) {
                hidDevice.SendReport(device, 2, mouseReport);
            }
        }

        /// <summary>
        /// A null proxy is ignored. Registration follows right after a proxy arrives.
        /// </summary>
        public void OnHidProxyConnected(BluetoothHidDevice proxy) {
            if(proxy != null) {
                hidDevice = proxy;
                RegisterHidApp();
            }
        }

        /// <summary>
        /// Any profile disconnect unregisters the app. hidDevice keeps the old proxy.
        /// </summary>
        public void OnProxyDisconnected(ProfileType profile) {
            UnregisterHidApp();
        }

        public void HandleConnectionState(BluetoothDevice device, ProfileState state) {
            try {
                // The null mode adds the device if needed, and the lookup by address then finds
                // it. The LinkState values follow ConnectionState's order, so State reads the
                // matching name. Any exception is caught, and then the pages are not notified.
                this.Host.GetOrAddDevice(device, null);
                DiscoveredDevice discovered = this.Host.FindDeviceByName(device.Address);

                if(discovered != null) {
                    switch(state) {
                    case ProfileState.Connecting:
                        discovered.LinkState = Alignment.Item1;
                        break;
                    case ProfileState.Connected:
                        discovered.zt |= Quality.Item1;
                        discovered.LinkState = Alignment.Item2;
                        break;
                    case ProfileState.Disconnecting:
                        discovered.zt &= ~Quality.Item1;
                        discovered.LinkState = Alignment.Item3;
                        break;
                    case ProfileState.Disconnected:
                        discovered.zt &= ~Quality.Item1;
                        discovered.LinkState = Alignment.Item0;
                        break;
                    }
                }

                NotifyStatusChanged();
            }
            catch (System.Exception) {
            }
        }

        public void HandleAppStatus(bool enabled) {
            // A repeated status is ignored.
            if(this.Host.IsVisible == enabled) {
                return;
            }
            this.Host.IsVisible = enabled;

            // Since IsVisible is now true, EnsureRegistered only notifies the pages here.
            if(enabled && CurrentDevice != null) {
                EnsureRegistered();
            }

            // Clearing the flag lets the next send or EnsureRegistered register again if
            // registration is later lost.
            registrationRequested = false;
        }

        public void HandleGetReport(BluetoothDevice device, sbyte type, sbyte reportId, int bufferSize) {
            if(hidDevice != null) {
                // Only a request with type 1 is answered. Any other type gets error 3, and an id
                // with no stored report gets error 2.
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
            // Ids 3 and 4 have no stored buffer, so a GetReport for them fails.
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
            public HidDeviceCallback(HidDeviceManager manager) {
                this.Manager = manager;
            }
            /// <summary>
            /// Each override calls the base first and then hands off to the manager.
            /// </summary>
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

        /// <summary>Connects to a bonded computer over the HID device profile.</summary>
        public bool Connect(BluetoothDevice device) => hidDevice?.Connect(device) ?? false;

        /// <summary>Tells the pages that the state changed.</summary>
        void NotifyStatusChanged() => WeakReferenceMessenger.Default.Send(new DeviceStatusMessage(ErrorKind.Item98));
    }
}
