/*
 * Starts a connection to a discovered device, then checks once a second for up to 120 seconds
 * until the device manager reports it connected, showing a countdown meanwhile. On success it
 * makes the found device the selected one and appends a connect control to the parent layout,
 * passing along the device that was selected before. On timeout it shows a failure text. Refresh
 * sets a flag that ends the checks at the next tick.
 */
using Microsoft.Maui.Dispatching;

namespace App.Resources;

public partial class ScanPairNormalDeviceControl : StackLayout, IRefreshable
{
    private IEventSink wizard;
    private bool stopped;

    private DeviceManagerBase DeviceManager => DeviceManagerBase.Instance;

    public ScanPairNormalDeviceControl(IEventSink wizard, DiscoveredDevice dev)
    {
        InitializeComponent();
        this.wizard = wizard;
        txtRow1.Text = dev.Name + EmbeddedStringTable.Instance[16];
        InitializeDone(dev);
    }

    private void InitializeDone(DiscoveredDevice dev)
    {
        txtRow2.Text = EmbeddedStringTable.Instance[17];
        dev.Connect();
        // Each unconnected tick takes one second off, so the 120th tick reaches zero and shows the
        // failure text.
        long ticksWaiting = TimeSpan.FromSeconds(120).Ticks;
        Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
        {
            // Set by Refresh, and returning false ends the repeating timer.
            if (stopped) return false;
            // The lookup passes the device's id, not its display name.
            DiscoveredDevice device = DeviceManager.FindDeviceByName(dev.DeviceId);
            if (device == null || !device.IsConnected)
            {
                ticksWaiting -= TimeSpan.FromSeconds(1).Ticks;
                if (ticksWaiting > 0)
                {
                    txtRow2.Text = $"{EmbeddedStringTable.Instance[19]}{TimeSpan.FromTicks(ticksWaiting).TotalSeconds})";
                    return true;
                }

                txtRow2.Text = EmbeddedStringTable.Instance[20] + dev.Name;
                return false;
            }

            txtRow2.Text = dev.Name + EmbeddedStringTable.Instance[18];
            DiscoveredDevice old = DeviceManager.SelectedDevice;
            DeviceManager.SelectedDevice = device;
            NormalDeviceConnectControl cr = new NormalDeviceConnectControl(wizard, true, dev.Alias, old);
            ((Layout)Parent).Children.Add(cr);
            return false;
        });
    }

    public void Refresh()
    {
        stopped = true;
    }
}
