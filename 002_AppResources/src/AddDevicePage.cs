namespace App.Resources;

/// <summary>
/// The add-device wizard, shown modally: AddDeviceHeaderControl is the first step and each step
/// adds the next one below it. The page is the sink the last step hands the ready device to.
/// </summary>
public class AddDevicePage : ContentPage, IEventSink
{
    readonly Func<DiscoveredDevice, Task> added;
    readonly VerticalStackLayout steps = new();

    public AddDevicePage(Func<DiscoveredDevice, Task> added, Func<Task> cancelled)
    {
        this.added = added;
        steps.Children.Add(new AddDeviceHeaderControl(this, true));
        var cancel = new Button { Text = "Cancel" };
        cancel.Clicked += async (sender, e) =>
        {
            StopSteps(steps);
            await cancelled();
        };
        Content = new ScrollView { Content = new VerticalStackLayout { steps, cancel } };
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
