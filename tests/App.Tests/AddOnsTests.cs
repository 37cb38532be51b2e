/*
 * Tests the add-on store page and the lock on the tools list through the test host. The fake store
 * records which purchase flows were launched and which products count as bought. Each test starts
 * its own app. A purchase recorded before a tool is opened unlocks it, and a restart reads that
 * state again.
 */
using App.Resources;
using Com.Android.Billingclient.Api;
using Google.Android.Material.Snackbar;

namespace App.Tests;

public class AddOnsTests
{
    /// <summary>
    /// Goes to the tools route, then selects the item at index in the page's only list; pumping the
    /// looper lets the selection's navigation or notice run before the caller checks the page.
    /// </summary>
    static void OpenTool(AppHost host, int index)
    {
        host.Go("//tools");
        var tools = AppHost.All<CollectionView>(host.Page).Single();
        tools.SelectedItem = ((System.Collections.IList)tools.ItemsSource)[index];
        host.Looper.RunPending();
    }

    [Fact]
    public void StoreListsTheProductsUnboughtAndItsFlowBuysNothing()
    {
        var host = AppHost.Start();
        host.Go("//addon");
        var page = Assert.IsType<AddOnsPage>(host.Page);

        Assert.Equal(new[] { "Keyboard", "Mouse", "Design", "Air mouse" },
            AppHost.All<Label>(page).Where(l => l.FontAttributes == FontAttributes.Bold).Select(l => l.Text));
        var buttons = AppHost.All<Button>(page).ToList();
        Assert.Equal(new[] { "$1.99", "$0.99", "$0.99", "$1.49" }, buttons.Select(b => b.Text));

        // Launching the flow alone records nothing as bought, so access stays denied and the first
        // button stays enabled.
        host.Click(buttons[0]);
        Assert.Equal(new[] { "hid.keyboard" }, PlayStore.FlowsLaunched);
        Assert.False(AccessChecker.IsGranted(App.Resources.ImageFormat.Item2));
        Assert.True(AppHost.All<Button>(page).First().IsEnabled);
    }

    [Fact]
    public void ToolsAreLockedAndTheNoticeLeadsToTheStore()
    {
        var host = AppHost.Start();

        OpenTool(host, 0);
        Assert.IsType<ToolsPage>(host.Page);
        Assert.Equal("[35]", Snackbar.Current.Text);
        Snackbar.Current.PressAction();
        host.Looper.RunPending();
        Assert.IsType<AddOnsPage>(host.Page);
    }

    [Fact]
    public void ABoughtKeyboardOpensTheToolsAndShowsBought()
    {
        var host = AppHost.Start();
        PlayStore.RecordPurchase("hid.keyboard");

        OpenTool(host, 0);
        Assert.IsType<ShortcutKeyListPage>(host.Page);
        host.Go("//tools");
        OpenTool(host, 1);
        Assert.IsType<KeyboardLayoutListPage>(host.Page);

        host.Restart();
        Assert.True(AccessChecker.IsGranted(App.Resources.ImageFormat.Item2));
        host.Go("//addon");
        Assert.Equal("Bought", AppHost.All<Button>(host.Page).First().Text);
    }
}
