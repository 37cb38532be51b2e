using Android.Bluetooth;
using Android.Content;
using Google.Android.Material.Snackbar;

namespace App.Resources;

/// <summary>
/// The main activity. As it is created it starts the device manager and the billing manager and
/// opens the app's window (the Shell).
/// </summary>
public class PV : Android.App.Activity, IDialogHandler
{
    public static PV Instance { get; private set; }

    /// <summary>The phone's Bluetooth adapter.</summary>
    public BluetoothAdapter b2 => BluetoothAdapter.DefaultAdapter;

    internal BillingManager Billing { get; private set; }

    public override void OnCreate()
    {
        Instance = this;
        new DeviceManagerBase();
        Billing = new BillingManager(this);
        var app = (IApplication)MainApplication.Current.MauiApp.Services.GetService(typeof(IApplication));
        var window = (Microsoft.Maui.Controls.Window)app.CreateWindow(null);
        ((IWindow)window).Activated();
        // The platform's part: each section's page is made, so the one shown appears.
        foreach (var content in ((Shell)window.Page).Items.SelectMany(i => i.Items).SelectMany(s => s.Items))
        {
            var page = content.ContentTemplate.CreateContent();
            content.ContentTemplate = new DataTemplate(() => page);
            ((IShellContentController)content).GetOrCreateContent();
        }
    }

    /// <summary>
    /// Shows a message with one action at the bottom of the screen; ViewState.Item1's action opens
    /// the add-ons, Item2's only closes the message. The duration is a snackbar length.
    /// </summary>
    public void ShowDialog(string text, Direction duration, string action, ViewState kind) =>
        Snackbar.Make(this, text, (int)duration).SetAction(action, () =>
        {
            if (kind == ViewState.Item1) Shell.Current?.GoToAsync("//addon");
        }).Show();

    void IDialogHandler.Dispatch(IntentSender intentSender) => StartIntentSenderForResult(intentSender, 0, null, 0, 0, 0);

    void IDialogHandler.Show(Java.Lang.ICharSequence text) => ShowDialog(text.ToString(), Direction.ItemMinus1, "OK", ViewState.Item2);
}
