/*
 * Drives the device list and the device manager against the fake radio. Computers are added in the
 * start callback before launch; scanning and pull-to-refresh then change the list, and the HID
 * link or the Bluetooth LE fallback carries reports. Tests read both the page's list and
 * DeviceManagerBase.Instance, and they assert on the reports the fake computer received.
 */
using Android.Bluetooth;
using App.Resources;

namespace App.Tests;

public class DeviceListTests
{
    /// <summary>
    /// The scan toggle is the only image button in the page's title view.
    /// </summary>
    static ImageButton ScanToggle(Page page) => AppHost.All<ImageButton>((Element)Shell.GetTitleView(page)).Single();

    /// <summary>
    /// Runs the refresh view's command directly in place of a pull gesture.
    /// </summary>
    static void PullToRefresh(Page page) => AppHost.All<RefreshView>(page).Single().Command.Execute(null);

    [Fact]
    public void ListShowsBondedScannedAndConnectedComputers()
    {
        BluetoothDevice desk = null, laptop = null;
        var host = AppHost.Start(radio =>
        {
            desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true);
            laptop = radio.AddComputer("Laptop", "AA:00:00:00:00:02");
        });
        var page = (DevicePage2)host.Page;

        // Before any scan, only the bonded computer is listed.
        Assert.Equal(new[] { "Desk" }, page.Devices.Select(d => d.Name));
        Assert.Equal(Quality.Item2, page.Devices[0].Quality);

        host.Click(ScanToggle(page));
        Assert.True(host.Radio.IsDiscovering);
        Assert.Equal(new[] { "Desk", "Laptop" }, page.Devices.Select(d => d.Name));

        host.Click(ScanToggle(page));
        Assert.False(host.Radio.IsDiscovering);
        // With the HID profile, a refresh after scanning stops keeps the scanned laptop, so the
        // count stays 2.
        PullToRefresh(page);
        Assert.Equal(2, page.Devices.Count);

        laptop.ConnectHid();
        var connected = page.Devices.Single(d => d.Name == "Laptop");
        Assert.Equal(Quality.Item3, connected.Quality);
        Assert.Equal(ConnectionState.Connected, connected.State);

        // The keyboard report goes out under report id 1, which is the id the check below filters
        // on.
        connected.SendKeyboardReport(new byte[] { 2, 0, 4, 0, 0, 0, 0, 0 });
        Assert.Equal(new byte[] { 2, 0, 4, 0, 0, 0, 0, 0 }, laptop.Reports.Single(r => r.Id == 1).Data);
    }

    [Fact]
    public void HidProfileRegistersTheDescriptorAndFollowsTheLink()
    {
        BluetoothDevice desk = null;
        var host = AppHost.Start(radio => desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true));
        var manager = DeviceManagerBase.Instance;

        Assert.True(manager.IsEnabled);
        Assert.True(manager.IsVisible);
        // The registered SDP record holds the same descriptor array, not an equal copy.
        Assert.Same(HidConfiguration.HidReportDescriptor, host.Radio.HidProxy.Sdp.Descriptors);

        var device = manager.Devices.Single();
        var states = new List<Alignment>();
        device.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(device.LinkState)) states.Add(device.LinkState); };
        device.Connect();
        Assert.Equal(new[] { Alignment.Item1, Alignment.Item2 }, states);
        Assert.True(device.IsAuthenticated);

        var page = host.OpenDevice("Desk");
        // The third title-view button opens the device settings, and the first button there ends
        // the link. Two more link states follow, and the device is no longer connected or visible.
        host.Click(AppHost.All<ImageButton>((Element)Shell.GetTitleView(page)).ElementAt(2));
        host.Click(AppHost.All<Button>(Assert.IsType<DeviceSettingPage>(host.Page)).First());
        Assert.Equal(new[] { Alignment.Item1, Alignment.Item2, Alignment.Item3, Alignment.Item0 }, states);
        Assert.False(device.IsConnected);
        Assert.False(manager.IsVisible);
    }

    [Fact]
    public void GetReportAnswersKnownInputReportsAndErrorsOtherwise()
    {
        BluetoothDevice desk = null;
        AppHost.Start(radio => desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true));
        desk.ConnectHid();
        // Sends one mouse report so the computer has an input report to ask for.
        DeviceManagerBase.Instance.Devices.Single().SendMouseReport(new byte[] { 1, 5, 251, 0 });

        // The call with 1, 2 is answered with that stored mouse report; the other two calls get
        // errors, listed as 3 then 2.
        desk.GetReport(1, 2);
        desk.GetReport(2, 1);
        desk.GetReport(1, 9);

        Assert.Equal(new byte[] { 1, 5, 251, 0 }, desk.Replies.Single().Data);
        Assert.Equal(new[] { 3, 2 }, desk.Errors);
    }

    [Fact]
    public void WithoutTheHidProfileDevicesUseBluetoothLeAndRefreshDropsTheUnbonded()
    {
        var host = AppHost.Start(radio =>
        {
            radio.HidDeviceSupported = false;
            radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true);
            radio.AddComputer("Laptop", "AA:00:00:00:00:02");
        });
        var manager = DeviceManagerBase.Instance;

        // Without HID device support, the manager reports disabled and opens a GATT server
        // instead, and the bonded computer gets connection mode Item1.
        Assert.False(manager.IsEnabled);
        Assert.NotNull(manager.Gatt.Server);
        Assert.Equal(ConnectionMode.Item1, manager.Devices.Single().ConnectionMode);

        host.Click(ScanToggle(host.Page));
        Assert.Equal(2, manager.Devices.Count);
        // Unlike the HID case, a refresh here drops the scanned unbonded laptop.
        PullToRefresh(host.Page);
        Assert.Equal(new[] { "Desk" }, manager.Devices.Select(d => d.Name));
    }

    [Fact]
    public void VisitsAreCountedAcrossStartsAndResetTheListAfterTwoDays()
    {
        var host = AppHost.Start(radio =>
        {
            radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true);
            radio.AddComputer("Laptop", "AA:00:00:00:00:02");
        });
        // The start and the restart each count one visit to the list, giving 2.
        host.Restart();
        var settings = DataSourceRegistry.Instance;
        Assert.Equal(2, settings.DeviceListPageInvokCount);

        // A count of 5 and a first visit backdated by three days make the next return to the list
        // reset it. The scanned laptop goes, the count drops to 0, and the first-visit time
        // becomes now.
        settings.DeviceListPageInvokCount = 5;
        settings.DeviceListPageFirstTimeDilayInvokHappendBefor = DateTime.Now.AddDays(-3).Ticks.ToString();
        host.Click(ScanToggle(host.Page));
        host.Click(ScanToggle(host.Page));
        Assert.Equal(2, DeviceManagerBase.Instance.Devices.Count);
        host.Go("//tools");
        host.Go("//devices");
        Assert.Equal(new[] { "Desk" }, DeviceManagerBase.Instance.Devices.Select(d => d.Name));
        Assert.Equal(0, settings.DeviceListPageInvokCount);
        Assert.True(new DateTime(long.Parse(settings.DeviceListPageFirstTimeDilayInvokHappendBefor)) > DateTime.Now.AddMinutes(-1));
    }
}
