/*
 * Reads the device's layout id and air mouse flag into the controls when the page is built, and
 * writes each control change straight back to the device; closing or disconnecting hands control
 * back through the callback.
 */
namespace App.Resources;

/// <summary>
/// A device's settings, shown modally from DevicePage: its keyboard layout, the air mouse switch,
/// and disconnecting it. Closing runs the callback.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DeviceSettingPage : ContentPage
{
    readonly DiscoveredDevice device;
    readonly Func<Task> closed;

    public DeviceSettingPage(DiscoveredDevice device, Func<Task> closed)
    {
        this.device = device;
        this.closed = closed;
        InitializeComponent();
        Title = device.Name;
        var layouts = AppState.Catalog.Layouts.ToList();
        layoutPicker.ItemsSource = layouts;
        // When no layout has the device's id, nothing is selected, and the type check in
        // OnLayoutChanged keeps the stored id.
        layoutPicker.SelectedItem = layouts.FirstOrDefault(l => l.Id == device.Settings.LayoutId);
        airMouseSwitch.IsToggled = device.AirMouseEnabled;
    }

    void OnLayoutChanged(object sender, EventArgs e)
    {
        if (layoutPicker.SelectedItem is KeyboardLayout selected) device.Settings.LayoutId = selected.Id;
    }

    void OnAirMouseToggled(object sender, ToggledEventArgs e) => device.AirMouseEnabled = e.Value;

    async void OnDisconnectClicked(object sender, EventArgs e)
    {
        // For a device in mode Item1 the HID disconnect is skipped and only the callback runs.
        if (device.ConnectionMode != ConnectionMode.Item1) DeviceManagerBase.Instance.Hid.DisconnectDevice(device.Device);
        await closed();
    }

    async void OnCloseClicked(object sender, EventArgs e) => await closed();
}
