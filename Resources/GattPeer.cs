using Android.Bluetooth;
using CommunityToolkit.Mvvm.Messaging;
using Java.Util;

namespace App.Resources;

/// <summary>
/// HID over Bluetooth LE (the legacy connection): the phone's GATT server (Server) with the HID
/// service, the computers connected to it and whether each turned notifications on.
/// </summary>
class GattPeer
{
    const string HidService = "00001812-0000-1000-8000-00805f9b34fb";
    internal const string Report = "00002a4d-0000-1000-8000-00805f9b34fb";
    internal const string ReportMap = "00002a4b-0000-1000-8000-00805f9b34fb";
    internal const string HidInformation = "00002a4a-0000-1000-8000-00805f9b34fb";
    internal const string ReportReference = "00002908-0000-1000-8000-00805f9b34fb";
    internal const string ClientConfiguration = "00002902-0000-1000-8000-00805f9b34fb";

    readonly DeviceManagerBase manager;
    readonly HashSet<string> notifying = new();
    BluetoothGattCharacteristic report;

    public GattPeer(DeviceManagerBase manager) { this.manager = manager; }

    public BluetoothGattServer Server { get; private set; }

    /// <summary>Opens the GATT server with the HID service, once.</summary>
    public void Open()
    {
        if (Server != null) return;
        report = new BluetoothGattCharacteristic(UUID.FromString(Report), GattProperty.Read | GattProperty.Notify, GattPermission.Read);
        report.AddDescriptor(new BluetoothGattDescriptor(UUID.FromString(ReportReference), GattPermission.Read));
        report.AddDescriptor(new BluetoothGattDescriptor(UUID.FromString(ClientConfiguration), GattPermission.Read | GattPermission.Write));
        var service = new BluetoothGattService(UUID.FromString(HidService), GattServiceType.Primary);
        service.AddCharacteristic(report);
        service.AddCharacteristic(new BluetoothGattCharacteristic(UUID.FromString(ReportMap), GattProperty.Read, GattPermission.Read));
        service.AddCharacteristic(new BluetoothGattCharacteristic(UUID.FromString(HidInformation), GattProperty.Read, GattPermission.Read));
        Server = new BluetoothManager().OpenGattServer(PV.Instance, new GattServerCallback(this, manager));
        Server.AddService(service);
    }

    /// <summary>A computer connected: it is listed as a connected Bluetooth LE device.</summary>
    public void OnDeviceConnected(BluetoothDevice device)
    {
        var discovered = manager.GetOrAddDevice(device, ConnectionMode.Item1);
        if (discovered.IsConnected) return;
        discovered.ConnectionMode = ConnectionMode.Item1;
        discovered.zt |= Quality.Item1;
        discovered.LinkState = Alignment.Item2;
        manager.Notify(discovered);
        WeakReferenceMessenger.Default.Send(new DeviceStatusMessage(ErrorKind.Item98));
    }

    public void OnDeviceDisconnected(BluetoothDevice device)
    {
        StopNotifying(device);
        var discovered = manager.FindDeviceByName(device.Address);
        if (discovered == null) return;
        discovered.zt &= ~Quality.Item1;
        discovered.LinkState = Alignment.Item0;
        WeakReferenceMessenger.Default.Send(new DeviceStatusMessage(ErrorKind.Item98));
    }

    /// <summary>Whether this computer turned notifications of the report on.</summary>
    public bool IsNotifying(BluetoothDevice device) => notifying.Contains(device.Address);

    public void StartNotifying(BluetoothDevice device) => notifying.Add(device.Address);

    public void StopNotifying(BluetoothDevice device) => notifying.Remove(device.Address);

    /// <summary>Sends a report to the computer as a notification, when it turned them on.</summary>
    public void Send(BluetoothDevice device, byte[] data)
    {
        if (Server == null || !IsNotifying(device)) return;
        report.SetValue(data);
        Server.NotifyCharacteristicChanged(device, report, false);
    }
}
