// Stand-ins for parts of the phone that are devices or system screens: the motion sensor
// (Android.Hardware), the document picker, the window's keep-screen-on flag (Android.Views) and
// the snackbar the activity shows its messages in. A test drives them; nothing is read off a
// real device.
namespace Android.Hardware
{
    public interface ISensorEventListener
    {
        void OnSensorChanged(SensorEvent e);
    }

    public sealed class SensorEvent
    {
        public IList<float> Values { get; init; }
    }

    /// <summary>The phone's sensors: listeners by sensor type, fed by Emit.</summary>
    public static class SensorManager
    {
        static readonly List<(ISensorEventListener listener, int type)> listeners = new();

        public static void RegisterListener(ISensorEventListener listener, int type)
        {
            lock (listeners) listeners.Add((listener, type));
        }

        public static void UnregisterListener(ISensorEventListener listener)
        {
            lock (listeners) listeners.RemoveAll(l => l.listener == listener);
        }

        /// <summary>The sensor of the given type reads the given values.</summary>
        public static void Emit(int type, params float[] values)
        {
            List<ISensorEventListener> targets;
            lock (listeners) targets = listeners.Where(l => l.type == type).Select(l => l.listener).ToList();
            foreach (var listener in targets) listener.OnSensorChanged(new SensorEvent { Values = values });
        }
    }
}

namespace Android.Provider
{
    /// <summary>The system's document picker: answers the file a test put up, or nothing.</summary>
    public static class DocumentPicker
    {
        public static (string Name, byte[] Content)? Next { get; set; }

        public static Task<(string Name, byte[] Content)?> PickAsync(IEnumerable<string> types)
        {
            var picked = Next;
            Next = null;
            return Task.FromResult(picked);
        }
    }
}

namespace Android.Views
{
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128 }

    public sealed class Window
    {
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A message at the bottom of the screen with one action; the last one shown stays readable.</summary>
    public sealed class Snackbar
    {
        Action action;
        public static Snackbar Current { get; private set; }
        public string Text { get; private set; }

        public static Snackbar Make(global::Android.App.Activity activity, string text, int duration) => new Snackbar { Text = text };

        public Snackbar SetAction(string text, Action action)
        {
            this.action = action;
            return this;
        }

        public void Show() => Current = this;

        /// <summary>The user presses the action.</summary>
        public void PressAction()
        {
            Current = null;
            action?.Invoke();
        }
    }
}
