using Android.Bluetooth;
using Android.Hardware;

namespace App.Resources;

/// <summary>The state of a device's link, as the HID device profile reports it (the order of Alignment).</summary>
public enum ConnectionState
{
    Disconnected, Connecting, Connected, Disconnecting
}

/// <summary>The settings the app keeps for a device: LayoutId, the id of its keyboard layout.</summary>
public class DeviceSettings
{
    public string LayoutId { get; set; } = "1";
}

/// <summary>
/// A computer the phone knows, wrapping its BluetoothDevice (Device). ConnectionMode Item3 talks to it
/// through the HID device profile, Item1 through the phone's GATT server (Bluetooth LE HID).
/// zt holds flags: Item1 connected, Item2 bonded; LinkState is the state of the link.
/// </summary>
public class DiscoveredDevice : ObservableBase, ISensorEventListener
{
    Quality quality;
    Alignment alignment;
    ConnectionMode connectionMode;
    bool airMouse;
    int airSpeed;
    byte mouseButtons;

    public DiscoveredDevice(BluetoothDevice device, ConnectionMode mode)
    {
        Device = device;
        connectionMode = mode;
        if (device.BondState == Bond.Bonded) quality = Quality.Item2;
    }

    DeviceManagerBase Manager => DeviceManagerBase.Instance;

    public BluetoothDevice Device { get; }

    public string Name => Device.Name;
    public string tpZ => Name;

    /// <summary>The device's Bluetooth address, the key every lookup uses.</summary>
    public string DeviceId => Device.Address;

    public string Alias
    {
        get => Device.Alias;
        set
        {
            Device.Alias = value;
            OnPropertyChanged();
        }
    }

    public ConnectionMode ConnectionMode
    {
        get => connectionMode;
        set => SetProperty(ref connectionMode, value, nameof(ConnectionMode), null);
    }

    public Quality zt
    {
        get => quality;
        set => SetProperty(ref quality, value, nameof(zt), () => OnPropertyChanged(nameof(Quality)));
    }

    public Quality Quality => zt;

    public Alignment LinkState
    {
        get => alignment;
        set => SetProperty(ref alignment, value, nameof(LinkState), () => OnPropertyChanged(nameof(State)));
    }

    public ConnectionState State => (ConnectionState)LinkState;

    public bool IsConnected => zt.HasFlag(Quality.Item1);
    public bool IsAuthenticated => IsConnected && Device.BondState == Bond.Bonded;

    public DeviceSettings Settings { get; } = new DeviceSettings();

    /// <summary>Whether the device page shows the air mouse.</summary>
    public bool AirMouseEnabled
    {
        get => airMouse;
        set => SetProperty(ref airMouse, value, nameof(AirMouseEnabled), null);
    }

    /// <summary>Pairs with the computer and connects to it on its profile.</summary>
    public void Connect()
    {
        if (ConnectionMode == ConnectionMode.Item1 || !Manager.IsEnabled)
        {
            Manager.Gatt.Open();
            if (Device.BondState != Bond.Bonded) Device.CreateBond();
            return;
        }
        Manager.Hid.PairDevice(Device);
        if (Device.BondState == Bond.Bonded && !IsConnected) Manager.Hid.Connect(Device);
    }

    public void SendKeyboardReport(byte[] report)
    {
        if (ConnectionMode == ConnectionMode.Item1) Manager.Gatt.Send(Device, report);
        else Manager.Hid.SendKeyboardReport(Device, report);
    }

    public void SendMouseReport(byte[] report)
    {
        mouseButtons = report[0];
        if (ConnectionMode == ConnectionMode.Item1) Manager.Gatt.Send(Device, report);
        else Manager.Hid.SendMouseReport(Device, report);
    }

    /// <summary>Starts listening to the phone's gyroscope for the air mouse.</summary>
    public void StartAirMouse()
    {
        SensorManager.UnregisterListener(this);
        SensorManager.RegisterListener(this, (int)SensorType.Item4);
    }

    /// <summary>Stops listening to the gyroscope.</summary>
    public void StopAirMouse()
    {
        StopMoving();
        SensorManager.UnregisterListener(this);
    }

    /// <summary>Turns the phone's motion into pointer moves at the given speed until StopMoving.</summary>
    public void StartMoving(int speed) => airSpeed = speed;

    public void StopMoving() => airSpeed = 0;

    /// <summary>
    /// Turning the phone about its vertical axis (values[2], rad/s) moves the pointer across and
    /// tilting it (values[0]) moves it up and down, scaled by the speed: one rad/s at speed 250
    /// moves 5 steps per reading. Each step is clamped to a signed byte. The buttons are those the
    /// last mouse report held, so a held button drags.
    /// </summary>
    public void OnSensorChanged(SensorEvent e)
    {
        if (airSpeed == 0 || e.Values.Count < 3) return;
        int dx = Math.Clamp((int)(-e.Values[2] * airSpeed / 50), -127, 127);
        int dy = Math.Clamp((int)(-e.Values[0] * airSpeed / 50), -127, 127);
        SendMouseReport(new byte[] { mouseButtons, (byte)dx, (byte)dy, 0 });
    }
}
