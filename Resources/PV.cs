using Android.Bluetooth;
using Android.Content;
using Google.Android.Material.Snackbar;

namespace App.Resources;

/// <summary>
/// The main activity. As it is created it starts the device manager and the billing manager,
/// before MAUI opens the app's window (the Shell) whose pages use them.
/// </summary>
public class PV : MauiAppCompatActivity, IDialogHandler
{
    const int SelectDeviceRequestCode = 0;

    public static PV Instance { get; private set; }

    /// <summary>The phone's Bluetooth adapter.</summary>
    public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

    internal BillingManager Billing { get; private set; }

    public override void OnCreate()
    {
        Instance = this;
        new DeviceManagerBase();
        Billing = new BillingManager(this);
        base.OnCreate();
    }

    /// <summary>The companion chooser's answer: the computer the user picked is bonded.</summary>
    protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
    {
        if (requestCode == SelectDeviceRequestCode && resultCode == Android.App.Result.Ok)
            data.GetParcelableExtra<BluetoothDevice>(Android.Companion.CompanionDeviceManager.ExtraDevice)?.CreateBond();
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

    void IDialogHandler.Dispatch(IntentSender intentSender) => StartIntentSenderForResult(intentSender, SelectDeviceRequestCode, null, 0, 0, 0);

    void IDialogHandler.Show(Java.Lang.ICharSequence text) => ShowDialog(text.ToString(), Direction.ItemMinus1, "OK", ViewState.Item2);
}
