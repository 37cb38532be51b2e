namespace App.Resources;

/// <summary>
/// Connects a device the app knows again, shown modally by DevicePage while the device is not
/// ready; the callback runs once it is.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConnectDevicePage : ContentPage, IEventSink
{
    readonly Func<Task> ready;

    public ConnectDevicePage(DiscoveredDevice device, Func<Task> ready)
    {
        InitializeComponent();
        this.ready = ready;
        if (device.ConnectionMode == ConnectionMode.Item1 || !DeviceManagerBase.Instance.IsEnabled)
            steps.Children.Add(new LegacyDeviceConnectControl(this, false, device.Alias));
        else
            steps.Children.Add(new NormalDeviceConnectControl(this, false, device.Alias, device));
    }

    public async void Handle(DiscoveredDevice device)
    {
        AddDevicePage.StopSteps(steps);
        await ready();
    }
}
