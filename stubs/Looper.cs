// Stand-in for Android's main looper, handed to MAUI as its dispatcher (MAUI on plain net10.0
// has no platform), and for the Android platform's sizes of the named font sizes that the XAML
// uses (Small, Medium, Large, Title). Work posted to the looper, timers and awaits that resume on
// it run on the thread that pumps it, in time order. Time is its own: Run lets it follow the real
// clock (the example), and Advance steps it at once (a test), so a 120-second countdown needs no
// real wait.
using Microsoft.Maui.Dispatching;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext, IDispatcher, IDispatcherProvider
    {
        readonly List<(TimeSpan due, long order, Action action)> queue = new();
        long order;
        Thread thread;

        /// <summary>What the work it ran threw, oldest first.</summary>
        public List<Exception> Errors { get; } = new();

        /// <summary>The time the looper has reached.</summary>
        public TimeSpan Now { get; private set; }

        /// <summary>Makes a new main looper for the calling thread and hands it to MAUI.</summary>
        public static Looper Prepare()
        {
            var looper = new Looper { thread = Thread.CurrentThread };
            SetSynchronizationContext(looper);
            DispatcherProvider.SetCurrent(looper);
            Microsoft.Maui.Controls.DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, FontSizes>();
            return looper;
        }

        /// <summary>Android's sizes for MAUI's named font sizes, a service of MAUI's Android platform.</summary>
        sealed class FontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
        {
            public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                Microsoft.Maui.Controls.NamedSize.Medium => 17,
                Microsoft.Maui.Controls.NamedSize.Large => 22,
                Microsoft.Maui.Controls.NamedSize.Title => 24,
                _ => 14,
            };
        }

        public void Post(TimeSpan delay, Action action)
        {
            lock (queue) queue.Add((Now + delay, order++, action));
        }

        public override void Post(SendOrPostCallback callback, object state) => Post(TimeSpan.Zero, () => callback(state));

        public override void Send(SendOrPostCallback callback, object state) => callback(state);

        bool TryRunNext(TimeSpan until)
        {
            (TimeSpan due, long order, Action action) next;
            lock (queue)
            {
                if (queue.Count == 0) return false;
                next = queue.MinBy(item => (item.due, item.order));
                if (next.due > until) return false;
                queue.Remove(next);
            }
            if (next.due > Now) Now = next.due;
            try
            {
                next.action();
            }
            catch (Exception e)
            {
                // Android would end the app here; the stand-in keeps the error and goes on.
                Errors.Add(e);
                Console.Error.WriteLine("Looper: " + e.Message);
            }
            return true;
        }

        /// <summary>Runs everything that is due now.</summary>
        public void RunPending()
        {
            while (TryRunNext(Now)) { }
        }

        /// <summary>Moves the looper's time on by the given span at once, running what falls due.</summary>
        public void Advance(TimeSpan span)
        {
            var until = Now + span;
            while (TryRunNext(until)) { }
            Now = until;
        }

        /// <summary>Runs the looper on the real clock for the given span.</summary>
        public void Run(TimeSpan span)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var start = Now;
            while (clock.Elapsed < span)
            {
                Advance(start + clock.Elapsed - Now);
                Thread.Sleep(10);
            }
        }

        public bool IsDispatchRequired => Thread.CurrentThread != thread;

        public bool Dispatch(Action action)
        {
            Post(TimeSpan.Zero, action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Post(delay, action);
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer(this);

        public IDispatcher GetForCurrentThread() => this;

        sealed class Timer : IDispatcherTimer
        {
            readonly Looper looper;
            long generation;
            public Timer(Looper looper) { this.looper = looper; }

            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; }
            public bool IsRunning { get; private set; }
            public event EventHandler Tick;

            public void Start()
            {
                IsRunning = true;
                Schedule(++generation);
            }

            public void Stop()
            {
                IsRunning = false;
                generation++;
            }

            void Schedule(long run) => looper.Post(Interval, () =>
            {
                if (run != generation || !IsRunning) return;
                if (!IsRepeating) IsRunning = false;
                Tick?.Invoke(this, EventArgs.Empty);
                if (IsRunning && IsRepeating && run == generation) Schedule(run);
            });
        }
    }
}
