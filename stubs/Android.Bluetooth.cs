// Stand-in for Android.Bluetooth: the phone's radio and the computers around it. There is no
// radio here. A stand-in computer (a BluetoothDevice) can be put in range, found by a scan,
// bonded, connected over the HID device profile or over GATT, can read GATT values and turn
// notifications on, and keeps every HID report it is sent, so a run or a test can read what the
// app typed or moved.
using Android.Content;
using Java.Util;

namespace Android.Bluetooth
{
    public enum ProfileType { HidDevice = 19 }
    public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }
    public enum GattStatus { Success = 0 }
    public enum HidDeviceAppQosSettingsServiceType { BestEffort = 1 }
    public enum GattServiceType { Primary = 0 }
    [Flags] public enum GattProperty { Read = 2, Notify = 16 }
    [Flags] public enum GattPermission { Read = 1, Write = 16 }

    public interface IBluetoothProfile : Android.Runtime.IJavaObject { }

    public interface IBluetoothProfileServiceListener : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ProfileType profile, IBluetoothProfile proxy);
        void OnServiceDisconnected(ProfileType profile);
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        readonly List<BluetoothDevice> inRange = new();

        /// <summary>The phone's radio; a test may start over with a new one.</summary>
        public static BluetoothAdapter DefaultAdapter { get; set; } = new BluetoothAdapter();

        public string Name { get; } = "Phone";
        public string Address { get; } = "02:00:00:00:00:01";
        /// <summary>
        /// The stub's radio is always on, unlike Android, where this reflects whether the user has
        /// Bluetooth turned on.
        /// </summary>
        public bool IsEnabled { get; } = true;
        public bool IsDiscovering { get; private set; }
        /// <summary>Whether this phone offers the HID device profile.</summary>
        public bool HidDeviceSupported { get; set; } = true;
        internal BluetoothHidDevice HidProxy { get; private set; }
        internal BluetoothGattServer GattServer { get; set; }

        /// <summary>Puts a stand-in computer in range of the phone.</summary>
        public BluetoothDevice AddComputer(string name, string address, bool bonded = false)
        {
            var device = new BluetoothDevice(this, name, address) { BondState = bonded ? Bond.Bonded : Bond.None };
            lock (inRange) inRange.Add(device);
            if (IsDiscovering) Context.Broadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));
            return device;
        }

        public IEnumerable<BluetoothDevice> InRange()
        {
            lock (inRange) return inRange.ToList();
        }

        public ICollection<BluetoothDevice> BondedDevices => InRange().Where(d => d.BondState == Bond.Bonded).ToList();

        /// <summary>
        /// Android binds the proxy asynchronously and calls the listener later. This stub calls
        /// OnServiceConnected synchronously, before GetProfileProxy returns, and it builds a new
        /// proxy on every call.
        /// </summary>
        public bool GetProfileProxy(Context context, IBluetoothProfileServiceListener listener, ProfileType profile)
        {
            if (profile != ProfileType.HidDevice || !HidDeviceSupported) return false;
            HidProxy = new BluetoothHidDevice(this);
            listener.OnServiceConnected(profile, HidProxy);
            return true;
        }

        /// <summary>Each computer in range is reported found, once per scan.</summary>
        public bool StartDiscovery()
        {
            if (!IsEnabled) return false;
            // On Android, ACTION_FOUND broadcasts arrive asynchronously and discovery ends by
            // itself. Here each device in range is broadcast synchronously inside this call, and
            // IsDiscovering stays true until CancelDiscovery.
            IsDiscovering = true;
            foreach (var device in InRange())
                Context.Broadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));
            return true;
        }

        public bool CancelDiscovery()
        {
            IsDiscovering = false;
            return true;
        }
    }

    public sealed class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        public BluetoothGattServer OpenGattServer(Context context, BluetoothGattServerCallback callback)
        {
            Adapter.GattServer = new BluetoothGattServer(callback);
            return Adapter.GattServer;
        }
    }

    /// <summary>A computer in range of the phone, as the phone sees it and as a test drives it.</summary>
    public sealed class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        readonly BluetoothAdapter adapter;

        internal BluetoothDevice(BluetoothAdapter adapter, string name, string address)
        {
            this.adapter = adapter;
            Name = name;
            Alias = name;
            Address = address;
        }

        public string Name { get; }
        public string Alias { get; set; }
        public string Address { get; }
        public Bond BondState { get; internal set; }

        /// <summary>False for a computer that never answers: it neither bonds nor connects.</summary>
        public bool Answers { get; set; } = true;
        public ProfileState HidState { get; internal set; }
        public ProfileState GattState { get; internal set; }
        /// <summary>Every report this computer got: its report id and bytes (id 0 for a GATT notification).</summary>
        public List<(int Id, byte[] Data)> Reports { get; } = new();
        /// <summary>Replies to its GetReport requests and the error codes it was sent.</summary>
        public List<(int Id, byte[] Data)> Replies { get; } = new();
        public List<int> Errors { get; } = new();
        /// <summary>The last GATT response this computer got.</summary>
        public byte[] LastResponse { get; internal set; }

        /// <summary>
        /// Android bonds asynchronously and broadcasts BOND_NONE when bonding fails. This stub
        /// broadcasts Bonding and then Bonded synchronously, and for a device whose Answers is
        /// false it returns true without any broadcast.
        /// </summary>
        public bool CreateBond()
        {
            if (!Answers) return true;
            SetBond(Bond.Bonding);
            SetBond(Bond.Bonded);
            return true;
        }

        void SetBond(Bond state)
        {
            BondState = state;
            Context.Broadcast(new Intent(ActionBondStateChanged).PutExtra(ExtraDevice, this));
        }

        /// <summary>The computer pairs with the phone and connects over the HID device profile.</summary>
        public void ConnectHid()
        {
            if (BondState != Bond.Bonded) CreateBond();
            adapter.HidProxy?.ConnectFrom(this);
        }

        /// <summary>The computer asks for a report over the HID device profile.</summary>
        public void GetReport(sbyte type, sbyte reportId) => adapter.HidProxy?.AppCallback?.OnGetReport(this, type, reportId, 8);

        /// <summary>The computer connects to the phone's GATT server.</summary>
        public void ConnectGatt()
        {
            GattState = ProfileState.Connected;
            adapter.GattServer?.Callback.OnConnectionStateChange(this, ProfileState.Connected, ProfileState.Connected);
        }

        public byte[] ReadCharacteristic(string uuid, int offset = 0)
        {
            var server = adapter.GattServer;
            server.Callback.OnCharacteristicReadRequest(this, 1, offset, server.Find(uuid));
            return LastResponse;
        }

        public byte[] ReadDescriptor(string characteristicUuid, string uuid)
        {
            var server = adapter.GattServer;
            server.Callback.OnDescriptorReadRequest(this, 2, 0, server.Find(characteristicUuid).GetDescriptor(UUID.FromString(uuid)));
            return LastResponse;
        }

        public void WriteDescriptor(string characteristicUuid, string uuid, byte[] value)
        {
            var server = adapter.GattServer;
            server.Callback.OnDescriptorWriteRequest(this, 3, server.Find(characteristicUuid).GetDescriptor(UUID.FromString(uuid)), false, true, 0, value);
        }
    }

    public sealed class BluetoothHidDeviceAppSdpSettings : Java.Lang.Object
    {
        /// <summary>
        /// Only the descriptors are kept. The name, description, provider and subclass are dropped,
        /// whereas the Android class keeps them and returns them from its getters.
        /// </summary>
        public BluetoothHidDeviceAppSdpSettings(string name, string description, string provider, sbyte subclass, byte[] descriptors)
        {
            Descriptors = descriptors;
        }
        public byte[] Descriptors { get; }
    }

    public sealed class BluetoothHidDeviceAppQosSettings : Java.Lang.Object
    {
        public BluetoothHidDeviceAppQosSettings(HidDeviceAppQosSettingsServiceType serviceType, int tokenRate, int tokenBucketSize, int peakBandwidth, int latency, int delayVariation) { }
    }

    public sealed class BluetoothHidDevice : Java.Lang.Object, IBluetoothProfile
    {
        readonly BluetoothAdapter adapter;
        internal BluetoothHidDevice(BluetoothAdapter adapter) { this.adapter = adapter; }

        internal Callback AppCallback { get; private set; }
        /// <summary>The SDP settings of the registered app, descriptor included.</summary>
        public BluetoothHidDeviceAppSdpSettings Sdp { get; private set; }

        /// <summary>
        /// Both QoS settings are ignored. The app-status callback goes through the given executor,
        /// so it runs whenever that executor runs it.
        /// </summary>
        public bool RegisterApp(BluetoothHidDeviceAppSdpSettings sdp, BluetoothHidDeviceAppQosSettings inQos, BluetoothHidDeviceAppQosSettings outQos, Java.Util.Concurrent.IExecutor executor, Callback callback)
        {
            Sdp = sdp;
            AppCallback = callback;
            executor.Execute(() => callback.OnAppStatusChanged(null, true));
            return true;
        }

        public bool UnregisterApp()
        {
            var callback = AppCallback;
            AppCallback = null;
            callback?.OnAppStatusChanged(null, false);
            return true;
        }

        public bool Connect(BluetoothDevice device)
        {
            if (AppCallback == null || !device.Answers || device.BondState != Bond.Bonded) return false;
            ConnectFrom(device);
            return true;
        }

        internal void ConnectFrom(BluetoothDevice device)
        {
            if (AppCallback == null || !device.Answers) return;
            device.HidState = ProfileState.Connecting;
            AppCallback.OnConnectionStateChanged(device, ProfileState.Connecting);
            device.HidState = ProfileState.Connected;
            AppCallback.OnConnectionStateChanged(device, ProfileState.Connected);
        }

        public bool Disconnect(BluetoothDevice device)
        {
            device.HidState = ProfileState.Disconnecting;
            AppCallback?.OnConnectionStateChanged(device, ProfileState.Disconnecting);
            device.HidState = ProfileState.Disconnected;
            AppCallback?.OnConnectionStateChanged(device, ProfileState.Disconnected);
            return true;
        }

        public bool SendReport(BluetoothDevice device, int id, byte[] data)
        {
            if (device == null || device.HidState != ProfileState.Connected) return false;
            device.Reports.Add((id, data.ToArray()));
            return true;
        }

        public bool ReplyReport(BluetoothDevice device, sbyte type, sbyte id, byte[] data)
        {
            device.Replies.Add((id, data.ToArray()));
            return true;
        }

        public bool ReportError(BluetoothDevice device, sbyte error)
        {
            device.Errors.Add(error);
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnConnectionStateChanged(BluetoothDevice device, ProfileState state) { }
            public virtual void OnAppStatusChanged(BluetoothDevice pluggedDevice, bool registered) { }
            public virtual void OnGetReport(BluetoothDevice device, sbyte type, sbyte id, int bufferSize) { }
        }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        /// <summary>
        /// The UUID and service type are discarded, unlike Android, whose service reports both back
        /// through its getters.
        /// </summary>
        public BluetoothGattService(UUID uuid, GattServiceType type) { }
        public List<BluetoothGattCharacteristic> Characteristics { get; } = new();
        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            Characteristics.Add(characteristic);
            return true;
        }
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly List<BluetoothGattDescriptor> descriptors = new();
        /// <summary>
        /// Properties and permissions are discarded, unlike Android, which keeps them. Only the
        /// UUID survives, and that is what BluetoothGattServer.Find matches on.
        /// </summary>
        public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions) { Uuid = uuid; }
        public UUID Uuid { get; }
        public byte[] Value { get; private set; }
        public bool SetValue(byte[] value) { Value = value; return true; }
        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            descriptor.Characteristic = this;
            descriptors.Add(descriptor);
            return true;
        }
        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        public static IList<byte> EnableNotificationValue { get; } = new byte[] { 1, 0 };
        public static IList<byte> DisableNotificationValue { get; } = new byte[] { 0, 0 };

        byte[] value;
        public BluetoothGattDescriptor(UUID uuid, GattPermission permissions) { Uuid = uuid; }
        public UUID Uuid { get; }
        public BluetoothGattCharacteristic Characteristic { get; internal set; }
        public byte[] GetValue() => value;
        public bool SetValue(byte[] value) { this.value = value; return true; }
    }

    public sealed class BluetoothGattServer : Java.Lang.Object
    {
        readonly List<BluetoothGattService> services = new();
        internal BluetoothGattServer(BluetoothGattServerCallback callback) { Callback = callback; }
        internal BluetoothGattServerCallback Callback { get; }

        public bool AddService(BluetoothGattService service)
        {
            services.Add(service);
            return true;
        }

        internal BluetoothGattCharacteristic Find(string uuid) =>
            services.SelectMany(s => s.Characteristics).First(c => c.Uuid.Equals(UUID.FromString(uuid)));

        public bool SendResponse(BluetoothDevice device, int requestId, GattStatus status, int offset, byte[] value)
        {
            device.LastResponse = value;
            return true;
        }

        public bool NotifyCharacteristicChanged(BluetoothDevice device, BluetoothGattCharacteristic characteristic, bool confirm)
        {
            if (device.GattState != ProfileState.Connected) return false;
            device.Reports.Add((0, characteristic.Value.ToArray()));
            return true;
        }
    }

    public abstract class BluetoothGattServerCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothDevice device, ProfileState status, ProfileState newState) { }
        public virtual void OnCharacteristicReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnDescriptorReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattDescriptor descriptor) { }
        public virtual void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value) { }
        public virtual void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value) { }
    }
}
