namespace App.Resources;

/// <summary>
/// The add-device wizard, shown modally: AddDeviceHeaderControl is the first step and each step
/// adds the next one below it. The page is the sink the last step hands the ready device to.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddDevicePage : ContentPage, IEventSink
{
    readonly Func<DiscoveredDevice, Task> added;
    readonly Func<Task> cancelled;

    public AddDevicePage(Func<DiscoveredDevice, Task> added, Func<Task> cancelled)
    {
        InitializeComponent();
        this.added = added;
        this.cancelled = cancelled;
        steps.Children.Add(new AddDeviceHeaderControl(this, true));
    }

    async void OnCancelClicked(object sender, EventArgs e)
    {
        StopSteps(steps);
        await cancelled();
    }

    /// <summary>Ends the timers of every step.</summary>
    internal static void StopSteps(Layout layout)
    {
        foreach (var step in layout.Children.OfType<IRefreshable>()) step.Refresh();
    }

    public async void Handle(DiscoveredDevice device)
    {
        StopSteps(steps);
        await added(device);
    }
}
