using Microsoft.Maui.Dispatching;

namespace App.Resources;

public partial class ScanPairNormalDeviceControl : StackLayout, IRefreshable
{
    private IEventSink wizard;
    private bool stopped;

    private DeviceManagerBase MyApplication => DeviceManagerBase.Instance;

    public ScanPairNormalDeviceControl(IEventSink wizard, DiscoveredDevice dev)
    {
        InitializeComponent();
        this.wizard = wizard;
        txtRow1.Text = dev.DeviceName + EmbeddedStringTable.Instance[16];
        InitializeDone(dev);
    }

    /// <summary>
    /// Polls once a second for up to 120 seconds; 120 ticks of one second each leave the remaining
    /// count at zero, which ends the wait with the failure text.
    /// </summary>
    private void InitializeDone(DiscoveredDevice dev)
    {
        txtRow2.Text = EmbeddedStringTable.Instance[17];
        dev.OnConnecting();
        long ticksWaiting = TimeSpan.FromSeconds(120).Ticks;
        Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
        {
            // Once Refresh has set the flag, returning false stops the timer before any further
            // polling or UI change.
            if (stopped) return false;
            // The lookup passes the service UUID, not the display name.
            DiscoveredDevice device = MyApplication.FindDeviceByName(dev.ServiceUuid);
            if (device == null || !device.Connected)
            {
                ticksWaiting -= TimeSpan.FromSeconds(1).Ticks;
                if (ticksWaiting > 0)
                {
                    txtRow2.Text = $"{EmbeddedStringTable.Instance[19]}{TimeSpan.FromTicks(ticksWaiting).TotalSeconds})";
                    return true;
                }

                txtRow2.Text = EmbeddedStringTable.Instance[20] + dev.DeviceName;
                return false;
            }

            txtRow2.Text = dev.DeviceName + EmbeddedStringTable.Instance[18];
            // The previous selection is kept so the connection step receives it alongside the
            // newly found device.
            DiscoveredDevice old = MyApplication.SelectedDevice;
            MyApplication.SelectedDevice = device;
            NormalDeviceConnectControl cr = new NormalDeviceConnectControl(wizard, true, dev.NormalProduct, old);
            ((Layout)Parent).Children.Add(cr);
            return false;
        });
    }

    /// <summary>
    /// Stops the countdown timer; it cannot be restarted.
    /// </summary>
    public void Refresh()
    {
        stopped = true;
    }
}
