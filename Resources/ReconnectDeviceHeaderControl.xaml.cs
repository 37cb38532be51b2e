/*
 * Shows the device manager's title joined to its identifier in one header row, and Refresh does
 * nothing.
 */
namespace App.Resources;

public partial class ReconnectDeviceHeaderControl : StackLayout, IRefreshable
{
    private DeviceManagerBase DeviceManager => DeviceManagerBase.Instance;

    public ReconnectDeviceHeaderControl()
    {
        InitializeComponent();
        // The text is set only here, so later identifier changes stay hidden.
        txtRow1.Text = DeviceManager.DisplayTitle + EmbeddedStringTable.Instance[64] + DeviceManager.Identifier;
    }

    public void Refresh()
    {
    }
}
