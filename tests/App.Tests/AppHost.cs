using Android.Bluetooth;
using Android.OS;
using App.Resources;
using Com.Android.Billingclient.Api;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests;

/// <summary>
/// Starts the app as the Android host does (looper, application, main activity), with its own
/// data folder and radio, and hands a test the looper, the radio and a few ways to use the pages.
/// </summary>
sealed class AppHost
{
    public Looper Looper { get; private set; }
    public BluetoothAdapter Radio { get; private set; }
    public string DataFolder { get; private set; }

    public static AppHost Start(Action<BluetoothAdapter> setup = null)
    {
        var host = new AppHost { DataFolder = Directory.CreateTempSubdirectory("app-tests").FullName };
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", host.DataFolder);
        PlayStore.Reset();
        host.Radio = BluetoothAdapter.DefaultAdapter = new BluetoothAdapter();
        setup?.Invoke(host.Radio);
        host.Launch();
        return host;
    }

    /// <summary>Starts the app again over the same data folder, radio and store, as after the app was closed.</summary>
    public void Restart()
    {
        PlayStore.Clients.Clear();
        Launch();
    }

    void Launch()
    {
        // One app per process on a phone: what an earlier app of this test process registered goes.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
        Looper = Looper.Prepare();
        DataSourceRegistry.Load();
        new MainApplication().OnCreate();
        new PV().OnCreate();
        Looper.RunPending();
    }

    /// <summary>Starts the app with the bonded computer "Desk" connected, the product bought when one is given, and opens Desk's page.</summary>
    public static (AppHost host, BluetoothDevice desk, Page page) OpenDesk(string product)
    {
        BluetoothDevice desk = null;
        var host = Start(radio => desk = radio.AddComputer("Desk", "AA:00:00:00:00:01", bonded: true));
        desk.ConnectHid();
        if (product != null) PlayStore.RecordPurchase(product);
        var page = host.OpenDevice("Desk");
        desk.Reports.Clear();
        return (host, desk, page);
    }

    public Shell Shell => Shell.Current;

    /// <summary>The page on top: the last modal page, else the Shell's page.</summary>
    public Page Page => Shell.Navigation.ModalStack.LastOrDefault() ?? Shell.CurrentPage;

    public void Go(string route)
    {
        _ = Shell.GoToAsync(route);
        Looper.RunPending();
    }

    /// <summary>Taps the device of that name in the device list.</summary>
    public Page OpenDevice(string name)
    {
        AppHost.All<CollectionView>(Shell.CurrentPage).Single().SelectedItem = DeviceManagerBase.Instance.Devices.Single(d => d.Name == name);
        Looper.RunPending();
        return Page;
    }

    /// <summary>Pumps the looper until the condition holds, for work a page hands to another thread.</summary>
    public void RunUntil(Func<bool> condition)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(5);
            Looper.RunPending();
        }
        Assert.True(condition());
    }

    /// <summary>Switches the device page to its keyboard.</summary>
    public KeyboardControl ShowKeyboard(Page page)
    {
        Click(All<ImageButton>((Element)Shell.GetTitleView(page)).ElementAt(1));
        return All<KeyboardControl>(page).Single();
    }

    public static ImageButton Key(KeyboardControl keyboard, KeyCode code) =>
        All<ImageButton>(keyboard).First(b => ((KeyCell)b.CommandParameter).Code == code);

    public void Wait(double seconds) => Looper.Advance(TimeSpan.FromSeconds(seconds));

    public static IEnumerable<T> All<T>(Element root) =>
        root.GetVisualTreeDescendants().OfType<T>();

    public void Click(IButtonController button)
    {
        button.SendClicked();
        Looper.RunPending();
    }

    public void Press(IButtonController button)
    {
        button.SendPressed();
        Looper.RunPending();
    }

    public void Release(IButtonController button)
    {
        button.SendReleased();
        Looper.RunPending();
    }

    /// <summary>A tap on a key: pressed, then released.</summary>
    public void Tap(IButtonController button)
    {
        Press(button);
        Release(button);
    }
}
