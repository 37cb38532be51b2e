using System.Collections.ObjectModel;
using Android.Bluetooth;
using Android.Companion;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;

namespace App.Resources;

/// <summary>
/// The app's one device manager (HidDeviceManager calls it its host): the list of computers, the
/// selected one, scanning, and the Bluetooth broadcasts ReceiverForwarder hands it. It runs the
/// HID device profile through HidDeviceManager and Bluetooth LE HID through GattPeer.
/// </summary>
public class DeviceManagerBase : IIntentReceiver
{
    Action<DiscoveredDevice> subscriber;

    public static DeviceManagerBase Instance { get; private set; }

    public DeviceManagerBase()
    {
        Instance = this;
        var filter = new IntentFilter();
        filter.AddAction(BluetoothDevice.ActionFound);
        filter.AddAction(BluetoothDevice.ActionBondStateChanged);
        PV.Instance.RegisterReceiver(new ReceiverForwarder(this), filter);
        Gatt = new GattPeer(this);
        Hid = new HidDeviceManager(this);
        if (!IsEnabled) Gatt.Open();
        foreach (var device in Adapter.BondedDevices) GetOrAddDevice(device, null);
    }

    BluetoothAdapter Adapter => PV.Instance.Adapter;

    internal HidDeviceManager Hid { get; }
    internal GattPeer Gatt { get; }

    public ObservableCollection<DiscoveredDevice> Devices { get; } = new();

    public DiscoveredDevice SelectedDevice { get; set; }

    /// <summary>Whether the HID app is registered, so computers can connect to the phone.</summary>
    public bool IsVisible { get; set; }

    public bool IsReady => IsEnabled && IsVisible;

    /// <summary>Bluetooth is on.</summary>
    public bool IsPaired => Adapter.IsEnabled;

    /// <summary>The HID device profile is there (Android 9 and later, and the phone offers it).</summary>
    public bool IsEnabled => Hid.IsAppRegistered && Adapter.HidDeviceSupported;

    /// <summary>Bluetooth is on and the HID app is registered, so a connection can be tried.</summary>
    public bool IsConnecting => IsPaired && (IsVisible || !IsEnabled);

    /// <summary>The scan switch of the device list.</summary>
    public bool IsScanning { get; set; }

    public bool IsSelected => SelectedDevice != null;

    public string DisplayTitle => Adapter.Name;

    public string Identifier => Adapter.Address;

    public void StartScan() => Adapter.StartDiscovery();

    public void StopScan() => Adapter.CancelDiscovery();

    /// <summary>The device that wraps this BluetoothDevice, added to the list when new.</summary>
    public DiscoveredDevice GetOrAddDevice(BluetoothDevice device, ConnectionMode? mode)
    {
        var found = FindDeviceByName(device.Address);
        if (found != null) return found;
        found = new DiscoveredDevice(device, mode ?? (IsEnabled ? ConnectionMode.Item3 : ConnectionMode.Item1));
        Devices.Add(found);
        return found;
    }

    /// <summary>Finds a device by its id (address) or, failing that, by its name.</summary>
    public DiscoveredDevice FindDeviceByName(string name) =>
        Devices.FirstOrDefault(d => d.DeviceId == name) ?? Devices.FirstOrDefault(d => d.Name == name);

    /// <summary>
    /// Hands the callback each computer that bonds, or connects over Bluetooth LE, from now on. On Android 8 and later
    /// the system's companion chooser is opened too, so the user can pick a computer near by.
    /// </summary>
    public void Subscribe(Action<DiscoveredDevice> callback)
    {
        subscriber = callback;
        if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            new CompanionDeviceManager().Associate(new AssociationRequest(), new CompanionCallback(PV.Instance), null);
    }

    internal void Notify(DiscoveredDevice device) => subscriber?.Invoke(device);

    /// <summary>Drops the devices that are neither bonded nor connected.</summary>
    public void RemoveInactiveDevices()
    {
        foreach (var device in Devices.Where(d => !d.IsConnected && d.Device.BondState != Bond.Bonded).ToList())
            Devices.Remove(device);
    }

    /// <summary>Starts the list over from the bonded devices.</summary>
    public void Reset()
    {
        SelectedDevice = null;
        Devices.Clear();
        foreach (var device in Adapter.BondedDevices) GetOrAddDevice(device, null);
    }

    /// <summary>Registers the HID app anew, so a stuck connection can start over.</summary>
    public void ResetState()
    {
        Hid.UnregisterHidApp();
        Hid.RegisterHidApp();
    }

    public void ShowDialog(string text, Direction duration, string action, ViewState kind) =>
        PV.Instance.ShowDialog(text, duration, action, kind);

    /// <summary>Lets the user pick a file of the given types, copies it into the stream and answers its name, or "" when none was picked.</summary>
    public async Task<string> UploadFile(List<string> fileTypes, Stream stream)
    {
        var picked = await DocumentPicker.PickAsync(fileTypes);
        if (picked == null) return "";
        await stream.WriteAsync(picked.Value.Content);
        return picked.Value.Name;
    }

    public void SetKeepAwake(bool keepAwake)
    {
        if (keepAwake) PV.Instance.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        else PV.Instance.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
    }

    /// <summary>Bluetooth broadcasts: a device found by a scan, a bond that changed.</summary>
    public void OnReceive(Context context, Intent intent)
    {
        var device = intent.GetParcelableExtra<BluetoothDevice>(BluetoothDevice.ExtraDevice);
        if (device == null) return;
        var discovered = GetOrAddDevice(device, null);
        switch (intent.Action)
        {
            case BluetoothDevice.ActionBondStateChanged:
                if (device.BondState == Bond.Bonded)
                {
                    discovered.zt |= Quality.Item2;
                    Notify(discovered);
                }
                else
                {
                    discovered.zt &= ~Quality.Item2;
                }
                break;
        }
    }
}
