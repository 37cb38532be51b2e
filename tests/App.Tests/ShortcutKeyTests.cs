/*
 * Builds a shortcut through its pages, saves it and checks it after a restart. It then binds the
 * shortcut to macro key 254, types it, and deletes it. The second test expands shortcuts directly.
 */
using Android.Bluetooth;
using App.Resources;
using Com.Android.Billingclient.Api;

namespace App.Tests;

public class ShortcutKeyTests
{
    [Fact]
    public void ShortcutKeyIsMadeSavedTypedAndDeleted()
    {
        BluetoothDevice desk = null;
        var host = AppHost.Start(radio => desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true));
        PlayStore.RecordPurchase("hid.keyboard");
        host.Go(nameof(ShortcutKeyListPage));
        ((IMenuItemController)host.Page.ToolbarItems[0]).Activate();
        host.Looper.RunPending();
        var page = Assert.IsType<ShortcutKeyPage>(host.Page);
        AppHost.All<Entry>(page).First().Text = "Copy";
        foreach (var (slot, code) in new[] { ("13", KeyCode.Item224), ("14", KeyCode.Item6) })
        {
            host.Click(AppHost.All<ImageButton>(page).Single(b => (string)b.CommandParameter == slot));
            // The picker opens from another thread, so the looper is pumped until the picker is on
            // top.
            host.RunUntil(() => host.Page is KeyPickerPage);
            AppHost.All<CollectionView>(host.Page).Single().SelectedItem = code;
            host.Looper.RunPending();
        }
        Assert.Same(page, host.Page);
        ((IMenuItemController)page.ToolbarItems[0]).Activate();
        host.RunUntil(() => host.Page is ShortcutKeyListPage);

        host.Restart();
        var shortcut = DataSourceRegistry.Instance.Lc.Single();
        Assert.Equal("Copy", shortcut.tpZ);
        desk.ConnectHid();
        // Binds key 254 in block 1, row 4 of keyboard 1 to the shortcut, whose keys 224 and 6 type
        // as modifier 1 with code 6.
        DataSourceRegistry.Instance.LoadKeyboard("1").Blocks[1].Rows[4].Keys.Single(k => k.Code == KeyCode.Item254).Macro = shortcut.id;
        var device = host.OpenDevice("Desk");
        host.Tap(AppHost.Key(host.ShowKeyboard(device), KeyCode.Item254));
        Assert.Equal(new byte[] { 1, 0, 6, 0, 0, 0, 0, 0 }, desk.Reports[^2].Data);

        // Runs the shortcut's command on itself, which removes it, so the restart finds no
        // shortcuts.
        shortcut.dY.Execute(shortcut);
        host.Restart();
        Assert.Empty(DataSourceRegistry.Instance.Lc);
    }

    [Fact]
    public void MacroExpandsAShortcutOrTheCodesItLists()
    {
        AppHost.Start();
        var shortcut = DataSourceRegistry.Instance.AddNewItem();
        shortcut.SetKey(13, KeyCode.Item225);
        shortcut.SetKey(14, KeyCode.Item0);
        shortcut.SetKey(15, KeyCode.Item30);

        // The zero code in slot 14 is skipped, and an unknown id expands to nothing.
        Assert.Equal(new[] { KeyCode.Item225, KeyCode.Item30 }, new MacroExpander(shortcut.id).GetKeys());
        Assert.Empty(new MacroExpander("none").GetKeys());
    }
}
