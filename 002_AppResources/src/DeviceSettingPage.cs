namespace App.Resources;

/// <summary>
/// A device's settings, shown modally from DevicePage: its keyboard layout, the air mouse switch,
/// and disconnecting it. Closing runs the callback.
/// </summary>
public class DeviceSettingPage : ContentPage
{
    public DeviceSettingPage(DiscoveredDevice device, Func<Task> closed)
    {
        var layouts = AppState.Catalog.Layouts.ToList();
        var layout = new Picker { ItemsSource = layouts, ItemDisplayBinding = new Binding(nameof(KeyboardLayout.Name)) };
        layout.SelectedItem = layouts.FirstOrDefault(l => l.Id == device.I9.dH);
        layout.SelectedIndexChanged += (sender, e) =>
        {
            if (layout.SelectedItem is KeyboardLayout selected) device.I9.dH = selected.Id;
        };
        var airMouse = new Switch { IsToggled = device.UM };
        airMouse.Toggled += (sender, e) => device.UM = e.Value;
        var disconnect = new Button { Text = "Disconnect" };
        disconnect.Clicked += async (sender, e) =>
        {
            if (device.ConnectionMode != ConnectionMode.Item1) DeviceManagerBase.Instance.Hid.DisconnectDevice(device.sj);
            await closed();
        };
        var close = new Button { Text = "OK" };
        close.Clicked += async (sender, e) => await closed();
        Title = device.Name;
        Content = new VerticalStackLayout
        {
            Padding = 10,
            Children =
            {
                new Label { Text = "Keyboard layout" }, layout,
                new Label { Text = "Air mouse" }, airMouse,
                disconnect, close,
            },
        };
    }
}
