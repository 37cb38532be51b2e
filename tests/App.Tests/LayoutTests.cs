/*
 * Exercises keyboard layout design. CreateLayout goes from the layout list through the design page
 * and saves a 2 by 3 layout. The tests then rename a layout, edit one key's text, image and code,
 * restart to check what was stored, and type the edited key on a connected computer. The keyboard
 * product is recorded as bought before any layout is made.
 */
using Android.Bluetooth;
using Android.Provider;
using App.Resources;
using Com.Android.Billingclient.Api;

namespace App.Tests;

public class LayoutTests
{
    AppHost host;

    /// <summary>
    /// Activates a toolbar item of the page on top, the first by default, and pumps the looper so
    /// its navigation or save runs.
    /// </summary>
    void Toolbar(int index = 0)
    {
        ((IMenuItemController)host.Page.ToolbarItems[index]).Activate();
        host.Looper.RunPending();
    }

    Entry Field(string name) => (Entry)host.Page.FindByName(name);

    /// <summary>
    /// Returns the saved layout of that name, or null when the save stored none, as happens for an
    /// empty name.
    /// </summary>
    KeyboardLayout CreateLayout(string name)
    {
        host.Go("KeyboardLayoutListPage");
        Toolbar();
        Assert.IsType<KeyboardDesignPage>(host.Page);
        Field("kbdName").Text = name;
        Field("txtRows").Text = "2";
        Field("txtColumns").Text = "3";
        Toolbar();
        return DataSourceRegistry.Instance.Layouts.SingleOrDefault(l => l.Name == name);
    }

    [Fact]
    public void NewLayoutIsRenamedSavedAndListedAfterARestart()
    {
        host = AppHost.Start();
        PlayStore.RecordPurchase("hid.keyboard");

        CreateLayout("Arrows");
        var layout = CreateLayout("Mine");
        // Two rows by three columns give two rows of three keys, six buttons in all.
        Assert.Equal(new[] { 3, 3 }, layout.Blocks.Single().Rows.Select(r => r.Keys.Count));
        Assert.Equal(6, AppHost.All<ImageButton>((Layout)host.Page.FindByName("kbdLayout")).Count());
        Field("txtName").Text = "Wide";
        Toolbar();
        Assert.Equal("[37]", Google.Android.Material.Snackbar.Snackbar.Current.Text);
        // The built-in US layout sits among the saved ones, and Mine now appears only under its
        // new name, Wide.
        Assert.Equal(new[] { "Arrows", "US", "Wide" }, DataSourceRegistry.Instance.Layouts.Select(l => l.Name));

        host.Restart();
        host.Go("KeyboardLayoutListPage");
        Assert.Contains("Wide", ((KeyboardLayoutListPage)host.Page).Layouts.Select(l => l.Name));
        Assert.Equal(3, ((KeyboardLayoutListPage)host.Page).Layouts.Count);

        // Renaming a layout after it was cleared from the list, with others created since, must
        // raise no error on the looper.
        var cleared = DataSourceRegistry.Instance.Layouts.First();
        DataSourceRegistry.Instance.Layouts.Clear();
        CreateLayout("Mine");
        CreateLayout("Numbers");
        cleared.Name = "A";
        host.Looper.RunPending();
        Assert.Empty(host.Looper.Errors);
    }

    [Fact]
    public void AnEmptyNameSavesNothing()
    {
        host = AppHost.Start();
        PlayStore.RecordPurchase("hid.keyboard");

        Assert.Null(CreateLayout(""));
        Assert.IsType<KeyboardDesignPage>(host.Page);
        var layout = CreateLayout("Mine");
        // Saves Mine with an empty name; after the restart only US is stored, so neither layout
        // from this test remains.
        Field("txtName").Text = "";
        Toolbar();

        host.Restart();
        Assert.Equal(new[] { "US" }, DataSourceRegistry.Instance.Layouts.Select(l => l.Name));
    }

    [Fact]
    public void DesignedKeyGetsItsTextImageAndCodeAndTheDeviceTypesIt()
    {
        BluetoothDevice desk = null;
        host = AppHost.Start(radio => desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true));
        PlayStore.RecordPurchase("hid.keyboard");
        var layout = CreateLayout("Mine");
        Toolbar();

        // The grid's first button edits key 0 of row 0 in block 0, and the key page binds that
        // same cell.
        host.Click(AppHost.All<ImageButton>((Layout)host.Page.FindByName("kbdLayout")).First());
        var keyPage = Assert.IsType<KeyDesignPage>(host.Page);
        var cell = (KeyCell)keyPage.BindingContext;
        Assert.Same(layout.Block(0).Row(0).Key(0), cell);

        host.Click(AppHost.All<ImageButton>(keyPage).Single(b => (string)b.CommandParameter == "6"));
        var textPage = Assert.IsType<ChangeTextPage>(host.Page);
        Field("txtEntry").Text = "Hi";
        // Queues one file, face.png with three bytes, for the next document pick.
        DocumentPicker.Next = ("face.png", new byte[] { 1, 2, 3 });
        host.Click(AppHost.All<Button>(textPage).First());
        host.Click(AppHost.All<Button>(textPage).First()); // a second pick, cancelled
        Toolbar();
        Assert.Equal("Hi", cell.GetText(StatusCode.Item6));
        // The picked image is stored as a file under the data folder, at the path the cell keeps
        // for slot 6.
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(host.DataFolder, cell.GetImage(6))));

        host.Go("..");
        host.Click(AppHost.All<ImageButton>(keyPage).Single(b => (string)b.CommandParameter == "13"));
        var picker = Assert.IsType<KeyPickerPage>(host.Page);
        AppHost.All<CollectionView>(picker).Single().SelectedItem = KeyCode.Item20;
        host.Looper.RunPending();
        Assert.Same(keyPage, host.Page);
        Assert.Equal(KeyCode.Item20, cell.Code);
        Assert.Equal("Q", ((FontImageSource)AppHost.All<ImageButton>(keyPage).Single(b => (string)b.CommandParameter == "13").Source).Glyph);
        host.Go("..");
        Toolbar();

        host.Restart();
        desk.ConnectHid();
        var page = host.OpenDevice("Desk");
        host.Click(AppHost.All<ImageButton>((Element)Shell.GetTitleView(page)).ElementAt(2));
        var layouts = AppHost.All<Picker>(host.Page).Single();
        layouts.SelectedItem = ((List<KeyboardLayout>)layouts.ItemsSource).Single(l => l.Id == layout.Id);
        host.Click(AppHost.All<Button>(host.Page).Last());
        host.Tap(AppHost.All<ImageButton>(host.ShowKeyboard(page)).First());
        // A tap sends a press and then a release, so the key's code is in the second-to-last
        // report.
        Assert.Equal(new byte[] { 0, 0, 20, 0, 0, 0, 0, 0 }, desk.Reports[^2].Data);
    }
}
