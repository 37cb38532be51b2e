using Android.Bluetooth;
using CommunityToolkit.Mvvm.Messaging;

namespace App.Resources;

partial class HidDeviceManager
{
    /// <summary>Connects to a bonded computer over the HID device profile.</summary>
    public bool Connect(BluetoothDevice device) => hidDevice?.Connect(device) ?? false;

    /// <summary>Tells the pages that the state changed.</summary>
    void nU() => WeakReferenceMessenger.Default.Send(new DeviceStatusMessage(ErrorKind.Item98));
}
