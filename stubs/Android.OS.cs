// Stand-in for the Android OS classes the app touches (Android.App, Android.Content, Android.OS,
// Android.Companion). There is no Android here: broadcasts are handed to the registered receivers
// at once, and an intent sender runs the screen it was made with and hands its answer back to the
// activity that started it.
namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, P = 28, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The Android version the stand-in reports.</summary>
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        static readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> receivers = new();

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((this, receiver, filter));
        }

        /// <summary>A system broadcast: each receiver registered for the action gets it at once.</summary>
        public static void Broadcast(Intent intent)
        {
            List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> matching;
            lock (receivers) matching = receivers.Where(r => r.filter.Actions.Contains(intent.Action)).ToList();
            foreach (var r in matching) r.receiver.OnReceive(r.context, intent);
        }
    }

    public class IntentFilter
    {
        public List<string> Actions { get; } = new();
        public void AddAction(string action) => Actions.Add(action);
    }

    public class Intent
    {
        readonly Dictionary<string, object> extras = new();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public string Action { get; }
        public Intent PutExtra(string name, object value) { extras[name] = value; return this; }
        public T GetParcelableExtra<T>(string name) where T : class => extras.TryGetValue(name, out var v) ? v as T : null;
    }

    /// <summary>A pending screen of another app; the stand-in runs it when started and answers its result.</summary>
    public class IntentSender : Java.Lang.Object
    {
        readonly Func<Intent> screen;
        public IntentSender(Func<Intent> screen) { this.screen = screen; }
        public Intent Send() => screen();
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public virtual void OnCreate() { }

        /// <summary>Runs the other app's screen; what it answers comes back through OnActivityResult, Canceled when nothing.</summary>
        public void StartIntentSenderForResult(Android.Content.IntentSender intent, int requestCode, Android.Content.Intent fillInIntent, int flagsMask, int flagsValues, int extraFlags)
        {
            var data = intent.Send();
            OnActivityResult(requestCode, data == null ? Result.Canceled : Result.Ok, data);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data) { }
    }

    public enum Result { Canceled = 0, Ok = -1 }
}

namespace Android.Companion
{
    public class AssociationInfo : Java.Lang.Object { }

    public class AssociationRequest : Java.Lang.Object { }

    /// <summary>
    /// Stand-in for the companion device chooser: an association request finds the first device
    /// in range that is not bonded and offers it through an intent sender; starting that sender
    /// is the user picking it, and the sender answers the device under ExtraDevice.
    /// </summary>
    public class CompanionDeviceManager : Java.Lang.Object
    {
        public const string ExtraDevice = "android.companion.extra.DEVICE";

        public void Associate(AssociationRequest request, Callback callback, Java.Lang.Object handler)
        {
            var device = Android.Bluetooth.BluetoothAdapter.DefaultAdapter.InRange().FirstOrDefault(d => d.BondState != Android.Bluetooth.Bond.Bonded);
            if (device == null)
            {
                callback.OnFailure(new Java.Lang.String("no device found"));
                return;
            }
            callback.OnDeviceFound(new Android.Content.IntentSender(() => new Android.Content.Intent().PutExtra(ExtraDevice, device)));
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnAssociationPending(Android.Content.IntentSender intentSender) { }
            public virtual void OnAssociationCreated(AssociationInfo associationInfo) { }
            public virtual void OnDeviceFound(Android.Content.IntentSender intentSender) { }
            public abstract void OnFailure(Java.Lang.ICharSequence error);
        }
    }
}

namespace Android.App
{
    /// <summary>The app's process as Android starts it: OnCreate runs before any activity.</summary>
    public class Application : Android.Content.Context
    {
        public virtual void OnCreate() { }
    }
}
