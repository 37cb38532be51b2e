/*
 * Starts the app, then checks its section titles, the first page's type and that no errors were
 * logged.
 */
namespace App.Tests;

public class StartTests
{
    [Fact]
    public void AppStartsOnTheDeviceListWithItsThreeSections()
    {
        var host = AppHost.Start();

        // Sub-items of every shell item are flattened, so exactly these three titles must appear,
        // in this order.
        Assert.Equal(new[] { "Devices", "Add-ons", "Tools" }, host.Shell.Items.SelectMany(i => i.Items).Select(s => s.Title));
        Assert.IsType<App.Resources.DevicePage2>(host.Page);
        Assert.Empty(host.Looper.Errors);
    }
}
