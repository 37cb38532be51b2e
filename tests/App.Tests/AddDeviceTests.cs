/*
 * Each test starts the app through AppHost with its own simulated radio setup, then drives the
 * add-device wizard or the reconnect screen by clicking controls found with AppHost.All and
 * letting time pass with host.Wait. It then checks which page is shown, which device is selected
 * and authenticated, and what errors the looper caught. OpenWizard is the shared path into the
 * wizard, and the device type index it gets decides which pair or connect control the wizard
 * shows.
 */
using Android.Bluetooth;
using App.Resources;

namespace App.Tests;

public class AddDeviceTests
{
    /// <summary>
    /// Clicks the page's only button, picks the device type by its index in the wizard's only
    /// Picker, then presses the header's only ImageButton; each Single throws if the UI holds more
    /// or fewer than one.
    /// </summary>
    static AddDevicePage OpenWizard(AppHost host, int type)
    {
        host.Click(AppHost.All<Button>(host.Page).Single());
        var wizard = (AddDevicePage)host.Page;
        AppHost.All<Picker>(wizard).Single().SelectedIndex = type;
        host.Click(AppHost.All<ImageButton>(AppHost.All<AddDeviceHeaderControl>(wizard).Single()).Single());
        return wizard;
    }

    [Fact]
    public void NewNormalComputerIsPairedConnectedAndOpened()
    {
        var host = AppHost.Start(radio => radio.AddComputer("Laptop", "AA:00:00:00:00:02"));

        var wizard = OpenWizard(host, 0);
        Assert.Single(AppHost.All<NormalDevicePairControl>(wizard));
        host.Wait(1);
        Assert.Single(AppHost.All<NormalDeviceConnectControl>(wizard));
        host.Wait(1);

        var page = Assert.IsType<DevicePage>(host.Page);
        Assert.Empty(host.Shell.Navigation.ModalStack);
        Assert.Equal("Laptop", DeviceManagerBase.Instance.SelectedDevice.Name);
        Assert.True(DeviceManagerBase.Instance.SelectedDevice.IsAuthenticated);
        Assert.Empty(host.Looper.Errors);
    }

    [Fact]
    public void LegacyTypeScansForANewComputerAndConnectsIt()
    {
        var host = AppHost.Start(radio => radio.AddComputer("Printer", "AA:00:00:00:00:09"));

        var wizard = OpenWizard(host, 4);
        Assert.True(host.Radio.IsDiscovering);
        host.Wait(3);
        var laptop = host.Radio.AddComputer("Laptop", "AA:00:00:00:00:02");
        host.Wait(1);

        Assert.Same(laptop, DeviceManagerBase.Instance.SelectedDevice.Device);
        host.Wait(1);
        Assert.True(DeviceManagerBase.Instance.SelectedDevice.IsAuthenticated);
        Assert.Empty(AppHost.All<AddDeviceHeaderControl>(wizard));
    }

    [Fact]
    public void LegacyControlTakenOffItsPageStillEndsWhenTheComputerAuthenticates()
    {
        var host = AppHost.Start();
        var control = AppHost.All<LegacyDeviceConnectControl>(OpenWizard(host, 4)).Single();
        ((Layout)control.Parent).Children.Remove(control);
        host.Radio.AddComputer("Laptop", "AA:00:00:00:00:02");
        host.Wait(2);

        Assert.True(DeviceManagerBase.Instance.SelectedDevice.IsAuthenticated);
        Assert.DoesNotContain(host.Looper.Errors, e => e is NullReferenceException);
    }

    [Fact]
    public void ReconnectCountdownRunsOutForAComputerThatNeverAnswers()
    {
        var host = AppHost.Start(radio => radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true).Answers = false);
        var list = AppHost.All<CollectionView>(host.Page).Single();
        list.SelectedItem = DeviceManagerBase.Instance.Devices.Single();
        host.Looper.RunPending();

        var connect = Assert.IsType<ConnectDevicePage>(host.Page);
        var labels = AppHost.All<Label>(AppHost.All<NormalDeviceConnectControl>(connect).Single()).ToList();
        // After 60 seconds of the 120-second countdown, the label ends in the 60 seconds left; 61
        // more seconds run it out.
        host.Wait(60);
        Assert.EndsWith("60)", labels[0].Text);
        host.Wait(61);

        Assert.Equal("[9]Desk", labels[0].Text);
        Assert.Contains("[14]", labels[1].FormattedText.Spans.Select(s => s.Text));
        Assert.IsType<ConnectDevicePage>(host.Page);
    }
}
