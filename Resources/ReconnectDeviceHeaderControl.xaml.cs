namespace App.Resources;

public partial class ReconnectDeviceHeaderControl : StackLayout, IRefreshable
{
    private DeviceManagerBase MyApplication => DeviceManagerBase.Instance;

    public ReconnectDeviceHeaderControl()
    {
        InitializeComponent();
        // The text is built once at construction.
        txtRow1.Text = MyApplication.DisplayTitle + EmbeddedStringTable.Instance[64] + MyApplication.Identifier;
    }

    /// <summary>
    /// Nothing to refresh.
    /// </summary>
    public void Refresh()
    {
    }
}
