/*
 * Checks the Bluetooth LE path. With HID device support off, a bonded computer connects over GATT,
 * reads the HID service characteristics and descriptors, and receives key reports as notifications
 * once it writes the client configuration. The last test opens the same GATT server in legacy mode
 * while HID is supported.
 */
using Android.Bluetooth;
using App.Resources;

namespace App.Tests;

public class GattTests
{
    /// <summary>
    /// GATT UUIDs of the HID report characteristic and of its client characteristic configuration
    /// descriptor.
    /// </summary>
    const string Report = "00002a4d-0000-1000-8000-00805f9b34fb";
    const string ClientConfiguration = "00002902-0000-1000-8000-00805f9b34fb";

    [Fact]
    public void ComputerOnBluetoothLeReadsTheServiceAndGetsKeysAsNotifications()
    {
        BluetoothDevice old = null;
        var host = AppHost.Start(radio =>
        {
            radio.HidDeviceSupported = false;
            old = radio.AddComputer("Old", "AA:00:00:00:00:03", bonded: true);
        });

        old.ConnectGatt();
        var device = DeviceManagerBase.Instance.Devices.Single();
        Assert.True(device.IsAuthenticated);
        // The report map is read in two pieces, the first 100 bytes and then from offset 100, and
        // together they equal the descriptor.
        var map = old.ReadCharacteristic("00002a4b-0000-1000-8000-00805f9b34fb").Take(100)
            .Concat(old.ReadCharacteristic("00002a4b-0000-1000-8000-00805f9b34fb", 100));
        Assert.Equal(HidConfiguration.HidReportDescriptor, map);
        Assert.Equal(new byte[] { 0x11, 0x01, 0x00, 0x03 }, old.ReadCharacteristic("00002a4a-0000-1000-8000-00805f9b34fb"));
        // Writing 1, 0 turns notifications on, so the tap below yields a press report and an
        // all-zero release.
        old.WriteDescriptor(Report, ClientConfiguration, new byte[] { 1, 0 });

        var page = host.OpenDevice("Old");
        var up = AppHost.Key(host.ShowKeyboard(page), KeyCode.Item82);
        host.Tap(up);
        Assert.Equal(new[] { new byte[] { 0, 0, 82, 0, 0, 0, 0, 0 }, new byte[8] }, old.Reports.Select(r => r.Data));

        // After 0, 0 is written, another tap adds no reports and the count stays 2.
        old.WriteDescriptor(Report, ClientConfiguration, new byte[] { 0, 0 });
        host.Tap(up);
        Assert.Equal(2, old.Reports.Count);
    }

    [Fact]
    public void ReadsPastTheMapAndDescriptorsAnswerTheirOwnValues()
    {
        BluetoothDevice old = null;
        AppHost.Start(radio =>
        {
            radio.HidDeviceSupported = false;
            old = radio.AddComputer("Old", "AA:00:00:00:00:03", bonded: true);
        });
        old.ConnectGatt();

        // A read at an offset equal to the descriptor length returns null, not an empty array.
        Assert.Null(old.ReadCharacteristic("00002a4b-0000-1000-8000-00805f9b34fb", HidConfiguration.HidReportDescriptor.Length));
        Assert.Empty(old.ReadCharacteristic(Report));
        Assert.Equal(new byte[] { 0, 1 }, old.ReadDescriptor(Report, "00002908-0000-1000-8000-00805f9b34fb"));
        Assert.Empty(old.ReadDescriptor(Report, ClientConfiguration));
        old.WriteDescriptor(Report, ClientConfiguration, new byte[] { 1, 0 });
        Assert.Equal(new byte[] { 1, 0 }, old.ReadDescriptor(Report, ClientConfiguration));
    }

    [Fact]
    public void LegacyModeOpensTheGattServerBesideTheHidProfile()
    {
        AppHost.Start(radio => radio.AddComputer("Old", "AA:00:00:00:00:03"));
        var manager = DeviceManagerBase.Instance;
        manager.StartScan();
        var device = manager.Devices.Single();
        // Setting mode Item1 opens no GATT server by itself; Connect opens it and also bonds the
        // unbonded computer.
        device.ConnectionMode = ConnectionMode.Item1;
        Assert.Null(manager.Gatt.Server);

        device.Connect();
        Assert.NotNull(manager.Gatt.Server);
        Assert.Equal(Bond.Bonded, device.Device.BondState);
        device.Device.ConnectGatt();
        Assert.True(device.IsAuthenticated);
    }
}
